public class worldboss_11 : NonChainedRuneUserAI
{
	public worldboss_11()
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
			// Skill ×2, bomb ×0.9, NATURE runes ×2. Up to 3 runes are made at a time, with at most 9
			// on the board.
			bossDamageRate.setBossRateType(true, true, true);
			bossDamageRate.bombDamageFactor = 0.9f;
			bossDamageRate.skillDamageFactor = 2f;
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 2f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
