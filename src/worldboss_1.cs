/// <summary>
/// Configures a boss on NonChainedRuneUserAI that makes one 1-HP rune at a time, up to six.
/// </summary>
public class worldboss_1 : NonChainedRuneUserAI
{
	public worldboss_1()
	{
	}
	
	public override void Init()
	{
		base.Init();
		this.behaviorNumber = 3;
		this.runeHp = 1;
		this.makeRuneCount = 1;
		this.maxRuneCount = 6;
		this.bossIcon.BossExtraTurn(this.getExtraTurn());
	}
}
