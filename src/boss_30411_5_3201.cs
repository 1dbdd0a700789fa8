using UnityEngine;

/// <summary>
/// Places 2 bombs with 3 hp on behaviour turns and one chained tile with 1 hp on other turns.
/// </summary>
public class boss_30411_5_3201 : BomberAI
{
	private bool IsEtcBehavior = true;
	
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;

		BossdamageFactor = 6;
		
		makeRuneCount = 2;
		maxRuneCount = 4;
		
		runeHp = 3;
		TimerRunedamageFactor = 1;
		
		IsAttack = true;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
	
	public override void Update()
	{
		// Ends a non-behaviour turn once the chained placement completes.
		if (IsEtcBehavior == false && obstacleRunesystem.getComplete == true)
		{
			IsEtcBehavior = true;
			EndTurn();
		}
		
		base.Update();
	}
	
	public override void NonBehavior()
	{
		// These locals shadow the fields. Both cap values are 4 here.
		int makeRuneCount = 1;
		int runeHp = 1;
		int maxRuneCount = 4;
		
		IsEtcBehavior = false;
		
		obstacleRunesystem.Play(makeRuneCount, maxRuneCount, SkillData.RuneType.RUNETYPE_CHAINED, runeHp);
	}
}
