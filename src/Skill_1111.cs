/*
 * Drain skill: Factor times sa is dealt to the opponent and passed negated to the owner.
 */
using UnityEngine;

public class Skill_1111 : Utility_AttackAndHeal {
	public Skill_1111() {
	}
}
