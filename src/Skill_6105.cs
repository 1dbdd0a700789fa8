/*
 * Skill_Heal subclass with no overrides; it behaves exactly like Skill_Heal.
 */
using UnityEngine;

public class Skill_6105 : Skill_Heal 
{
}
