/*
 * Multiple-rune skill returning AQUA, the same as the base default.
 */
using UnityEngine;

public class Skill_1303 : Utility_GetMultipleRune {
	public Skill_1303() {
	}
	
	public override SkillData.RuneType GetRuneType() {
		return SkillData.RuneType.AQUA;
	}
}
