/*
 * Block-tile boss that places 3 tiles of 2 hp per behaviour, plus 3 more as soon as it starts.
 */
using UnityEngine;

public class boss_30207_3_3021 : BlockRuneUserAI
{

	public override void Init()
	{
		base.Init();
		behaviorNumber = 2;
		
		makeRuneCount = 3;
		maxRuneCount = 6;
		
		runeHp = 2;
		
		bossIcon.BossExtraTurn(getExtraTurn());
	}
	
	public override void Start()
	{
		base.Start();
		obstacleRunesystem.Play(3, maxRuneCount, SkillData.RuneType.RUNETYPE_BLOCK, runeHp);
	}
}
