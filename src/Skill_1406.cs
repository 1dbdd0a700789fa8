/*
 * Percent damage skill with all behavior inherited from PercentDamage.
 */
using UnityEngine;

public class Skill_1406 : PercentDamage {
	public Skill_1406() {
	}
}
