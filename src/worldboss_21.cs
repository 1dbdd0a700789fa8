/// <summary>
/// Sets up a boss whose only custom logic is Init: base setup runs first, then the extra-turn value
/// goes to the boss icon and a damage-rate component gets six rune-type multipliers.
/// </summary>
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
			// Rune-type rates only: MACHINE, AQUA and DRAGON ×1.5, and the others ×0.5.
			bossDamageRate.setBossRateType(true, false, false);
			// A base hit of 100 becomes 150 from MACHINE, AQUA or DRAGON and 50 from the other
			// three.
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 1.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
