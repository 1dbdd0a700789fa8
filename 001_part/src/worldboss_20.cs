public class worldboss_20 : NonChainedRuneUserAI
{
	public worldboss_20()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.runeHp = 1;
		this.makeRuneCount = 3;
		this.maxRuneCount = 9;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			// Only BOMBMONSTER runes deal real damage (×10); the other listed types deal a tenth.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.GREENSNAKE, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.HEAL, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.TREASURE, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.BOMBMONSTER, 10f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.SKILLCAST, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ATTACKER, 0.1f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
