/*
 * Damage absorption skill with every behavior inherited and nothing overridden.
 */
using UnityEngine;

public class Skill_1319 : Utility_DamageAbsorption {
	
	public Skill_1319() {
	}
	
	
	
}
