public class worldboss_23 : NoneShareboardAI
{
	public worldboss_23()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, false, true);
			bossDamageRate.bombDamageFactor = 1.2f;
			// A rate of 0 means DEVIL runes deal no damage to this boss.
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
