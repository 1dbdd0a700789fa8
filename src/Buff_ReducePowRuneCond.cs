/*
 * When the owner's type equals byRuneType, the apply step writes (int)Factor into the puzzle's
 * bomb condition. ApplyBuffForBomb keeps it there while turns remain and resets it to 0
 * afterwards.
 */
using UnityEngine;

public class Buff_ReducePowRuneCond : BaseBuffSkill
{
	public SkillData.RuneType byRuneType;
	
	public Buff_ReducePowRuneCond()
	{
		
	}

	protected override void ProcessForApplySkill()
	{
		if( OwnerHench.HenchType == byRuneType )
		{
			TurnManager.Singleton.PuzzleManager.nBombConditionbySkill = (int)Factor;
		}
	}
	
	public override void ApplyBuffForBomb()
	{
		if( OwnerHench.HenchType == byRuneType )
		{
			if( myDurationInTurn > 0 )
			{		
				TurnManager.Singleton.PuzzleManager.nBombConditionbySkill = (int)Factor;				
			}
			else if( myDurationInTurn <= 0 )
			{
				TurnManager.Singleton.PuzzleManager.nBombConditionbySkill = 0;	
			}
		}
	}
}
