/*
 * Buff that sets byRuneType to NATURE before the base ApplySkill runs.
 */
using UnityEngine;

public class Skill_1313 : Buff_DecreaseReduceDamage {
	public Skill_1313() {
	}
	
	protected override void ApplySkill() {
		byRuneType = SkillData.RuneType.NATURE;
		base.ApplySkill();
	}
}
