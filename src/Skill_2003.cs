/*
 * Multiple-rune skill that overrides the AQUA default with NATURE.
 */
using UnityEngine;

public class Skill_2003 : Utility_GetMultipleRune {
	public Skill_2003() {
	}
	public override SkillData.RuneType GetRuneType() {
		return SkillData.RuneType.NATURE;
	}
}
