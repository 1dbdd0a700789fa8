using UnityEngine;

/// <summary>
/// 게이지가 Stun 상태일 땐 물리 공격력 * Factor 만큼의 데미지, 그렇지 않을 땐 물리 공격력 * 0.25에 해당되는 수치의 피해를 입히는 스킬
/// </summary>
public class PhysicalDamage_ChainStun : BaseSkill 
{
	public PhysicalDamage_ChainStun()
	{
		
	}
	
	public override void Start()
	{
		CurSkillPower = (int)(OwnerHench.att * Factor);
	}
	
	protected override void ApplySkill()
	{	
		base.ApplySkill();
		
		bool isOpponentHenchStun = getOpponentHench().curHenchState == Hench.HenchState.STUN ? true : false;
		int curSkillPower = CurSkillPower;
		// Without stun the damage drops to a quarter, integer-divided; 90 becomes 22.
		if (!isOpponentHenchStun)
			curSkillPower /= 4;
		
		getOpponentHench().SetDamage(curSkillPower, false);
		
		DoNotConsumeTurn();
	}
}
