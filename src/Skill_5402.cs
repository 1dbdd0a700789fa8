/*
 * Sets byRuneType to NATURE so that it is NATURE when the base ApplySkill runs.
 */
using UnityEngine;

public class Skill_5402 : Buff_ReducePowRuneCond 
{
    protected override void ApplySkill()
    {
        byRuneType = SkillData.RuneType.NATURE;
        base.ApplySkill();
    }
}
