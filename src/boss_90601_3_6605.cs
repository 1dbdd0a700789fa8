/*
 * Sets up this NonChainedRuneUserAI boss: rune counts, a rune hp of 1, and a BossDamageRate that
 * sets only a skill factor, which is 2.
 */
using UnityEngine;

public class boss_90601_3_6605 :NonChainedRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		runeHp = 1;
		makeRuneCount = 2;
		maxRuneCount = 4;
		BossdamageFactor = 1;
		
		BossDamageRate bossRate = gameObject.AddComponent<BossDamageRate>();
		if (bossRate != null)
		{
			// No per-type rune rates are added for this boss.
			bossRate.setBossRateType(false,true,false);
			bossRate.skillDamageFactor = 2.0f;
			
			bossRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
