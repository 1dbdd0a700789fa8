/// <summary>
/// Configures a boss on NoneShareboardAI with behavior number 3 whose damage-rate component raises
/// bomb damage to 1.2 times.
/// </summary>
public class worldboss_6 : NoneShareboardAI
{
	public worldboss_6()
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
			bossDamageRate.setBossRateType(false, false, true);
			bossDamageRate.bombDamageFactor = 1.2f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
