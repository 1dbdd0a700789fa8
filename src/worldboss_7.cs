/// <summary>
/// Gives the boss skill, bomb and two rune-type damage rates after base initialization, and passes
/// the extra-turn value to the boss icon.
/// </summary>
public class worldboss_7 : NoneShareboardAI
{
	public worldboss_7()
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
			// Skill damage is multiplied by 10 and bomb damage by 0.2, with MACHINE ×2 and
			// AQUA ×0.2.
			bossDamageRate.setBossRateType(true, true, true);
			// A skill hit of 30 becomes 300, while a bomb hit of 30 becomes 6.
			bossDamageRate.skillDamageFactor = 10f;
			bossDamageRate.bombDamageFactor = 0.2f;
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 0.2f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
