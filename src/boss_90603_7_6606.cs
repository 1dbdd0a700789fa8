/*
 * Sets up this BomberAI boss. After base.Init it sets the behaviour and timer-rune numbers, then
 * attaches a BossDamageRate with per-type rates and a bomb factor of 0.5.
 */
using UnityEngine;

public class boss_90603_7_6606 :BomberAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		makeRuneCount = 4;
		maxRuneCount = 8;
		runeHp = 3;
		TimerRunedamageFactor = 1;
		BossdamageFactor = 1;
		// These values are assigned after base.Init, so they replace any the base sets.
		IsAttack = true;
		
		BossDamageRate bossRate = gameObject.AddComponent<BossDamageRate>();
		if (bossRate != null)
		{
			bossRate.setBossRateType(true,false,true);
		
			bossRate.AddruneRateType(SkillData.RuneType.MACHINE,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.NATURE,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.AQUA,0.5f);
			// ELEMENTAL is the only listed type at 1; the other five get 0.5.
			bossRate.AddruneRateType(SkillData.RuneType.ELEMENTAL,1f);
			bossRate.AddruneRateType(SkillData.RuneType.DRAGON,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.DEVIL,0.5f);
			bossRate.bombDamageFactor = 0.5f;
				
			bossRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
