using UnityEngine;

/// <summary>
/// Places 3 tiles per behaviour, with maxRuneCount 6.
/// </summary>
public class boss_10611_7_1202 : NonBlockRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 3;
		
		makeRuneCount = 3;
		maxRuneCount = 6;
		
		// NATURE is given 0.2 and AQUA, ELEMENTAL and DRAGON 0.8. MACHINE and DEVIL stay at 1.0. Skills are set
		// to 1.4 and bombs to 1.2.
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if( bossDamageRate != null )
		{
			bossDamageRate.setBossRateType(true, true, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 1.0f);
			bossDamageRate.skillDamageFactor = 1.4f;
			bossDamageRate.bombDamageFactor = 1.2f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
