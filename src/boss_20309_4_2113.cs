using UnityEngine;

/// <summary>
/// On behaviour turns it places 4 bombs with 3 hp. On other turns it places one chained tile
/// instead.
/// </summary>
public class boss_20309_4_2113 : BomberAI
{
	private bool IsEtcBehavior = true;
	
	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		makeRuneCount = 4;
		maxRuneCount = 10;
		
		runeHp = 3;
		TimerRunedamageFactor = 1;
	
		BossdamageFactor = 6;
		
		IsAttack = true;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}

	public override void Update()
	{
		// Ends a non-behaviour turn once the chained placement completes. The base Update only
		// covers behaviour turns.
		if (IsEtcBehavior == false && obstacleRunesystem.getComplete == true)
		{
			IsEtcBehavior = true;
			EndTurn();
		}
		
		base.Update();
	}
	
	public override void NonBehavior()
	{
		// These locals shadow the fields, so chained placement uses 1 tile and 1 hp. maxRuneCount
		// still comes from the field (10).
		int makeRuneCount = 1;
		int runeHp = 1;
		
		IsEtcBehavior = false;
		
		obstacleRunesystem.Play(makeRuneCount, maxRuneCount, SkillData.RuneType.RUNETYPE_CHAINED, runeHp);
	}
}
