/// <summary>
/// Places 2 tiles with 1 hp per behaviour. Every listed rate is 0.5, and bombs are set to 2.0.
/// </summary>
public class boss_20711_7_2301 : NonChainedRuneUserAI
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
			bossDamageRate.setBossRateType(true, false, true);
			
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Attack3, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Hp, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.t, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Cri, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.Def, 0.5f);
			bossDamageRate.bombDamageFactor = 2.0f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
