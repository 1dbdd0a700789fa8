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
			// Deals owner attack times Factor, truncated, to the opponent at each turn end while
			// turns remain.
			getOpponentHench().SetDamage((int)(OwnerHench.att * Factor), false);
		}
		
		return base.ProcessForEndTurn();
	}
}
