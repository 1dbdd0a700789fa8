/*
 * Utility_DamageAbsorption subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_5319 : Utility_DamageAbsorption {
}
