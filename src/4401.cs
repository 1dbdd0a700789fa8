using UnityEngine;
public class Skill_4401 : Buff_ThornDamage
{
	public Skill_4401() {}

	/// <summary>
	/// Thorn buff keyed to AQUA, set before the base applies it.
	/// </summary>
	protected override void ApplySkill()
	{
		byRuneType = SkillData.RuneType.AQUA;        
		base.ApplySkill();
	} 
}

public class Skill_4402 : Buff_ReducePowRuneCond
{
	public Skill_4402() {}

	/// <summary>
	/// ELEMENTAL is assigned before the conditional power reduction is applied.
	/// </summary>
	protected override void ApplySkill()
	{
		byRuneType = SkillData.RuneType.ELEMENTAL;        
		base.ApplySkill();
	}   
}

public class Skill_4403 : Debuff_Silence
{
	public Skill_4403() {}

	/// <summary>
	/// ELEMENTAL is assigned before the silence is applied.
	/// </summary>
	protected override void ApplySkill()
	{
		byRuneType = SkillData.RuneType.ELEMENTAL;        
		base.ApplySkill();
	}   
}

public class Skill_4404 : Debuff_DotPhysicalDamage
{
	public Skill_4404() {}
}

public class Skill_4405 : Debuff_DotSpellDamage
{
	public Skill_4405() {}
}

public class Skill_4406 : PercentDamage
{
	public Skill_4406() {}
}

public class Skill_4407 : PercentDamage_Random
{
	public Skill_4407() {}
}

public class Skill_4408 : PhysicalDamage_ChainStun
{
	public Skill_4408() {}
}

public class Skill_4409 : SpellDamage_ChainSilence
{
	public Skill_4409() {}
}

public class Skill_4410 : PhysicalDamage_PainStrikes
{
    public Skill_4410() { }

    /// <summary>
    /// PainStrikes preparation, keyed to AQUA.
    /// </summary>
    public override int ApplyBuffForSkillCost(int cost)
    {
        this.byRuneType = SkillData.RuneType.AQUA;
        // Only an AQUA opponent is not immune.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 40 with Factor 2.5 gives 100.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}
