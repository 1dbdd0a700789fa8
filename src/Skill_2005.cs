/*
 * Heal skill using Skill_Heal behavior with nothing overridden.
 */
using UnityEngine;

public class Skill_2005 : Skill_Heal {
	public Skill_2005() {
	}
}
