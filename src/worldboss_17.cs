/// <summary>
/// Configures an attacking timer-bomb boss that spawns three 5-HP timer bombs at a time, up to six.
/// The bombs deal a third of the henchman's attack, skill damage is multiplied by 20 and bomb
/// damage by 0.8.
/// </summary>
public class worldboss_17 : BomberAI
{
	public worldboss_17()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.makeRuneCount = 3;
		this.maxRuneCount = 6;
		this.runeHp = 5;
		this.TimerRunedamageFactor = TurnManager.Singleton.Hench_enemy.att / 3;
		this.IsAttack = true;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(false, true, true);
			bossDamageRate.bombDamageFactor = 0.8f;
			bossDamageRate.skillDamageFactor = 20f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
}
