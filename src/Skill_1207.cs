/*
 * Damage skill with unchanged Skill_Damage behavior and no critical roll.
 */
using UnityEngine;

public class Skill_1207 : Skill_Damage {
	public Skill_1207() {
	}
}
