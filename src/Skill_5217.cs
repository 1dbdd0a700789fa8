/*
 * Sets byRuneType to AQUA so that it is AQUA when the base Buff_Shield ApplySkill runs.
 */
using UnityEngine;

public class Skill_5217 : Buff_Shield {
    protected override void ApplySkill()
    {
        byRuneType = SkillData.RuneType.AQUA;
        base.ApplySkill();
    }
}
