/*
 * Debuff_DotPhysicalDamage subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_5404 : Debuff_DotPhysicalDamage 
{
}
