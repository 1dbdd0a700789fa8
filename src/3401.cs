using UnityEngine;

public class Skill_3401 : Buff_ThornDamage
{
	public Skill_3401() {}

    /// <summary>
    /// Thorn buff keyed to ELEMENTAL, set before the base applies it.
    /// </summary>
    protected override void ApplySkill()
    {
        byRuneType = SkillData.RuneType.ELEMENTAL;        
        base.ApplySkill();
    } 
}

public class Skill_3402 : Buff_ReducePowRuneCond
{
	public Skill_3402() {}

	/// <summary>
	/// MACHINE is assigned before the conditional power reduction is applied.
	/// </summary>
	protected override void ApplySkill()
	{
		byRuneType = SkillData.RuneType.MACHINE;        
		base.ApplySkill();
	}  
}

public class Skill_3403 : Debuff_Silence
{
	public Skill_3403() {}

	/// <summary>
	/// MACHINE is assigned before the silence is applied.
	/// </summary>
	protected override void ApplySkill()
	{
		byRuneType = SkillData.RuneType.MACHINE;        
		base.ApplySkill();
	}  
}

public class Skill_3404 : Debuff_DotPhysicalDamage
{
	public Skill_3404() {}
}

public class Skill_3405 : Debuff_DotSpellDamage
{
	public Skill_3405() {}
}

public class Skill_3406 : PercentDamage
{
	public Skill_3406() {}
}

public class Skill_3407 : PercentDamage_Random
{
	public Skill_3407() {}
}

public class Skill_3408 : PhysicalDamage_ChainStun
{
	public Skill_3408() {}
}

public class Skill_3409 : SpellDamage_ChainSilence
{
	public Skill_3409() {}
}

public class Skill_3410 : PhysicalDamage_PainStrikes
{
    public Skill_3410() { }

    /// <summary>
    /// PainStrikes preparation, keyed to ELEMENTAL.
    /// </summary>
    public override int ApplyBuffForSkillCost(int cost)
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;
        // Only an ELEMENTAL opponent is not immune.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 60 with Factor 1.2 gives 72.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}
