/*
 * Buff that sets byRuneType to AQUA before the base ApplySkill runs.
 */
using UnityEngine;

public class Skill_1402 : Buff_ReducePowRuneCond {
	public Skill_1402() {
	}
	
	protected override void ApplySkill() {
		byRuneType = SkillData.RuneType.AQUA;
		base.ApplySkill();
	}
}
