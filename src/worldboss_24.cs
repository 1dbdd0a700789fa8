/// <summary>
/// Configures a timer-bomb boss that spawns two 1-HP timer bombs at a time, up to nine, with no
/// damage-rate component. The turn ends in Update once a spawn started by NonBehavior completes.
/// </summary>
public class worldboss_24 : BomberAI
{
	public worldboss_24()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.makeRuneCount = 2;
		this.maxRuneCount = 9;
		this.runeHp = 1;
		// Timer-rune damage is a sixteenth of the henchman enemy's attack, so an attack of 160
		// gives 10.
		this.TimerRunedamageFactor = TurnManager.Singleton.Hench_enemy.att / 16;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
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
	
	private bool IsBehaviored = true;
}
