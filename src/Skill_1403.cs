/*
 * Silence debuff that sets byRuneType to AQUA before the base ApplySkill.
 */
using UnityEngine;

public class Skill_1403 : Debuff_Silence {
	public Skill_1403() {
	}
		
	protected override void ApplySkill() {
		byRuneType = SkillData.RuneType.AQUA;
		base.ApplySkill();
	}
}
