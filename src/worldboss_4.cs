/// <summary>
/// Configures a timer-bomb boss that spawns two 4-HP timer bombs at a time, up to eight, and
/// applies per-type damage rates. Behavior runs the henchman move. NonBehavior starts a spawn and
/// clears IsBehaviored. Update then checks the obstacle rune system each frame and ends the turn
/// once the spawn completes.
/// </summary>
public class worldboss_4 : BomberAI
{
	public worldboss_4()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.makeRuneCount = 2;
		this.maxRuneCount = 8;
		this.runeHp = 4;
		// Timer-rune damage is a third of the henchman enemy's attack, so an attack of 90 gives
		// 30.
		this.TimerRunedamageFactor = TurnManager.Singleton.Hench_enemy.att / 3;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			// Skill damage is doubled, with rune rates MACHINE ×2, NATURE ×0.5 and DEVIL ×3.
			bossDamageRate.setBossRateType(true, true, false);
			bossDamageRate.skillDamageFactor = 2f;
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.5f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 3f);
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
		this.obstacleRunesystem.Play(this.makeRuneCount, this.maxRuneCount, SkillData.RuneType.RUNETYPE_TIMERBOMB, this.runeHp);
	}
	
	/// <summary>
	/// This stays true whenever no spawn is pending, which keeps Update from ending the turn.
	/// </summary>
	private bool IsBehaviored = true;
}
