/*
 * NonChainedRuneUserAI boss with behaviorNumber 3 that places 2 tiles of 1 hp per behaviour up to
 * maxRuneCount 6, with BossdamageFactor 6. It then builds its damage table with all three
 * setBossRateType flags on and shows its extra turn last.
 */
using UnityEngine;

/// <summary>
/// MACHINE is given rate 4.0, other listed types 2.0, bombs 4.0 and skills 2.0.
/// </summary>
public class boss_30511_6_3120 : NonChainedRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 3;
		runeHp = 1;

		makeRuneCount = 2;
		maxRuneCount = 6;

		BossdamageFactor = 6;

		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, true, true);
			
			// MACHINE's 4.0 is twice the 2.0 given to each of the other listed types.
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 4.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 2.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 2.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 2.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 2.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 2.0f);
			bossDamageRate.bombDamageFactor = 4.0f;
			bossDamageRate.skillDamageFactor = 2.0f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
