/*
 * Buff_Revival subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_5315 : Buff_Revival {
}
