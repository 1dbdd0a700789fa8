/*
 * Sets byRuneType to NATURE so that it is NATURE when the base Buff_Shield ApplySkill runs.
 */
using UnityEngine;

public class Skill_6217 : Buff_Shield {
    protected override void ApplySkill()
    {
        byRuneType = SkillData.RuneType.NATURE;
        base.ApplySkill();
    }
}
