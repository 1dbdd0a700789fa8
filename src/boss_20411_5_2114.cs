/*
 * Bomber boss that attacks after placing 3 bombs of 3 hp each, with maxRuneCount 6, and deals att
 * × 1 for each exploded bomb.
 */
using UnityEngine;

public class boss_20411_5_2114 : BomberAI
{
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		IsAttack = true;
		
		BossdamageFactor = 6;
		
		makeRuneCount = 3;
		maxRuneCount = 6;
		
		runeHp = 3;
		TimerRunedamageFactor = 1;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
}
