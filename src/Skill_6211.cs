/*
 * Utility_AttackAndHeal subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_6211 : Utility_AttackAndHeal 
{
}
