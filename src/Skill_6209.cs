/*
 * Buff_IncreaseRune subclass whose IncreaseRuneType returns DEVIL as an int.
 */
using UnityEngine;

public class Skill_6209 : Buff_IncreaseRune {
	
    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.DEVIL;
    }

}
