/// <summary>
/// Configures a boss on NonChainedRuneUserAI that spawns two 1-HP chained runes at a time, up to
/// nine, with no damage-rate component. Behavior runs the henchman move. NonBehavior starts a
/// spawn, and Update ends the turn once that spawn completes.
/// </summary>
public class worldboss_22 : NonChainedRuneUserAI
{
	public worldboss_22()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.runeHp = 1;
		this.makeRuneCount = 2;
		this.maxRuneCount = 9;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
	}
	
	/// <summary>
	/// Holds the turn open until the spawned chained runes are complete.
	/// </summary>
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
		// This flag must be cleared before Play so that Update keeps the turn open until the spawn
		// completes.
		this.IsBehaviored = false;
		this.obstacleRunesystem.Play(this.makeRuneCount, this.maxRuneCount, SkillData.RuneType.RUNETYPE_CHAINED, this.runeHp);
	}
	
	private bool IsBehaviored = true;
}
