public class worldboss_18 : NoneShareboardAI
{
	public worldboss_18()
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
			// Rune-type rates only: HEAL, TREASURE and ATTACKER ×1.5, and the rest ×0.5.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.GREENSNAKE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.HEAL, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.TREASURE, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.BOMBMONSTER, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.SKILLCAST, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ATTACKER, 1.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
