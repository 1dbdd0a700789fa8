/*
 * Heal skill using Skill_Heal behavior with nothing overridden.
 */
using UnityEngine;

public class Skill_1105 : Skill_Heal {
	public Skill_1105() {
	}
}
