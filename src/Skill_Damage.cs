/*
 * Single-target damage skill: power is Factor times sa, truncated, may be multiplied by Critical,
 * and is dealt to the opponent on apply.
 */
using UnityEngine;

public class Skill_Damage : BaseSkill {
	public Skill_Damage() {
	}
	
	public override void Start() {
		// 스킬 기본속성 계산 
		CurSkillPower = (int)(Factor * OwnerHench.sa);
	}

	/// <summary>
	/// Range(1, 101) yields 1 to 100, so Critical(10, 2) doubles power on rolls 1 to 10, a chance
	/// of 10 in 100.
	/// </summary>
	public virtual void Critical(int probability, int multiple) {
		// 스킬 크리티컬 계산
		int criticalRand = UnityEngine.Random.Range(1, 101);
		if (criticalRand <= probability) {
			CurSkillPower *= multiple;
		}
	}
	
	protected override void ApplySkill() {
		base.ApplySkill();
		getOpponentHench().SetDamage(  CurSkillPower, false );
        DoNotConsumeTurn();
	}
}
