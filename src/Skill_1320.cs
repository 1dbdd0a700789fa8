/*
 * Buff-removal debuff using Debuff_RemoveBuff behavior with nothing overridden.
 */
using UnityEngine;

public class Skill_1320 : Debuff_RemoveBuff {
	public Skill_1320() {
	}
}
