/*
 * PhysicalDamage_ChainStun subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_5408 : PhysicalDamage_ChainStun 
{
}
