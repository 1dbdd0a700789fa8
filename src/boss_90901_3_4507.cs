/*
 * Sets up this NonBlockRuneUserAI boss. After base.Init it sets behaviour and rune counts, then
 * attaches a BossDamageRate with per-type rates and a skill factor of 2.
 */
using UnityEngine;

public class boss_90901_3_4507 :NonBlockRuneUserAI
{
	public override void Init()
	{
		base.Init();
		// The behaviour number is 4, with at most 4 runes.
		behaviorNumber = 4;
		makeRuneCount = 2;
		maxRuneCount = 4;
		
		BossDamageRate bossRate = gameObject.AddComponent<BossDamageRate>();
		if (bossRate != null)
		{
			bossRate.setBossRateType(true,true,false);
		
			bossRate.AddruneRateType(SkillData.RuneType.MACHINE,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.NATURE,0.5f);
			// AQUA gets 2 and DRAGON gets 1; the other four listed types get 0.5.
			bossRate.AddruneRateType(SkillData.RuneType.AQUA,2f);
			bossRate.AddruneRateType(SkillData.RuneType.ELEMENTAL,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.DRAGON,1f);
			bossRate.AddruneRateType(SkillData.RuneType.DEVIL,0.5f);
			bossRate.skillDamageFactor = 2.0f;
				
			bossRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
