/// <summary>
/// Configures a timer-bomb boss that spawns three 3-HP timer bombs at a time, up to nine. Each
/// turn, Play advances the turn count and bomb timers, then does one of three things: it runs the
/// henchman move, spawns bombs on turns divisible by MakeBombTurn, or ends the turn. After a spawn,
/// Update closes the turn once the obstacle rune system completes.
/// </summary>
public class worldboss_16 : BomberAI
{
	public worldboss_16()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.makeRuneCount = 3;
		this.maxRuneCount = 9;
		this.runeHp = 3;
		// Timer-rune damage is two thirds of the henchman enemy's attack, so an attack of 90 gives
		// 60.
		this.TimerRunedamageFactor = TurnManager.Singleton.Hench_enemy.att * 2 / 3;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(true, false, true);
			bossDamageRate.bombDamageFactor = 0.8f;
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 0.5f);
			// DEVIL runes deal five times their damage here, and MACHINE deals half.
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 5f);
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
			// For example, turn 6 spawns bombs because 6 % 2 is 0.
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
		// IsBehaviored is cleared before the spawn starts. Without this, Update would never call
		// EndTurn for this spawn.
		this.IsBehaviored = false;
		this.obstacleRunesystem.Play(this.makeRuneCount, this.maxRuneCount, SkillData.RuneType.RUNETYPE_TIMERBOMB, this.runeHp);
	}
	
	private bool IsBehaviored = true;
	
	/// <summary>
	/// Sets the spawn interval in turns: every second turn.
	/// </summary>
	private int MakeBombTurn = 2;
}
