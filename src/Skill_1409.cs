/*
 * Deals full sa-based damage to a silenced opponent and a quarter otherwise.
 */
using UnityEngine;

public class Skill_1409 : SpellDamage_ChainSilence {
	public Skill_1409() {
	}
}
