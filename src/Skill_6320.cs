/*
 * Debuff_RemoveBuff subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_6320 : Debuff_RemoveBuff 
{
}
