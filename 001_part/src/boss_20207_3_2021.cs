using UnityEngine;

/// <summary>
/// Attack is given rate 2.0 and every other listed type 0.5.
/// </summary>
public class boss_20207_3_2021 : NoneShareboardAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		BossdamageFactor = 6;
		
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			// Only the first flag is set, and no bomb or skill factor is given.
			bossDamageRate.setBossRateType(true, false, false);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack3, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Hp, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.t, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Cri, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Def, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack, 2.0f);
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
