/// <summary>
/// Configures a timer-bomb boss that acts on its own turn schedule. Each turn, Play advances the
/// turn count and bomb timers, then does one of three things: it runs the henchman move, spawns
/// timer bombs on every second turn, or ends the turn. A spawn does not end the turn directly.
/// Instead, Update ends it once the obstacle rune system reports completion, with IsBehaviored
/// marking the spawn as pending.
/// </summary>
public class worldboss_12 : BomberAI
{
	public worldboss_12()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.makeRuneCount = 3;
		this.maxRuneCount = 9;
		this.runeHp = 5;
		// Timer-rune damage is a third of the henchman enemy's attack, so an attack of 90 gives
		// 30.
		this.TimerRunedamageFactor = TurnManager.Singleton.Hench_enemy.att / 3;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			// Only the rune-type rates are switched on here, so just NATURE runes are scaled, by
			// 1.5.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 1.5f);
			bossDamageRate.setBossRateInfoImage();
		}
	}
	
	public override void Play()
	{
		this.IncreaseTurnCount();
		this.TimerBombUpdate();
		if (this.CanBehaviorCheck())
		{
			this.Behavior();
		}
		else if (this.getCurTurn % this.MakeBombTurn == 0)
		{
			// With MakeBombTurn at 2, turns 2 and 4 spawn bombs, while turn 3 falls through to
			// EndTurn.
			this.NonBehavior();
		}
		else
		{
			this.EndTurn();
		}
		if (this.bossIcon != null)
		{
			this.bossIcon.UpdateExtraTurn(this.getExtraTurn());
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
		this.obstacleRunesystem.Play(this.makeRuneCount, this.maxRuneCount, SkillData.RuneType.RUNETYPE_TIMERBOMB, this.runeHp);
	}
	
	/// <summary>
	/// This starts true so that Update does nothing until a spawn begins. It is reset before
	/// EndTurn so each spawn ends the turn only once.
	/// </summary>
	private bool IsBehaviored = true;
	
	private int MakeBombTurn = 2;
}
