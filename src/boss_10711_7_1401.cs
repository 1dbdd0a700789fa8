/*
 * Bomber boss that attacks after every completed placement, placing 2 bombs per behaviour with
 * maxRuneCount 6 and BossdamageFactor 1. Its damage table also sets AQUA, ELEMENTAL and DRAGON to
 * 0.8 and skills to 1.3.
 */
using UnityEngine;

/// <summary>
/// Bombs start at 5 hp and deal att × 1 each. NATURE is given rate 0 and DEVIL 2.0.
/// </summary>
public class boss_10711_7_1401 : BomberAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		makeRuneCount = 2;
		maxRuneCount = 6;
		
		runeHp = 5;
		// With this factor, three bombs exploding at att 30 deal 3 × 30 = 90.
		TimerRunedamageFactor = 1;
		
		BossdamageFactor = 1;
		
		IsAttack = true;
		
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, true, false);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 2.0f);
			bossDamageRate.skillDamageFactor = 1.3f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
