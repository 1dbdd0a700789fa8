/*
 * Sets byRuneType to DEVIL so that it is DEVIL when the base Debuff_Silence ApplySkill runs.
 */
using UnityEngine;

public class Skill_6403 : Debuff_Silence {
    protected override void ApplySkill()
    {
        byRuneType = SkillData.RuneType.DEVIL;
        base.ApplySkill();
    }
}
