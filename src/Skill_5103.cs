/*
 * Utility_GetMultipleRune subclass whose GetRuneType override always returns NATURE.
 */
using UnityEngine;

public class Skill_5103 : Utility_GetMultipleRune {
    public override SkillData.RuneType GetRuneType()       
    {
        return SkillData.RuneType.NATURE; 
    }
}
