/*
 * Sets byRuneType to DRAGON so that it is DRAGON when the base Buff_ThornDamage ApplySkill runs.
 */
using UnityEngine;

public class Skill_6401 : Buff_ThornDamage {
	
    protected override void ApplySkill()
    {
        byRuneType = SkillData.RuneType.DRAGON;
        base.ApplySkill();
    }

}
