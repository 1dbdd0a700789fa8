/// <summary>
/// Runs a timer-bomb boss: Init sets spawn size, board cap, rune hit points, a timer damage factor
/// of half the hench enemy's attack and a bomb damage rate. NonBehavior clears IsBehaviored and
/// starts a spawn; Update then ends the turn once it completes.
/// </summary>
public class worldboss_3 : BomberAI
{
	public worldboss_3()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.makeRuneCount = 1;
		this.maxRuneCount = 4;
		this.runeHp = 5;
		// Integer division: att 101 gives 50.
		this.TimerRunedamageFactor = TurnManager.Singleton.Hench_enemy.att / 2;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(false, false, true);
			// Only the bomb factor is enabled, so bombs deal 1.5 times their damage.
			bossDamageRate.bombDamageFactor = 1.5f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
	
	public override void Update()
	{
		if (!this.IsBehaviored && this.obstacleRunesystem.getComplete)
		{
			this.IsBehaviored = true;
			this.EndTurn();
		}
	}
	
	public override void Behavior()
	{
		this.HenchMove();
	}
	
	public override void NonBehavior()
	{
		this.IsBehaviored = false;
		// Reads the fields set in Init, so editing them changes every spawn.
		this.obstacleRunesystem.Play(this.makeRuneCount, this.maxRuneCount, SkillData.RuneType.RUNETYPE_TIMERBOMB, this.runeHp);
	}
	
	private bool IsBehaviored = true;
}
