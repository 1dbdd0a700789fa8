using UnityEngine;

/// <summary>
/// MACHINE and NATURE are given rate 0 and DRAGON 2.0. Bombs are set to 0.25 and skills to 5.0.
/// </summary>
public class boss_10207_3_1105 : NoneShareboardAI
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
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 0.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 2.0f);
			bossDamageRate.bombDamageFactor = 0.25f;
			bossDamageRate.skillDamageFactor = 5.0f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		// Called after base.Init, so the icon shows this boss's extra-turn value.
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
