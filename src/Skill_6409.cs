/*
 * SpellDamage_ChainSilence subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_6409 : SpellDamage_ChainSilence {
}
