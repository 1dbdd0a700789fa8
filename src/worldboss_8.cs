/// <summary>
/// Configures a rune-spawning boss with behavior number 4 and a larger maxRuneCount of 10, then
/// passes the extra-turn value to the boss icon and attaches a damage-rate component listing all
/// six rune types.
/// </summary>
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
			// Rune-type rates only: MACHINE ×2, NATURE ×1, and the rest ×0.5.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 2f);
			// At rate 1 a NATURE hit of 40 stays 40, against 80 for MACHINE and 20 for the
			// remaining four.
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
