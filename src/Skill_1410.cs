/*
 * NATURE-keyed variant: before the base cost adjustment it marks a non-NATURE opponent immune and
 * sets power to att times Factor, truncated.
 */
using UnityEngine;

public class Skill_1410 : PhysicalDamage_PainStrikes 
{
	public Skill_1410() {
	}
	public override int ApplyBuffForSkillCost(int cost) 
	{
		byRuneType = SkillData.RuneType.NATURE;
		isImmune = (getOpponentHench().HenchType == byRuneType) ? false : true;
		
		CurSkillPower = (int)(OwnerHench.att * Factor);
		
		return base.ApplyBuffForSkillCost( cost );
	}
}
