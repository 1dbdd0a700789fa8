/*
 * Sets up this BomberAI boss. After base.Init it sets the behaviour and timer-rune numbers,
 * attaches a BossDamageRate holding a rate for each rune type, and passes getExtraTurn() to the
 * boss icon.
 */
using UnityEngine;

public class boss_90403_7_4606 : BomberAI
{
	public override void Init()
	{
		base.Init();
		// These assignments run after base.Init, so they replace any values the base gives these
		// fields.
		behaviorNumber = 2;
		makeRuneCount = 4;
		maxRuneCount = 8;
		runeHp = 3;
		TimerRunedamageFactor = 1;
		BossdamageFactor = 1;
		IsAttack = true;
		
		BossDamageRate bossRate = gameObject.AddComponent<BossDamageRate>();
		if (bossRate != null)
		{
			bossRate.setBossRateType(true,false,true);
		
			bossRate.AddruneRateType(SkillData.RuneType.MACHINE,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.NATURE,0.5f);
			// AQUA gets 1, and the other five listed types get 0.5.
			bossRate.AddruneRateType(SkillData.RuneType.AQUA,1f);
			bossRate.AddruneRateType(SkillData.RuneType.ELEMENTAL,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.DRAGON,0.5f);
			bossRate.AddruneRateType(SkillData.RuneType.DEVIL,0.5f);
			bossRate.bombDamageFactor = 0.5f;
				
			bossRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
