/*
 * NoneShareboardAI boss with behaviorNumber 2 and BossdamageFactor 6. Its table gives every listed
 * type 0.6, bombs 1.2 and skills 2.0.
 */
using UnityEngine;

public class boss_20511_6_2302 : NoneShareboardAI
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
			
			// MACHINE is not added, so its rate is whatever BossDamageRate uses for types that are
			// not listed.
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.6f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.6f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.6f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.6f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.6f);
			bossDamageRate.bombDamageFactor = 1.2f;
			bossDamageRate.skillDamageFactor = 2.0f;
			bossDamageRate.setBossRateInfoImage();
		}

		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
