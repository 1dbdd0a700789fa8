public class worldboss_9 : NonChainedRuneUserAI
{
	public worldboss_9()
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
			// Bombs deal 0.8 of their damage, GREENSNAKE runes ×3 and BOMBMONSTER ×2.
			bossDamageRate.setBossRateType(true, false, true);
			bossDamageRate.bombDamageFactor = 0.8f;
			bossDamageRate.AddruneRateType(SkillData.RuneType.GREENSNAKE, 3f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.BOMBMONSTER, 2f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
