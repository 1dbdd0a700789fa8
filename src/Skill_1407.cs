/*
 * Random percent damage skill with all behavior inherited unchanged.
 */
using UnityEngine;

public class Skill_1407 : PercentDamage_Random {
	public Skill_1407() {
	}
}
