/*
 * Damage skill that deletes board runes of one type and scales power by the number removed.
 */
using UnityEngine;

public class Utility_RemoveRuneOnBoard : BaseSkill {

	public Utility_RemoveRuneOnBoard() {
	}

	protected override void ApplySkill() 
	{ 
		base.ApplySkill();
		
		int totalRune = TurnManager.Singleton.PuzzleManager.DeleteRune( RemoveRuneType() );
		// Power is sa times the runes removed: sa 10 with 4 removed gives 40, and 0 removed gives
		// 0.
		CurSkillPower = OwnerHench.sa * totalRune;

        // Both calls use GetDamageFactor, and the damage is power times that factor, truncated.
        getOpponentHench().setHp(CurSkillPower, OwnerHench.GetDamageFactor);
        getOpponentHench().SetDamage(  (int)(CurSkillPower * OwnerHench.GetDamageFactor), false );

        DoNotConsumeTurn();
    }
	
	public virtual int RemoveRuneType( ) {
		return 1;
	}
}
