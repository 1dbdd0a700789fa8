/*
 * PercentDamage subclass with no overrides; all of its behavior comes from PercentDamage.
 */
using UnityEngine;

public class Skill_5406 : PercentDamage 
{
}
