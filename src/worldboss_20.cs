/// <summary>
/// Configures a rune-spawning boss: after base initialization it sets the behavior number and its
/// rune counts and hit points, passes the extra-turn value to the boss icon, and attaches a
/// damage-rate component weighted toward one rune type.
/// </summary>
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
			// Only ELEMENTAL runes deal real damage (×10); the other listed types deal a tenth.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.1f);
			// At 10 against 0.1, an ELEMENTAL hit lands 100 times harder than an equal MACHINE
			// hit.
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 10f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.1f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
