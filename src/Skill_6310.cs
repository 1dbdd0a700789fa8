/*
 * Buff_DecreaseCost subclass with no overrides; all of its behavior comes from the base.
 */
using UnityEngine;

public class Skill_6310 : Buff_DecreaseCost {

}
