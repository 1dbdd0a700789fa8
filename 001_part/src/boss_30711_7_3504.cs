/// <summary>
/// Attack3 is given 1.5 and t 0.5. Skills are set to 0.5 and bombs to 1.3.
/// </summary>
public class boss_30711_7_3504 : NonChainedRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		runeHp = 1;
		
		makeRuneCount = 2;
		maxRuneCount = 8;
		
		bossIcon.BossExtraTurn(getExtraTurn());

		BossDamageRate bossDamageRate = gameObject.AddComponent<BossDamageRate>();
		if(bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, true, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack3, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Hp, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.t, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Cri, 1.0f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Def, 1.0f);
			bossDamageRate.skillDamageFactor = 0.5f;
			bossDamageRate.bombDamageFactor = 1.3f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
