/*
 * Heals the owner: Start stores minus Factor times sa for SetDamage. Critical multiplies that by
 * multiple when a roll of 1 to 100 is at or below probability.
 */
using UnityEngine;

public class Skill_Heal : BaseSkill 
{
	public Skill_Heal()
	{
		
	}
	
	public override void Start()
	{
		CurSkillPower = -(int)(Factor * OwnerHench.sa);
	}

	public virtual void Critical(int probability, int multiple)
	{
		int pro = Random.Range(1, 100 + 1);
		if (pro <= probability)
			CurSkillPower *= multiple;
	}
	
	protected override void ApplySkill()
	{		
		base.ApplySkill();
		
		OwnerHench.SetDamage(CurSkillPower, true, false);
		
		DoNotConsumeTurn();
	}

}
