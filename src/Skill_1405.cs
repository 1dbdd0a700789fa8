/*
 * Spell damage-over-time debuff with all behavior inherited unchanged.
 */
using UnityEngine;

public class Skill_1405 : Debuff_DotSpellDamage {
	public Skill_1405() {
	}
}
