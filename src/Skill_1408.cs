/*
 * Physical damage with chain stun, with all behavior inherited unchanged.
 */
using UnityEngine;

public class Skill_1408 : PhysicalDamage_ChainStun {
	public Skill_1408() {
	}
}
