/// <summary>
/// Gives the boss its damage profile: after base initialization it sets the behavior number, hands
/// the extra-turn value to the boss icon, and attaches a damage-rate component holding six
/// rune-type multipliers.
/// </summary>
public class worldboss_15 : NoneShareboardAI
{
	public worldboss_15()
	{
	}
	
	public override void Init()
	{
		base.Init();
		// Assigned after base.Init, so it replaces whatever value the base setup left.
		this.behaviorNumber = 3;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			// ELEMENTAL runes deal four times their damage, and other rune types from half to
			// double.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 4f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
