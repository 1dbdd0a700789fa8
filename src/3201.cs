using UnityEngine;

public class Skill_3201 : Skill_Damage
{
    public Skill_3201() { }

    /// <summary>
    /// Critical is applied after base.Start so the base does not override it.
    /// </summary>
    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_3202 : Skill_Damage
{
    public Skill_3202() { }
}

/// <summary>
/// Multiple-rune generation, fixed to MACHINE.
/// </summary>
public class Skill_3203 : Utility_GetMultipleRune
{
	public Skill_3203() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.MACHINE;
	}
}

/// <summary>
/// Board rune pickup, fixed to MACHINE.
/// </summary>
public class Skill_3204 : Utility_GetRuneOnBoard
{
	public Skill_3204() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.MACHINE;
	}
}

public class Skill_3205 : Skill_Heal
{
	public Skill_3205() {}
}

public class Skill_3206 : Skill_Heal
{
    public Skill_3206() { }

    /// <summary>
    /// Heal crit, set after base initialisation.
    /// </summary>
    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_3207 : Skill_Damage
{
    public Skill_3207() { }
}

public class Skill_3208 : Skill_Damage
{
    public Skill_3208() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_3209 : Buff_IncreaseRune
{
    public Skill_3209() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.MACHINE;
    }  
}

public class Skill_3210 : Buff_DecreaseCost
{
	public Skill_3210() {}
}

public class Skill_3211 : Utility_AttackAndHeal
{
	public Skill_3211() {}
}

public class Skill_3212 : Buff_IncreaseDamage
{
	public Skill_3212() {}

    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.MACHINE;        
        base.ApplySkill();
    }       
}

public class Skill_3213 : Buff_DecreaseReduceDamage
{
	public Skill_3213() {}
	
     /// <summary>
     /// ELEMENTAL is assigned before the base applies the debuff, the same as 3113.
     /// </summary>
     protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;        
        base.ApplySkill();
    }   
}

/// <summary>
/// Removes MACHINE runes from the board.
/// </summary>
public class Skill_3214 : Utility_RemoveRuneOnBoard
{
	public Skill_3214() {}

	public override int RemoveRuneType()
	{
		return (int)SkillData.RuneType.MACHINE;
	}
}

public class Skill_3215 : Buff_Revival
{
    public Skill_3215() { }
}

public class Skill_3216 : Skill_Stun
{
    public Skill_3216() { }

    /// <summary>
    /// The element is set first because the immunity test depends on it.
    /// </summary>
    public override int ApplyBuffForSkillCost(int cost)
    {
        this.byRuneType = SkillData.RuneType.MACHINE;
        // isImmune is false only against a MACHINE HenchType.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 120 with Factor 1.5 gives 180.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}

public class Skill_3217 : Buff_Shield
{
    public Skill_3217() { }

    /// <summary>
    /// The shield in the MACHINE line is keyed to DRAGON, assigned before the base call.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.DRAGON;        
        base.ApplySkill();
    }
}
