/*
 * Debuff_DotSpellDamage subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_6405 : Debuff_DotSpellDamage {
	
}
