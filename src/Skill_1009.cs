/*
 * Rune-increase buff that reports rune type 1 to its base.
 */
using UnityEngine;

public class Skill_1009 : Buff_IncreaseRune {
	public Skill_1009() {
	}
	public override int IncreaseRuneType() {
		return 1;
	}
}
