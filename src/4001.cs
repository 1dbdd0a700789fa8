using UnityEngine;
/// <summary>
/// ELEMENTAL-line damage skill with an added critical roll.
/// </summary>
public class Skill_4001 : Skill_Damage
{
    public Skill_4001() { }

    public override void Start ()
    {
        // Critical follows base.Start so it is not overwritten.
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_4002 : Skill_Damage
{
    public Skill_4002() { }
}

/// <summary>
/// Multiple-rune generation, fixed to ELEMENTAL.
/// </summary>
public class Skill_4003 : Utility_GetMultipleRune
{
	public Skill_4003() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.ELEMENTAL;
	}
}

/// <summary>
/// Board rune pickup, fixed to ELEMENTAL.
/// </summary>
public class Skill_4004 : Utility_GetRuneOnBoard
{
	public Skill_4004() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.ELEMENTAL;
	}
}

public class Skill_4005 : Skill_Heal
{
	public Skill_4005() {}
}

public class Skill_4006 : Skill_Heal
{
    public Skill_4006() { }

    /// <summary>
    /// Heal crit, set after base initialisation.
    /// </summary>
    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_4007 : Skill_Damage
{
    public Skill_4007() { }
}

public class Skill_4008 : Skill_Damage
{
    public Skill_4008() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

/// <summary>
/// Rune-increase buff for ELEMENTAL.
/// </summary>
public class Skill_4009 : Buff_IncreaseRune
{
    public Skill_4009() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.ELEMENTAL;
    }  
}

public class Skill_4010 : Buff_DecreaseCost
{
	public Skill_4010() {}
}
