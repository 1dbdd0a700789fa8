/*
 * Sets byRuneType to DEVIL so that it is DEVIL when the base ApplySkill runs.
 */
using UnityEngine;

public class Skill_6112 : Buff_IncreaseDamage {
    protected override void ApplySkill()
    {
        byRuneType = SkillData.RuneType.DEVIL;

        base.ApplySkill();
    }
}
