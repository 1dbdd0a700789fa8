public class worldboss_19 : NonChainedRuneUserAI
{
	public worldboss_19()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 4;
		this.runeHp = 1;
		this.makeRuneCount = 2;
		this.maxRuneCount = 9;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			bossDamageRate.setBossRateType(false, true, true);
			bossDamageRate.skillDamageFactor = 2f;
			bossDamageRate.bombDamageFactor = 0.8f;
			bossDamageRate.setBossRateInfoImage();
		}
	}
	
	/// <summary>
	/// Ends the turn only after a chained-rune spawn started by NonBehavior has completed.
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
		// Cleared before Play so the turn waits until the chained runes have finished spawning.
		this.IsBehaviored = false;
		this.obstacleRunesystem.Play(this.makeRuneCount, this.maxRuneCount, SkillData.RuneType.RUNETYPE_CHAINED, this.runeHp);
	}
	
	private bool IsBehaviored = true;
}
