/*
 * Spell damage that hits a silenced opponent for full power, Factor times sa, and anyone else for
 * a quarter, truncated.
 */
using UnityEngine;

public class SpellDamage_ChainSilence : BaseSkill 
{
	public SpellDamage_ChainSilence() 
	{
	}
	public override void Start() 
	{
		// 스킬 기본속성 계산 
		CurSkillPower = (int)(OwnerHench.sa * Factor);
	}
	
	protected override void ApplySkill() 
	{
		base.ApplySkill();

		// A BLOCKSKILL opponent takes full damage; otherwise power 90 becomes 22.
		bool isSilecing = getOpponentHench().curHenchState == Hench.HenchState.BLOCKSKILL ? true : false;
		int spellDamage = CurSkillPower;
		if(!isSilecing)
			spellDamage = (int)( spellDamage / 4f );
		
		getOpponentHench().SetDamage(  spellDamage, false );

        DoNotConsumeTurn();
	}
}
