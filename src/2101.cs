using UnityEngine;

public class Skill_2101 : Skill_Damage
{
    /// <summary>
    /// Constructor does nothing. All behaviour comes from Skill_Damage plus the Start override.
    /// </summary>
    public Skill_2101() { }

    public override void Start ()
    {
        // Keep base.Start first so Critical is set after the base initialisation and is not
        // overwritten by it.
        base.Start ();
        Critical(10, 2);
    }
}

/// <summary>
/// Plain damage skill with no critical roll, unlike 2101 and 2108.
/// </summary>
public class Skill_2102 : Skill_Damage
{
    public Skill_2102() { }
}

/// <summary>
/// Multiple-rune generation, fixed to DRAGON.
/// </summary>
public class Skill_2103 : Utility_GetMultipleRune
{
	public Skill_2103() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.DRAGON;
	}
}

/// <summary>
/// Board rune pickup, fixed to DRAGON. The enum is cast to int because the base signature returns
/// int.
/// </summary>
public class Skill_2104 : Utility_GetRuneOnBoard
{
	public Skill_2104() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.DRAGON;
	}
}

public class Skill_2105 : Skill_Heal
{
	public Skill_2105() {}
}

/// <summary>
/// Heal that can also crit, through the same Critical(10, 2) call as the damage skills.
/// </summary>
public class Skill_2106 : Skill_Heal
{
    public Skill_2106() { }

    public override void Start ()
    {
        // Base first, then critical, in the same order as the damage skills.
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_2107 : Skill_Damage
{
    public Skill_2107() { }
}

public class Skill_2108 : Skill_Damage
{
    public Skill_2108() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_2109 : Buff_IncreaseRune
{
    public Skill_2109() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.DRAGON;
    }
}

public class Skill_2110 : Buff_DecreaseCost
{
	public Skill_2110() {}
}

public class Skill_2111 : Utility_AttackAndHeal
{
	public Skill_2111() {}
}

public class Skill_2112 : Buff_IncreaseDamage
{
	public Skill_2112() {}

    /// <summary>
    /// byRuneType is set before base.ApplySkill so the base reads DRAGON when it applies the buff.
    /// Setting it afterwards would leave the base using the previous value.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.DRAGON;        
        base.ApplySkill();
    }        
}

public class Skill_2113 : Buff_DecreaseReduceDamage
{
	public Skill_2113() {}

     /// <summary>
     /// Same ordering rule as 2112. The element must be MACHINE before base.ApplySkill runs.
     /// </summary>
     protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.MACHINE;        
        base.ApplySkill();
    }   
}
