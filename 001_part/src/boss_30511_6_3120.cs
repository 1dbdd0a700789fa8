using UnityEngine;

/// <summary>
/// Attack is given rate 4.0, other listed types 2.0, bombs 4.0 and skills 2.0.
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
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack, 4.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack3, 2.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Cri, 2.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Hp, 2.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Def, 2.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.t, 2.0f);
			bossDamageRate.bombDamageFactor = 4.0f;
			bossDamageRate.skillDamageFactor = 2.0f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
