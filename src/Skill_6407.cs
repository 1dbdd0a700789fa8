/*
 * PercentDamage_Random subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_6407 : PercentDamage_Random {
}
