/// <summary>
/// Configures a boss on NoneShareboardAI with behavior number 2 and gives it a damage-rate
/// component that quadruples skill damage and halves bomb damage.
/// </summary>
public class worldboss_10 : NoneShareboardAI
{
	public worldboss_10()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 2;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		// AddComponent attaches a new rate component to this boss's game object each time Init
		// runs.
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, true, true);
			bossDamageRate.skillDamageFactor = 4f;
			bossDamageRate.bombDamageFactor = 0.5f;
			// NATURE runes deal double damage against this boss.
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 2f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
