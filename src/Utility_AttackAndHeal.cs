/*
 * Drain skill: power is Factor times sa, truncated. Applying it passes the power negated to the
 * owner's SetDamage, deals it to the opponent, then calls DoNotConsumeTurn.
 */
using UnityEngine;

public class Utility_AttackAndHeal : BaseSkill {
	public Utility_AttackAndHeal() {
	}
	
	public override void Start() {
		// 스킬 기본속성 계산 
		CurSkillPower = (int)(Factor * OwnerHench.sa);
	}
	
	protected override void ApplySkill() {
		base.ApplySkill();
        OwnerHench.SetDamage(-CurSkillPower, true, false);
		getOpponentHench().SetDamage(  CurSkillPower, false );
        DoNotConsumeTurn();
	}
}
