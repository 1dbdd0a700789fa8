using UnityEngine;

public class Skill_2301 : Skill_Damage
{
    public Skill_2301() { }

    /// <summary>
    /// Critical comes after base.Start so it survives the base setup.
    /// </summary>
    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_2302 : Skill_Damage
{
    public Skill_2302() { }
}

/// <summary>
/// Multiple-rune generation, fixed to DRAGON.
/// </summary>
public class Skill_2303 : Utility_GetMultipleRune
{
	public Skill_2303() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.DRAGON;
	}
}

/// <summary>
/// Board rune pickup, fixed to DRAGON.
/// </summary>
public class Skill_2304 : Utility_GetRuneOnBoard
{
	public Skill_2304() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.DRAGON;
	}
}

public class Skill_2305 : Skill_Heal
{
	public Skill_2305() {}
}

public class Skill_2306 : Skill_Heal
{
    public Skill_2306() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_2307 : Skill_Damage
{
    public Skill_2307() { }
}

public class Skill_2308 : Skill_Damage
{
    public Skill_2308() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_2309 : Buff_IncreaseRune
{
    public Skill_2309() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.DRAGON;
    }  
}

public class Skill_2310 : Buff_DecreaseCost
{
	public Skill_2310() {}
}

public class Skill_2311 : Utility_AttackAndHeal
{
	public Skill_2311() {}
}

/// <summary>
/// Damage buff keyed to DRAGON. The element is set before the base applies the buff.
/// </summary>
public class Skill_2312 : Buff_IncreaseDamage
{
	public Skill_2312() {}

    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.DRAGON;        
        base.ApplySkill();
    }       
}

public class Skill_2313 : Buff_DecreaseReduceDamage
{
	public Skill_2313() {}

     /// <summary>
     /// MACHINE is assigned before the base runs, the same as 2113.
     /// </summary>
     protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.MACHINE;        
        base.ApplySkill();
    }    
}

/// <summary>
/// Removes DRAGON runes from the board.
/// </summary>
public class Skill_2314 : Utility_RemoveRuneOnBoard
{
	public Skill_2314() {}

	public override int RemoveRuneType()
	{
		return (int)SkillData.RuneType.DRAGON;
	}
}

public class Skill_2315 : Buff_Revival
{
	public Skill_2315() {}
}

public class Skill_2316 : Skill_Stun
{
    public Skill_2316() { }

    /// <summary>
    /// Same sequence as 2216: set the element, derive immunity from it, then compute power.
    /// </summary>
    public override int ApplyBuffForSkillCost(int cost)
    {
        this.byRuneType = SkillData.RuneType.DRAGON;
        // Only a DRAGON opponent is not immune. Any other HenchType sets isImmune to true.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 80 with Factor 2.9 gives 232.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}

public class Skill_2317 : Buff_Shield
{
	public Skill_2317() {}

    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.DEVIL;        
        base.ApplySkill();
    }
}

/// <summary>
/// Board conversion between MACHINE and DRAGON, with a count argument of 1.
/// </summary>
public class Skill_2318 : Utility_ChangeRuneOnBoard
{
	public Skill_2318() {}

    public override void ChangeRune()
    {
		// The arguments are passed in the order MACHINE, DRAGON, 1.
		TurnManager.Singleton.PuzzleManager.ChangeRuneType((int)SkillData.RuneType.MACHINE, (int)SkillData.RuneType.DRAGON, 1);
    }
}

public class Skill_2319 : Utility_DamageAbsorption
{
	public Skill_2319() {}
}

public class Skill_2320 : Debuff_RemoveBuff
{
    public Skill_2320() {}
}
