/*
 * Sets up this NonBlockRuneUserAI boss. After base.Init it sets behaviour and rune counts, then
 * attaches a BossDamageRate with per-type rates and skill and bomb factors.
 */
using UnityEngine;

public class boss_90502_5_5604 : NonBlockRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		makeRuneCount = 3;
		maxRuneCount = 6;
		
		BossDamageRate bossRate = gameObject.AddComponent<BossDamageRate>();
		if (bossRate != null)
		{
			bossRate.setBossRateType(true,true,true);
		
			bossRate.AddruneRateType(SkillData.RuneType.MACHINE,0.75f);
			bossRate.AddruneRateType(SkillData.RuneType.NATURE,0.75f);
			bossRate.AddruneRateType(SkillData.RuneType.AQUA,0.75f);
			bossRate.AddruneRateType(SkillData.RuneType.ELEMENTAL,0.75f);
			// DRAGON gets 1 and the other listed types get 0.75. The skill factor is 1.5 and the
			// bomb factor is 0.75.
			bossRate.AddruneRateType(SkillData.RuneType.DRAGON,1f);
			bossRate.AddruneRateType(SkillData.RuneType.DEVIL,0.75f);
			bossRate.skillDamageFactor = 1.5f;
			bossRate.bombDamageFactor = 0.75f;
			
			bossRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
