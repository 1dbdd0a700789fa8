using UnityEngine;

/// <summary>
/// Alternates each behaviour between Shield tiles with 1 hp and Block tiles with 0 hp, starting
/// with Shield.
/// </summary>
public class boss_10411_5_1113 : ChainedRuneUserAI
{
	SkillData.RuneType runeType = SkillData.RuneType.Shield;
	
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
		// Shield.
		obstacleRunesystem.Play(makeRuneCount, maxRuneCount, runeType, runeHp);
		
		if (runeType == SkillData.RuneType.Shield)
		{
			runeType = SkillData.RuneType.Block;
			runeHp = 0;
		}
		else if (runeType == SkillData.RuneType.Block)
		{
			runeType = SkillData.RuneType.Shield;
			runeHp = 1;
		}
	}
}
