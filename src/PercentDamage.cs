using UnityEngine;

/// <summary>
/// 상대 몬스터의 현재 체력 */ 몇 %에 해당되는 수치의 피해를 입히는 스킬
/// </summary>
public class PercentDamage : BaseSkill 
{
	public PercentDamage()
	{
		
	}
	
	protected override void ApplySkill()
	{
		base.ApplySkill();
		
		int hp = getOpponentHench().GetHp();
		
		// Uses current, not maximum, HP; 900 HP at Factor 10 deals 90.
		CurSkillPower = hp * (int)Factor / 100;
		
		getOpponentHench().SetDamage(CurSkillPower, false);
		
		DoNotConsumeTurn();
	}
}
