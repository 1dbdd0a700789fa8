/*
 * Sets up this BomberAI boss. After base.Init it sets the behaviour and timer-rune numbers, then
 * attaches a BossDamageRate with per-type rates and a skill factor of 2.
 */
using UnityEngine;

public class boss_91002_5_2508 :BomberAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 3;
		makeRuneCount = 2;
		maxRuneCount = 4;
		// The timer runes start with 4 hp, and the behaviour number is 3.
		runeHp = 4;
		TimerRunedamageFactor = 1;
		BossdamageFactor = 1;
		IsAttack = true;
		
		BossDamageRate bossRate = gameObject.AddComponent<BossDamageRate>();
		if (bossRate != null)
		{
			bossRate.setBossRateType(true,true,false);
		
			// MACHINE gets 2 and NATURE gets 1; the other four listed types get 0.5.
			bossRate.AddruneRateType(SkillData.RuneType.MACHINE,2f);
			bossRate.AddruneRateType(SkillData.RuneType.NATURE,1f);
			bossRate.AddruneRateType(SkillData.RuneType.AQUA,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.DRAGON,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.ELEMENTAL,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.DEVIL,0.5f);
			bossRate.skillDamageFactor = 2.0f;
				
			bossRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
