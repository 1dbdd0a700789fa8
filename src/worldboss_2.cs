/// <summary>
/// Configures a boss on NonChainedRuneUserAI that makes two 1-HP runes at a time, up to eight,
/// doubling skill damage and halving bomb damage against it.
/// </summary>
public class worldboss_2 : NonChainedRuneUserAI
{
	public worldboss_2()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.runeHp = 1;
		this.makeRuneCount = 2;
		this.maxRuneCount = 8;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(false, true, true);
			bossDamageRate.skillDamageFactor = 2f;
			bossDamageRate.bombDamageFactor = 0.5f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
