/*
 * Skill_Heal subclass with no overrides; it behaves exactly like Skill_Heal.
 */
using UnityEngine;

public class Skill_5105 : Skill_Heal 
{
}
