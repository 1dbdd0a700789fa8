/*
 * NoneShareboardAI boss with behaviorNumber 2 and BossdamageFactor 6 that adds a damage table by
 * rune type. Only the first setBossRateType flag is on, and no bomb or skill factor is set.
 */
using UnityEngine;

/// <summary>
/// MACHINE is given rate 2.0 and every other listed type 0.5.
/// </summary>
public class boss_20207_3_2021 : NoneShareboardAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		BossdamageFactor = 6;
		
		// The table is added during Init, so each boss instance gets its own BossDamageRate.
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, false, false);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 2.0f);
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
