/*
 * Damage skill that rolls Critical(10, 2) after the base Start sets its power.
 */
using UnityEngine;

public class Skill_1101 : Skill_Damage {
	public Skill_1101() {
	}
	public override void Start() {
		base.Start();
		Critical(10, 2);
	}
}
