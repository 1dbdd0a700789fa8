/*
 * Configures NonBlockRuneUserAI with makeRuneCount 3, maxRuneCount 6 and BossdamageFactor 6.
 */
using UnityEngine;

public class boss_10511_6_1207 : NonBlockRuneUserAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 3;
		
		BossdamageFactor = 6;
		
		makeRuneCount = 3;
		maxRuneCount = 6;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}	
}
