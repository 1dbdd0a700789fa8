/*
 * Heal skill that calls Critical(10, 2) after the base Start.
 */
using UnityEngine;

public class Skill_1006 : Skill_Heal {
	public Skill_1006() {
	}
	public override void Start() {
		base.Start();
		Critical(10, 2);
	}
}
