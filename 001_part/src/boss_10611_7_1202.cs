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
		
		// Attack3 is given 0.2 and Hp, t and Cri 0.8. Attack and Def stay at 1.0. Skills are set
		// to 1.4 and bombs to 1.2.
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if( bossDamageRate != null )
		{
			bossDamageRate.setBossRateType(true, true, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack3, 0.2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Hp, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.t, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Cri, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Def, 1.0f);
			bossDamageRate.skillDamageFactor = 1.4f;
			bossDamageRate.bombDamageFactor = 1.2f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
