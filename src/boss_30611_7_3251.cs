/*
 * NoneShareboardAI boss with behaviorNumber 2 and BossdamageFactor 6. It adds a damage table with
 * all three setBossRateType flags on, covering six rune types plus skill and bomb factors, and
 * then shows its extra turn.
 */
using UnityEngine;

/// <summary>
/// AQUA is given 0.5, NATURE 1.0 and the rest 0.7. Skills are set to 1.5 and bombs to 1.25.
/// </summary>
public class boss_30611_7_3251 : NoneShareboardAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;

		BossdamageFactor = 6;
		
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, true, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 0.7f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 1.0f);
			// AQUA at 0.5 is the lowest entry in this table.
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.7f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.7f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.7f);
			bossDamageRate.skillDamageFactor = 1.5f;
			bossDamageRate.bombDamageFactor = 1.25f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
