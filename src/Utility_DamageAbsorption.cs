using UnityEngine;

public class Utility_DamageAbsorption : BaseSkill {
	
	public Utility_DamageAbsorption() {
	}
	
	public override void RunSkillEffect() 
	{
		TurnManager.Singleton.ManagerEffect.SetEffectProgressDelegate(OnEffectProgress, Skill.ID);
		// The effect is anchored at the EffectPoint two levels above the owner. The buff-break flag
		// follows the skill's effect type.
		TurnManager.Singleton.ManagerEffect.Run(StartEffectName, TrailEffectName, EndEffectName, (int)OwnerHench.Rarity, 
			1f/2f, getOwnerHench().transform.parent.parent.FindChild("EffectPoint").transform, EffectStartPos, false, 
			mySkillData.Effect == SkillData.EffectType.DEBUFF ? true : false, 
            7f, 1f/5f, false, Skill.ID);
	}

    protected override void ApplySkill()
    {
        base.ApplySkill();

        DoNotConsumeTurn();
    }
	
	/// <summary>
	/// While the duration lasts, any hit on someone other than the owner is replaced by a fixed
	/// negative amount, -Factor times sa, truncated.
	/// </summary>
	public override int ApplyBuffForDamage (int damage, bool fromBoard = false, Hench appliedHench = null) 
	{
		if (appliedHench != OwnerHench) 
		{
			if (DurationInTurn <= 0)
				return damage;
			
			damage = -(int)(Factor * OwnerHench.sa);
		}
		
		return damage;
	}
}
