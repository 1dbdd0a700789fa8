/// <summary>
/// Configures a boss on NonChainedRuneUserAI that makes three 1-HP runes at a time, up to nine, and
/// doubles bomb damage against it.
/// </summary>
public class worldboss_13 : NonChainedRuneUserAI
{
	public worldboss_13()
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
			bossDamageRate.setBossRateType(false, false, true);
			bossDamageRate.bombDamageFactor = 2f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
