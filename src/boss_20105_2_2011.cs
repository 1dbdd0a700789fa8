/*
 * Configures NoneShareboardAI with behaviorNumber 2 and BossdamageFactor 6, then shows its extra
 * turn.
 */
using UnityEngine;

public class boss_20105_2_2011 : NoneShareboardAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		BossdamageFactor = 6;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
