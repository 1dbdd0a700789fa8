public class worldboss_21 : NoneShareboardAI
{
	public worldboss_21()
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
			// Rune-type rates only: GREENSNAKE, TREASURE and SKILLCAST ×1.5, and the others ×0.5.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.GREENSNAKE, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.HEAL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.TREASURE, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.BOMBMONSTER, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.SKILLCAST, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ATTACKER, 0.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
