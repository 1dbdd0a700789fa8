/*
 * Utility_GetRuneOnBoard subclass whose GetRuneType returns NATURE cast to int.
 */
using UnityEngine;

public class Skill_5304 : Utility_GetRuneOnBoard {

    public override int GetRuneType()
    {
        return (int)SkillData.RuneType.NATURE;
    }

}
