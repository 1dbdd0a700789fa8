/*
 * Damage-increase buff that sets byRuneType to AQUA before the base ApplySkill.
 */
using UnityEngine;

public class Skill_1212 : Buff_IncreaseDamage {
	public Skill_1212() {
	}
	
	protected override void ApplySkill() {
		byRuneType = SkillData.RuneType.AQUA;
		base.ApplySkill();
	}
}
