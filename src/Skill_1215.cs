/*
 * Revival buff using Buff_Revival behavior with nothing overridden.
 */
using UnityEngine;

public class Skill_1215 : Buff_Revival {
	public Skill_1215() {
	}
}
