public class worldboss_15 : NoneShareboardAI
{
	public worldboss_15()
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
			// BOMBMONSTER runes deal four times their damage, and other rune types from half to
			// double.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.GREENSNAKE, 2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.HEAL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.TREASURE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.BOMBMONSTER, 4f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.SKILLCAST, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ATTACKER, 0.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
