/// <summary>
/// Configures a timer-bomb boss that spawns one 2-HP timer bomb at a time, with at most nine on the
/// board. NonBehavior starts a spawn and clears IsBehaviored. Update then polls the obstacle rune
/// system and ends the turn once it completes. Play is not overridden here, so this class does not
/// decide which turns spawn.
/// </summary>
public class worldboss_14 : BomberAI
{
	public worldboss_14()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.makeRuneCount = 1;
		this.maxRuneCount = 9;
		this.runeHp = 2;
		// Timer-rune damage is an eighth of the henchman enemy's attack, so an attack of 80 gives
		// 10.
		this.TimerRunedamageFactor = TurnManager.Singleton.Hench_enemy.att / 8;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
		BossDamageRate bossDamageRate = base.gameObject.AddComponent<BossDamageRate>();
		if (bossDamageRate != null)
		{
			// MACHINE, AQUA and DRAGON runes deal double damage, while NATURE, ELEMENTAL and DEVIL
			// deal only a tenth.
			bossDamageRate.setBossRateType(true, false, false);
			bossDamageRate.AddruneRateType(SkillData.RuneType.MACHINE, 2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.NATURE, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.AQUA, 2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.1f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DRAGON, 2f);
			bossDamageRate.AddruneRateType(SkillData.RuneType.DEVIL, 0.1f);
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
	
	private bool IsBehaviored = true;
}
