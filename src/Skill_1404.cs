/*
 * Physical damage-over-time debuff with all behavior inherited unchanged.
 */
using UnityEngine;

public class Skill_1404 : Debuff_DotPhysicalDamage {
	public Skill_1404() {
	}
}
