public class worldboss_8 : NonChainedRuneUserAI
{
	public worldboss_8()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 4;
		this.runeHp = 1;
		this.makeRuneCount = 3;
		this.maxRuneCount = 10;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			// Rune-type rates only: GREENSNAKE ×2, HEAL ×1, and the rest ×0.5.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.GREENSNAKE, 2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.HEAL, 1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.TREASURE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.BOMBMONSTER, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.SKILLCAST, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ATTACKER, 0.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
