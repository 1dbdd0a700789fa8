using UnityEngine;

/// <summary>
/// Bombs start at 5 hp and deal att × 1 each. Attack3 is given rate 0 and Def 2.0.
/// </summary>
public class boss_10711_7_1401 : BomberAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		makeRuneCount = 2;
		maxRuneCount = 6;
		
		runeHp = 5;
		TimerRunedamageFactor = 1;
		
		BossdamageFactor = 1;
		
		IsAttack = true;
		
		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			// Its third flag is false, so no bombDamageFactor is set here.
			bossDamageRate.setBossRateType(true, true, false);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack3, 0.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Hp, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.t, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Cri, 0.8f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Def, 2.0f);
			bossDamageRate.skillDamageFactor = 1.3f;
			bossDamageRate.setBossRateInfoImage();
		}
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
