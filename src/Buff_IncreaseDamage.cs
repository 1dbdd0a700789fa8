/*
 * Only for an owner piloted by the side IsCom selects, multiplies board damage by Factor while
 * turns remain and the hit rune type equals byRuneType; e.g. 45 with Factor 1.5 gives 67.
 */
using UnityEngine;

public class Buff_IncreaseDamage : BaseBuffSkill
{
	public SkillData.RuneType byRuneType;
	
	public Buff_IncreaseDamage()
	{
	}
	
	public override int ApplyBuffForDamage(int damage, bool fromBoard = false, Hench appliedHench = null)
	{
		CurTurn enemyCur = TurnManager.Singleton.PuzzleManager.IsCom ? CurTurn.Enemy : CurTurn.Player;
		
		if( OwnerHench.GetPilot() != enemyCur){
			
			return damage;
		
		}else{

			if (DurationInTurn <= 0)
				return damage;
			
			if (!fromBoard)
				return damage;
			
			// Damage is multiplied by Factor, then truncated to a whole number.
			if (TurnManager.Singleton.PuzzleManager.HitRuneType == (int)byRuneType)
				damage = (int)(damage * Factor);
			
			return damage;			
		}
	}
}
