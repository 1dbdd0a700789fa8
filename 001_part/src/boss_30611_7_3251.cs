using UnityEngine;

/// <summary>
/// Hp is given 0.5, Attack3 1.0 and the rest 0.7. Skills are set to 1.5 and bombs to 1.25.
/// </summary>
public class boss_30611_7_3251 : NoneShareboardAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;

		BossdamageFactor = 6;
		
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, true, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack, 0.7f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack3, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Hp, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.t, 0.7f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Cri, 0.7f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Def, 0.7f);
			bossDamageRate.skillDamageFactor = 1.5f;
			bossDamageRate.bombDamageFactor = 1.25f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
