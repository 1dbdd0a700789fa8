/*
 * ShareboardAI boss that adds a two-entry damage table with only the first setBossRateType flag on
 * and no bomb or skill factor.
 */
using UnityEngine;

/// <summary>
/// DEVIL is given rate 0 and NATURE 2.0.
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
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 2.0f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
