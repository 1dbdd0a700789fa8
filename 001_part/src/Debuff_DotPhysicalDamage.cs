using UnityEngine;

public class Debuff_DotPhysicalDamage : BaseDebuffSkill
{
	public Debuff_DotPhysicalDamage()
	{
		
	}
	
	public override bool ProcessForEndTurn()
	{
		if (myDurationInTurn > 0)
		{
			// Deals owner attack times truncated Factor to the opponent at each turn end while
			// turns remain.
			getOpponentHench().SetDamage(OwnerHench.att * (int)Factor, false);
		}
		
		return base.ProcessForEndTurn();
	}
}
