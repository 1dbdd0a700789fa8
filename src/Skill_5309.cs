/*
 * Buff_IncreaseRune subclass whose IncreaseRuneType returns NATURE as an int.
 */
using UnityEngine;

public class Skill_5309 : Buff_IncreaseRune {
    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.NATURE;
    }
}
