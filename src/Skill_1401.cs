/*
 * Thorn damage buff that sets byRuneType to NATURE before the base ApplySkill.
 */
using UnityEngine;

public class Skill_1401 : Buff_ThornDamage {
	public Skill_1401() {
	}
	
	protected override void ApplySkill() {
		byRuneType = SkillData.RuneType.NATURE;
		base.ApplySkill();
	}
}
