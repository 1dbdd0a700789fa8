/*
 * ELEMENTAL-line skill variants, each a thin subclass whose overrides only pick a rune type or add
 * a step around the base. The rune-type getters return ELEMENTAL, either as the enum or cast to
 * int, to match each base signature. The ApplySkill overrides write byRuneType and then call the
 * base, so the base reads the new value. The Start overrides call Critical(10, 2) only after
 * base.Start has run.
 */
using UnityEngine;

public class Skill_4101 : Skill_Damage
{
    public Skill_4101() { }

    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_4102 : Skill_Damage
{
    public Skill_4102() { }
}

/// <summary>
/// Multiple-rune generation, fixed to ELEMENTAL.
/// </summary>
public class Skill_4103 : Utility_GetMultipleRune
{
	public Skill_4103() {}

	public override SkillData.RuneType GetRuneType()
	{
		// This getter returns the enum itself, while the board-pickup and rune-increase getters
		// return the same value cast to int.
		return SkillData.RuneType.ELEMENTAL;
	}
}

/// <summary>
/// Board rune pickup, fixed to ELEMENTAL.
/// </summary>
public class Skill_4104 : Utility_GetRuneOnBoard
{
	public Skill_4104() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.ELEMENTAL;
	}
}

public class Skill_4105 : Skill_Heal
{
	public Skill_4105() {}
}

public class Skill_4106 : Skill_Heal
{
    public Skill_4106() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_4107 : Skill_Damage
{
    public Skill_4107() { }
}

public class Skill_4108 : Skill_Damage
{
    public Skill_4108() { }

    public override void Start ()
    {
        base.Start ();    
        // This is the same critical call as in 4101, made after base.Start returns.
        Critical(10, 2);
    }
}

public class Skill_4109 : Buff_IncreaseRune
{
    public Skill_4109() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.ELEMENTAL;
    }  
}

public class Skill_4110 : Buff_DecreaseCost
{
	public Skill_4110() {}
}

public class Skill_4111 : Utility_AttackAndHeal
{
	public Skill_4111() {}
}

public class Skill_4112 : Buff_IncreaseDamage
{
	public Skill_4112() {}

    /// <summary>
    /// ELEMENTAL is assigned before base.ApplySkill.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;        
        base.ApplySkill();
    }       
}

public class Skill_4113 : Buff_DecreaseReduceDamage
{
	public Skill_4113() {}

    /// <summary>
    /// This ELEMENTAL-line debuff uses AQUA. It must be set before the base call.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.AQUA;        
        base.ApplySkill();
    }   
}
