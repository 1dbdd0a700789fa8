using UnityEngine;

public class Skill_3101 : Skill_Damage
{
    public Skill_3101() { }

    /// <summary>
    /// base.Start runs before Critical so the critical settings are not reset.
    /// </summary>
    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_3102 : Skill_Damage
{
    public Skill_3102() { }
}

/// <summary>
/// Multiple-rune generation, fixed to MACHINE.
/// </summary>
public class Skill_3103 : Utility_GetMultipleRune
{
	public Skill_3103() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.MACHINE;
	}
}

/// <summary>
/// Board rune pickup, fixed to MACHINE.
/// </summary>
public class Skill_3104 : Utility_GetRuneOnBoard
{
	public Skill_3104() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.MACHINE;
	}
}

public class Skill_3105 : Skill_Heal
{
	public Skill_3105() {}
}

public class Skill_3106 : Skill_Heal
{
    public Skill_3106() { }

    /// <summary>
    /// Base first, then critical.
    /// </summary>
    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_3107 : Skill_Damage
{
    public Skill_3107() { }
}

public class Skill_3108 : Skill_Damage
{
    public Skill_3108() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_3109 : Buff_IncreaseRune
{
    public Skill_3109() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.MACHINE;
    }  
}

public class Skill_3110 : Buff_DecreaseCost
{
	public Skill_3110() {}
}

public class Skill_3111 : Utility_AttackAndHeal
{
	public Skill_3111() {}
}

public class Skill_3112 : Buff_IncreaseDamage
{
	public Skill_3112() {}

    /// <summary>
    /// MACHINE is assigned before base.ApplySkill reads it.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.MACHINE;        
        base.ApplySkill();
    }       
}

public class Skill_3113 : Buff_DecreaseReduceDamage
{
	public Skill_3113() {}

     /// <summary>
     /// In this MACHINE line the reduce-damage debuff uses ELEMENTAL, not MACHINE. The value must be set
     /// before the base call.
     /// </summary>
     protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;        
        base.ApplySkill();
    }    
}
