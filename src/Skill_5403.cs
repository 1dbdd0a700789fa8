/*
 * Sets byRuneType to NATURE so that it is NATURE when the base Debuff_Silence ApplySkill runs.
 */
using UnityEngine;

public class Skill_5403 : Debuff_Silence 
{
    protected override void ApplySkill()
    {
        byRuneType = SkillData.RuneType.NATURE;
        base.ApplySkill();
    }
}
