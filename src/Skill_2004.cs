/*
 * Board rune skill returning 3, the same as the base default.
 */
using UnityEngine;

public class Skill_2004 : Utility_GetRuneOnBoard {
	public Skill_2004() {
	}
	public override int GetRuneType() {
		return 3;
	}
}
