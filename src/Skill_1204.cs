/*
 * Board rune collection skill that targets rune type 1.
 */
using UnityEngine;

public class Skill_1204 : Utility_GetRuneOnBoard {
	public Skill_1204() {
	}
	public override int GetRuneType() {
		return 1/*Aqua*/;
	}
}
