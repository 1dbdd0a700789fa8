/// <summary>
/// Gives the boss two rune-type damage rates after base initialization and passes its extra-turn
/// value to the boss icon.
/// </summary>
public class worldboss_5 : NoneShareboardAI
{
	public worldboss_5()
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
			// Rune-type rates only: MACHINE ×2 and AQUA ×0.5.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 2f);
			// A base AQUA hit of 80 lands as 40.
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
