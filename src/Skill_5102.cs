/*
 * Skill_Damage subclass with no overrides; all of its behavior comes from Skill_Damage.
 */
using UnityEngine;

public class Skill_5102 : Skill_Damage {
}
