using UnityEngine;

/// <summary>
/// Def is given rate 0 and Attack3 2.0.
/// </summary>
public class boss_30105_3_3011 : ShareboardAI
{
	public override void Init()
	{
		base.Init();
		
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, false, false);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.Def, 0.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack3, 2.0f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
