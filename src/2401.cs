using UnityEngine;
/// <summary>
/// Thorn buff keyed to MACHINE.
/// </summary>
public class Skill_2401 : Buff_ThornDamage
{
	public Skill_2401() {}


	protected override void ApplySkill()
	{
		// byRuneType must be set before base.ApplySkill, which applies the buff.
		byRuneType = SkillData.RuneType.MACHINE;        
		base.ApplySkill();
	}          

}

public class Skill_2402 : Buff_ReducePowRuneCond
{
	public Skill_2402() {}

	/// <summary>
	/// DRAGON is assigned before the base applies the conditional power reduction.
	/// </summary>
	protected override void ApplySkill()
	{
		byRuneType = SkillData.RuneType.DRAGON;        
		base.ApplySkill();
	}          
}

public class Skill_2403 : Debuff_Silence
{
	public Skill_2403() {}

	/// <summary>
	/// DRAGON is assigned before the base applies the silence.
	/// </summary>
	protected override void ApplySkill()
	{
		byRuneType = SkillData.RuneType.DRAGON;        
		base.ApplySkill();
	}          
}

public class Skill_2404 : Debuff_DotPhysicalDamage
{
	public Skill_2404() {}
}

public class Skill_2405 : Debuff_DotSpellDamage
{
	public Skill_2405() {}
}

public class Skill_2406 : PercentDamage
{
	public Skill_2406() {}
}

public class Skill_2407 : PercentDamage_Random
{
	public Skill_2407() {}
}

public class Skill_2408 : PhysicalDamage_ChainStun
{
	public Skill_2408() {}
}

public class Skill_2409 : SpellDamage_ChainSilence
{
	public Skill_2409() {}
}

public class Skill_2410 : PhysicalDamage_PainStrikes
{
    public Skill_2410() { }

    /// <summary>
    /// Same preparation as the stun skills, but feeding the PainStrikes base.
    /// </summary>
    public override int ApplyBuffForSkillCost(int cost)
    {
        this.byRuneType = SkillData.RuneType.MACHINE;
        // Only a MACHINE opponent is not immune. All other types set isImmune to true.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 50 with Factor 1.8 gives 90.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}
