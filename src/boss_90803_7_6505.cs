/*
 * Sets up this BomberAI boss. After base.Init it sets the behaviour and timer-rune numbers, then
 * attaches a BossDamageRate with per-type rates and a bomb factor of 0.5.
 */
using UnityEngine;

public class boss_90803_7_6505 : BomberAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		makeRuneCount = 2;
		maxRuneCount = 6;
		runeHp = 3;
		// The timer-rune factor here is 2, where the other BomberAI bosses shown use 1.
		TimerRunedamageFactor = 2;
		BossdamageFactor = 1;
		IsAttack = true;
		
		BossDamageRate bossRate = gameObject.AddComponent<BossDamageRate>();
		if (bossRate != null)
		{
			bossRate.setBossRateType(true,false,true);
		
			// MACHINE gets the lowest rate, 0.25, and DRAGON gets 1. The other four listed types
			// get 0.5.
			bossRate.AddruneRateType(SkillData.RuneType.MACHINE,0.25f);
			bossRate.AddruneRateType(SkillData.RuneType.NATURE,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.AQUA,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.ELEMENTAL,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.DRAGON,1f);
			bossRate.AddruneRateType(SkillData.RuneType.DEVIL,0.5f);
			bossRate.bombDamageFactor = 0.5f;
				
			bossRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
