using UnityEngine;

/// <summary>
/// 자시의 현재 체력을 1만 남겨놓고 상대 몬스터의 쇡에 따라 다른 수치의 피해를 입히는 스킬
/// 예) 행운의 책 스킬 셋 1칸 차면 상대몬스터가 행운속성이면 추가데미지로 Factor만큼을 나머지는 물리공격력 만큼 고정 피해
/// </summary>
public class PhysicalDamage_PainStrikes : BaseSkill 
{
	public SkillData.RuneType byRuneType;
	
	public PhysicalDamage_PainStrikes()
	{
		
	}
	
	protected override void ApplySkill()
	{	
		base.ApplySkill();
		
		int hp = OwnerHench.GetHp();
		// Leaves the owner at exactly 1 HP whatever its current HP.
		OwnerHench.SetDamage(hp - 1, false);
		
		if (getOpponentHench().HenchType == byRuneType)
		{
			// A matching type takes CurSkillPower, which this class never sets itself.
			getOpponentHench().SetDamage(CurSkillPower, false);
		}
		else
		{
			getOpponentHench().SetDamage(OwnerHench.att, false);
		}
		
		DoNotConsumeTurn();
	}
}
