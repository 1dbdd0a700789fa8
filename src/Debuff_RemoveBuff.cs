/*
 * On apply, zeroes the duration of up to (int)Factor of the opponent's BUFF skills in SkillList
 * order, counting down with CurSkillPower, then resets that to 0.
 */
using UnityEngine;

public class Debuff_RemoveBuff : BaseDebuffSkill
{
	public Debuff_RemoveBuff()
	{
		
	}
	
	protected override void ProcessForApplySkill()
	{
		CurSkillPower = (int)Factor;
		
		Hench opponentHench = getOpponentHench();
		for (int i = 0; i < opponentHench.SkillList.Count; ++i)
		{
			if (opponentHench.SkillList[i].Skill.Effect != SkillData.EffectType.BUFF)
				continue;
			
			opponentHench.SkillList[i].DurationInTurn = 0;
			--CurSkillPower;
			if (CurSkillPower == 0)
				break;
		}
		
		CurSkillPower = 0;
	}
}
