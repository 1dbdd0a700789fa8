using UnityEngine;

/// <summary>
/// NATURE-line damage skill with an added critical roll.
/// </summary>
public class Skill_5001 : Skill_Damage
{
    public Skill_5001() { }

    public override void Start ()
    {
        // Critical follows base.Start so it is not overwritten.
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_5002 : Skill_Damage
{
    public Skill_5002() { }
}

/// <summary>
/// Multiple-rune generation, fixed to NATURE.
/// </summary>
public class Skill_5003 : Utility_GetMultipleRune
{
	public Skill_5003() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.NATURE;
	}
}

/// <summary>
/// Board rune pickup, fixed to NATURE.
/// </summary>
public class Skill_5004 : Utility_GetRuneOnBoard
{
	public Skill_5004() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.NATURE;
	}
}

public class Skill_5005 : Skill_Heal
{
	public Skill_5005() {}
}

public class Skill_5006 : Skill_Heal
{
    public Skill_5006() { }

    /// <summary>
    /// Heal crit, set after base initialisation.
    /// </summary>
    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_5007 : Skill_Damage
{
    public Skill_5007() { }
}

public class Skill_5008 : Skill_Damage
{
    public Skill_5008() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

/// <summary>
/// Rune-increase buff for NATURE.
/// </summary>
public class Skill_5009 : Buff_IncreaseRune
{
    public Skill_5009() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.NATURE;
    }  
}

public class Skill_5010 : Buff_DecreaseCost
{
	public Skill_5010() {}
}
