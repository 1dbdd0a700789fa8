/*
 * Cost-reduction buff using Buff_DecreaseCost behavior with nothing overridden.
 */
using UnityEngine;

public class Skill_1010 : Buff_DecreaseCost {
	public Skill_1010() {
	}
}
