/*
 * AQUA-keyed stun: before the base cost adjustment it marks a non-AQUA opponent immune and sets
 * power to att times Factor, truncated.
 */
using UnityEngine;

public class Skill_1316 : Skill_Stun 
{
	public Skill_1316() 
	{
	}
	
	public override int ApplyBuffForSkillCost(int cost) 
	{
		byRuneType = SkillData.RuneType.AQUA;
		isImmune = (getOpponentHench().HenchType == byRuneType) ? false : true;
		
		CurSkillPower = (int)(OwnerHench.att * Factor);
		
		return base.ApplyBuffForSkillCost( cost );
	}
}
