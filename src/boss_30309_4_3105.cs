/// <summary>
/// Configures NonBlockRuneUserAI with makeRuneCount 4, maxRuneCount 9 and BossdamageFactor 6.
/// </summary>
public class boss_30309_4_3105 : NonBlockRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		BossdamageFactor = 6;
		
		makeRuneCount = 4;
		maxRuneCount = 9;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
