/*
 * When the opponent's type is byRuneType, sets it to BLOCKSKILL, which makes its UseSkill fail. It
 * stays blocked at each turn end while turns remain, and returns to NORMAL once they run out.
 */
using UnityEngine;

public class Debuff_Silence : BaseDebuffSkill
{
	public SkillData.RuneType byRuneType;
	
	public Debuff_Silence()
	{
		
	}
	
	protected override void ProcessForApplySkill()
	{
		if( getOpponentHench().HenchType == byRuneType )
		{
			getOpponentHench().curHenchState = Hench.HenchState.BLOCKSKILL;
		}
	}
	
	public override bool ProcessForEndTurn()
	{
		if( getOpponentHench().HenchType == byRuneType )
		{
			if( myDurationInTurn > 0 )
			{		
				getOpponentHench().curHenchState = Hench.HenchState.BLOCKSKILL;
			}
			else if( myDurationInTurn <= 0 )
			{
				getOpponentHench().curHenchState = Hench.HenchState.NORMAL;	
			}
		}
		return base.ProcessForEndTurn();
	}
}
