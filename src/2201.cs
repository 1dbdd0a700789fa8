/*
 * DRAGON-line skill variants built as thin subclasses, most adding nothing or fixing a rune type
 * that their base reads. The ApplySkill overrides assign byRuneType and then call the base. The
 * cost hook in 2216 fills byRuneType, isImmune and CurSkillPower before it passes the cost on to
 * its base, so those fields hold the new values when the base runs.
 */
using UnityEngine;

public class Skill_2201 : Skill_Damage
{
    public Skill_2201() { }

    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_2202 : Skill_Damage
{
    public Skill_2202() { }
}

/// <summary>
/// Multiple-rune generation, fixed to DRAGON.
/// </summary>
public class Skill_2203 : Utility_GetMultipleRune
{
	public Skill_2203() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.DRAGON;
	}
}

/// <summary>
/// Board rune pickup, fixed to DRAGON.
/// </summary>
public class Skill_2204 : Utility_GetRuneOnBoard
{
	public Skill_2204() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.DRAGON;
	}
}

public class Skill_2205 : Skill_Heal
{
	public Skill_2205() {}
}

public class Skill_2206 : Skill_Heal
{
    public Skill_2206() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_2207 : Skill_Damage
{
    public Skill_2207() { }
}

public class Skill_2208 : Skill_Damage
{
    public Skill_2208() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_2209 : Buff_IncreaseRune
{
    public Skill_2209() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.DRAGON;
    }    
}

public class Skill_2210 : Buff_DecreaseCost
{
	public Skill_2210() {}
}

public class Skill_2211 : Utility_AttackAndHeal
{
	public Skill_2211() {}
}

public class Skill_2212 : Buff_IncreaseDamage
{
	/// <summary>
	/// Unlike 2112 and 2113 in other lines, 2212 and 2213 set no byRuneType, so their bases run
	/// with whatever value the field already holds.
	/// </summary>
	public Skill_2212() {}
}

public class Skill_2213 : Buff_DecreaseReduceDamage
{
	public Skill_2213() {}
}

/// <summary>
/// Removes DRAGON runes from the board.
/// </summary>
public class Skill_2214 : Utility_RemoveRuneOnBoard
{
	public Skill_2214() {}

	public override int RemoveRuneType()
	{
		return (int)SkillData.RuneType.DRAGON;
	}
}

public class Skill_2215 : Buff_Revival
{
	public Skill_2215() {}
}

public class Skill_2216 : Skill_Stun
{
    public Skill_2216() { }

    public override int ApplyBuffForSkillCost(int cost)
    {
        // This must come first because the immunity test on the next line compares against
        // byRuneType.
        this.byRuneType = SkillData.RuneType.DRAGON;
        // isImmune is false only when the opponent's HenchType equals DRAGON. Every other opponent
        // type gives true.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 100 with Factor 1.5 gives 150.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        // The cost is passed through unchanged, and the base runs only after all three fields
        // above are set.
        return base.ApplyBuffForSkillCost(cost);
    }
}

public class Skill_2217 : Buff_Shield
{
	public Skill_2217() {}

    protected override void ApplySkill()
    {
        // DEVIL is written before the base call so that the base's ApplySkill reads it and not a
        // stale value.
        this.byRuneType = SkillData.RuneType.DEVIL;        
        base.ApplySkill();
    }  
}
