using UnityEngine;

/// <summary>
/// 상대 몬스터의 현재 체력 */ 몇 %에 해당되는 수치의 피해를 입히는 스킬
/// 적용될 퍼센트는 1% ~ 최대퍼센트 사이의 랜덤값
/// </summary>
public class PercentDamage_Random : BaseSkill 
{
	public PercentDamage_Random()
	{
		
	}

	protected override void ApplySkill()
	{
		base.ApplySkill();
		
		int hp = getOpponentHench().GetHp();
		
		// Reseeds from tick count on every cast.
		Random.seed = System.Environment.TickCount;
		// The upper bound is exclusive, so Factor 30 gives 1 to 30 percent.
		int percent = Random.Range(1, (int)Factor + 1);		//1 ~ 값 까지니까 플러스 1을 해서 그 값 +0.99에서 삭제하게 해준다.
		CurSkillPower = hp * percent / 100;
		
		getOpponentHench().SetDamage(CurSkillPower, false);
		
		DoNotConsumeTurn();
	}

}
