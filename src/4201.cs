using UnityEngine;
public class Skill_4201 : Skill_Damage
{
    public Skill_4201() { }

    /// <summary>
    /// Critical is applied after base.Start so the base does not override it.
    /// </summary>
    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_4202 : Skill_Damage
{
    public Skill_4202() { }
}

/// <summary>
/// Multiple-rune generation, fixed to ELEMENTAL.
/// </summary>
public class Skill_4203 : Utility_GetMultipleRune
{
	public Skill_4203() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.ELEMENTAL;
	}
}

/// <summary>
/// Board rune pickup, fixed to ELEMENTAL.
/// </summary>
public class Skill_4204 : Utility_GetRuneOnBoard
{
	public Skill_4204() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.ELEMENTAL;
	}
}

public class Skill_4205 : Skill_Heal
{
	public Skill_4205() {}
}

public class Skill_4206 : Skill_Heal
{
    public Skill_4206() { }

    /// <summary>
    /// Heal crit, set after base initialisation.
    /// </summary>
    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_4207 : Skill_Damage
{
    public Skill_4207() { }
}

public class Skill_4208 : Skill_Damage
{
    public Skill_4208() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_4209 : Buff_IncreaseRune
{
    public Skill_4209() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.ELEMENTAL;
    }  
}

public class Skill_4210 : Buff_DecreaseCost
{
	public Skill_4210() {}
}

public class Skill_4211 : Utility_AttackAndHeal
{
	public Skill_4211() {}
}

public class Skill_4212 : Buff_IncreaseDamage
{
	public Skill_4212() {}

    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;        
        base.ApplySkill();
    }       
}

public class Skill_4213 : Buff_DecreaseReduceDamage
{
	public Skill_4213() {}
	
     /// <summary>
     /// AQUA is set before the base applies the debuff.
     /// </summary>
     protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.AQUA;        
        base.ApplySkill();
    }   
}

/// <summary>
/// Removes ELEMENTAL runes from the board.
/// </summary>
public class Skill_4214 : Utility_RemoveRuneOnBoard
{
	public Skill_4214() {}

	public override int RemoveRuneType()
	{
		return (int)SkillData.RuneType.ELEMENTAL;
	}
}

public class Skill_4215 : Buff_Revival
{
    public Skill_4215() { }
}

public class Skill_4216 : Skill_Stun
{
    public Skill_4216() { }

    /// <summary>
    /// The element is assigned first because the immunity check compares against it.
    /// </summary>
    public override int ApplyBuffForSkillCost(int cost)
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;
        // isImmune is false only against an ELEMENTAL HenchType.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 100 with Factor 1.9 gives 190.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}

public class Skill_4217 : Buff_Shield
{
    public Skill_4217() { }

    /// <summary>
    /// The ELEMENTAL line's shield is keyed to MACHINE, set before the base call.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.MACHINE;        
        base.ApplySkill();
    }
}
