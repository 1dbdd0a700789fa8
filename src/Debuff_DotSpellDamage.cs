/*
 * At each turn end while turns remain, deals the owner's sa times Factor, truncated, to the
 * opponent.
 */
using UnityEngine;

public class Debuff_DotSpellDamage : BaseDebuffSkill
{
	public Debuff_DotSpellDamage()
	{
		
	}
	
	public override bool ProcessForEndTurn()
	{
		if (myDurationInTurn > 0)
		{
			getOpponentHench().SetDamage((int)(OwnerHench.sa * Factor), false);
		}
		
		return base.ProcessForEndTurn();
	}
}
