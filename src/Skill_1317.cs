/*
 * Shield buff that sets byRuneType to ELEMENTAL before the base ApplySkill.
 */
using UnityEngine;

public class Skill_1317 : Buff_Shield {
	public Skill_1317() {
	}
	
	protected override void ApplySkill() {
		byRuneType = SkillData.RuneType.ELEMENTAL;
		base.ApplySkill();
	}
}
