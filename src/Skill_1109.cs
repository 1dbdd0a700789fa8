/*
 * Rune-increase buff that reports rune type 1 to its base.
 */
using UnityEngine;

public class Skill_1109 : Buff_IncreaseRune {
	public Skill_1109() {
	}
	public override int IncreaseRuneType() {
		return 1;
	}
}
