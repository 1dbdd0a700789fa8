/// <summary>
/// Configures a rune-spawning boss's rune counts and hit points, then attaches a damage-rate
/// component with a bomb factor and two rune-type rates.
/// </summary>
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
			// Bombs deal 0.8 of their damage, MACHINE runes ×3 and ELEMENTAL ×2.
			bossDamageRate.setBossRateType(true, false, true);
			bossDamageRate.bombDamageFactor = 0.8f;
			// A base hit of 50 becomes 150 from MACHINE and 100 from ELEMENTAL.
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 3f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 2f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
