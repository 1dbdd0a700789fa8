/*
 * Skill subclasses that only tune their bases: 2008 calls Critical(10, 2) after the base Start,
 * 2009 returns DRAGON as its rune type, and 2010 adds nothing.
 */
using UnityEngine;

public class Skill_2008 : Skill_Damage
{
    public Skill_2008() { }

    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

/// <summary>
/// Rune-increase buff tied to DRAGON runes.
/// </summary>
public class Skill_2009 : Buff_IncreaseRune
{
	public Skill_2009() {}

	public override int IncreaseRuneType()
	{
		return (int)SkillData.RuneType.DRAGON;
	}
}

public class Skill_2010 : Buff_DecreaseCost
{
	public Skill_2010() {}
}
