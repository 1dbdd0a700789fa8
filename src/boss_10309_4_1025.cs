/*
 * Configures NoneShareboardAI with behaviorNumber 5 and BossdamageFactor 6, then shows its extra
 * turn.
 */
using UnityEngine;

public class boss_10309_4_1025 : NoneShareboardAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 5;
		
		BossdamageFactor = 6;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
