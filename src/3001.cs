using UnityEngine;

/// <summary>
/// MACHINE-line damage skill with an added critical roll.
/// </summary>
public class Skill_3001 : Skill_Damage
{
    public Skill_3001() { }

    public override void Start ()
    {
        // Critical follows base.Start so the base setup does not override it.
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_3002 : Skill_Damage
{
    public Skill_3002() { }
}

/// <summary>
/// Multiple-rune generation, fixed to MACHINE.
/// </summary>
public class Skill_3003 : Utility_GetMultipleRune
{
	public Skill_3003() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.MACHINE;
	}
}

/// <summary>
/// Board rune pickup, fixed to MACHINE.
/// </summary>
public class Skill_3004 : Utility_GetRuneOnBoard
{
	public Skill_3004() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.MACHINE;
	}
}

public class Skill_3005 : Skill_Heal
{
	public Skill_3005() {}
}

public class Skill_3006 : Skill_Heal
{
    public Skill_3006() { }

    /// <summary>
    /// The heal crit is set only after the base initialisation.
    /// </summary>
    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_3007 : Skill_Damage
{
    public Skill_3007() { }
}

public class Skill_3008 : Skill_Damage
{
    public Skill_3008() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

/// <summary>
/// Rune-increase buff for MACHINE.
/// </summary>
public class Skill_3009 : Buff_IncreaseRune
{
    public Skill_3009() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.MACHINE;
    }  
}

public class Skill_3010 : Buff_DecreaseCost
{
	public Skill_3010() {}
}
