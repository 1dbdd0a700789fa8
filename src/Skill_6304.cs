/*
 * Utility_GetRuneOnBoard subclass whose GetRuneType returns DEVIL cast to int.
 */
using UnityEngine;

public class Skill_6304 : Utility_GetRuneOnBoard {

    public override int GetRuneType()
    {
        return (int)SkillData.RuneType.DEVIL;
    }

}
