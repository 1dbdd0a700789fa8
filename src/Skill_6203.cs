/*
 * Utility_GetMultipleRune subclass whose GetRuneType override always returns DEVIL.
 */
using UnityEngine;

public class Skill_6203 : Utility_GetMultipleRune {
	
    public override SkillData.RuneType GetRuneType()
    {
        return SkillData.RuneType.DEVIL; 
    }

}
