using UnityEngine;

/// <summary>
/// Alternates each behaviour between chained tiles with 1 hp and block tiles with 0 hp, starting
/// with a chained tile.
/// </summary>
public class boss_10411_5_1113 : ChainedRuneUserAI
{
	SkillData.RuneType runeType = SkillData.RuneType.RUNETYPE_CHAINED;
	
	public override void Init()
	{
		base.Init();
		behaviorNumber = 1;
		
		makeRuneCount = 1;
		maxRuneCount = 3;
		runeHp = 1;
	}
	
	public override void Behavior()
	{		
		// Places tiles using the current settings before switching, so the first call places
		// a chained tile.
		obstacleRunesystem.Play(makeRuneCount, maxRuneCount, runeType, runeHp);
		
		if (runeType == SkillData.RuneType.RUNETYPE_CHAINED)
		{
			runeType = SkillData.RuneType.RUNETYPE_BLOCK;
			runeHp = 0;
		}
		else if (runeType == SkillData.RuneType.RUNETYPE_BLOCK)
		{
			runeType = SkillData.RuneType.RUNETYPE_CHAINED;
			runeHp = 1;
		}
	}
}
