/*
 * Configures NoneShareboardAI with behaviorNumber 5 and BossdamageFactor 6, then shows its extra
 * turn.
 */
using UnityEngine;

public class boss_40105_3_4011 : NoneShareboardAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 5;
		
		BossdamageFactor = 6;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
