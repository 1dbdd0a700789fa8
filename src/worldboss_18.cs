/// <summary>
/// Sets up a boss that only overrides Init: after base initialization, the extra-turn value goes to
/// the boss icon and a new damage-rate component receives six rune-type multipliers.
/// </summary>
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
			// Rune-type rates only: NATURE, AQUA and DEVIL ×1.5, and the rest ×0.5.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 0.5f);
			// With these rates, a hit of 60 becomes 90 for NATURE and 30 for MACHINE.
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 1.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
