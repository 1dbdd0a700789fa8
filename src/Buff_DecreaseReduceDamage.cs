/*
 * For an owner not piloted by the side IsCom selects, multiplies damage by Factor (truncated)
 * while turns remain and the opponent's type equals byRuneType.
 */
using UnityEngine;

public class Buff_DecreaseReduceDamage : BaseBuffSkill
{
	public SkillData.RuneType byRuneType;
	
	public Buff_DecreaseReduceDamage()
	{
	}

	public override int ApplyBuffForDamage(int damage, bool fromBoard = false, Hench appliedHench = null)
	{
		base.ApplyBuffForDamage(damage, fromBoard);
		CurTurn enemyCur = TurnManager.Singleton.PuzzleManager.IsCom ? CurTurn.Enemy : CurTurn.Player;
		
		if( OwnerHench.GetPilot() == enemyCur){
			
			return damage;
			
		}else{

			if (DurationInTurn <= 0)
				return damage;
			
			if (getOpponentHench().HenchType == byRuneType)
				damage = (int)(damage * Factor);
			
			return damage;			
		}
	}
}
