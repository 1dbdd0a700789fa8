/*
 * While turns remain, reduces to 0 any damage aimed at a hench other than the owner when the
 * opponent's type equals byRuneType. A null appliedHench passes the damage through.
 */
using UnityEngine;

public class Buff_Shield : BaseBuffSkill
{
	public SkillData.RuneType byRuneType;
	
	public Buff_Shield()
	{
		
	}
	
	public override int ApplyBuffForDamage(int damage, bool fromBoard = false, Hench appliedHench = null)
	{
		if (DurationInTurn <= 0)
			return damage;		
		
		if (appliedHench != null && appliedHench != OwnerHench && getOpponentHench().HenchType == byRuneType)
			return 0;						
		
		return damage;
		
	}
}
