/*
 * Damage skill with unchanged Skill_Damage behavior and no critical roll.
 */
using UnityEngine;

public class Skill_2002 : Skill_Damage {
	public Skill_2002() {
	}
}
