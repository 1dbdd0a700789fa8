/*
 * Leaves incoming damage unchanged. Instead, while turns remain and the opponent's type is
 * byRuneType, ApplyDamageAtSameTime plays the thorn effect and deals Factor percent of the damage
 * back to the opponent.
 */
using UnityEngine;

public class Buff_ThornDamage : BaseBuffSkill
{
	private const string ThornEffect = "impact_buff_thorn_common";
	public SkillData.RuneType byRuneType;
	
	public Buff_ThornDamage()
	{
		
	}
	
	public override int ApplyBuffForDamage(int damage, bool fromBoard = false, Hench appliedHench = null)
	{
		return damage;
	}

	public override void ApplyDamageAtSameTime(int damage, Hench appliedHench = null)
	{
		if (myDurationInTurn <= 0)
			return;

		if (appliedHench != null && getOpponentHench().HenchType == byRuneType)
		{
			// Integer math on the truncated Factor; e.g. damage 250 with Factor 20 gives
			// 250*20/100 = 50.
			int skillDamage = damage * (int)Factor / 100;
			TurnManager.Singleton.ManagerEffect.SetEffectProgressDelegate(OnEffectProgress, Skill.ID);
		
			TurnManager.Singleton.ManagerEffect.Run(null, null, ThornEffect, 
										1, 0f, 
										getOpponentHench().transform.parent.parent.FindChild("EffectPoint").transform, 
										EffectStartPos, false, mySkillData.Effect == SkillData.EffectType.DEBUFF ? true : false, 7f, 0.2f, false, Skill.ID);

			getOpponentHench().SetDamage(skillDamage, false, false, true);			
		}	
	}
}
