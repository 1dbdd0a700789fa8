using UnityEngine;
public class Skill_3301 : Skill_Damage
{
    public Skill_3301() { }

    /// <summary>
    /// Critical runs after base.Start so the base setup does not replace it.
    /// </summary>
    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_3302 : Skill_Damage
{
    public Skill_3302() { }
}

/// <summary>
/// Multiple-rune generation, fixed to MACHINE.
/// </summary>
public class Skill_3303 : Utility_GetMultipleRune
{
	public Skill_3303() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.MACHINE;
	}
}

/// <summary>
/// Board rune pickup, fixed to MACHINE.
/// </summary>
public class Skill_3304 : Utility_GetRuneOnBoard
{
	public Skill_3304() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.MACHINE;
	}
}

public class Skill_3305 : Skill_Heal
{
	public Skill_3305() {}
}

public class Skill_3306 : Skill_Heal
{
    public Skill_3306() { }

    /// <summary>
    /// Heal crit, set after base initialisation.
    /// </summary>
    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_3307 : Skill_Damage
{
    public Skill_3307() { }
}

public class Skill_3308 : Skill_Damage
{
    public Skill_3308() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_3309 : Buff_IncreaseRune
{
    public Skill_3309() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.MACHINE;
    }  
}

public class Skill_3310 : Buff_DecreaseCost
{
	public Skill_3310() {}
}

public class Skill_3311 : Utility_AttackAndHeal
{
	public Skill_3311() {}
}

public class Skill_3312 : Buff_IncreaseDamage
{
	public Skill_3312() {}

    /// <summary>
    /// MACHINE is set before base.ApplySkill.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.MACHINE;        
        base.ApplySkill();
    }       
}

public class Skill_3313 : Buff_DecreaseReduceDamage
{
	public Skill_3313() {}

     /// <summary>
     /// ELEMENTAL is set before the base applies the reduce-damage debuff.
     /// </summary>
     protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;        
        base.ApplySkill();
    }    
}

/// <summary>
/// Removes MACHINE runes from the board.
/// </summary>
public class Skill_3314 : Utility_RemoveRuneOnBoard
{
	public Skill_3314() {}

	public override int RemoveRuneType()
	{
		return (int)SkillData.RuneType.MACHINE;
	}
}

public class Skill_3315 : Buff_Revival
{
    public Skill_3315() { }
}

public class Skill_3316 : Skill_Stun
{
    public Skill_3316() { }

    /// <summary>
    /// Element, then immunity, then power. The immunity line reads byRuneType, so this order
    /// matters.
    /// </summary>
    public override int ApplyBuffForSkillCost(int cost)
    {
        this.byRuneType = SkillData.RuneType.MACHINE;
        // Only a MACHINE opponent is not immune.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 90 with Factor 2.5 gives 225.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}

public class Skill_3317 : Buff_Shield
{
    public Skill_3317() { }

    /// <summary>
    /// DRAGON shield, assigned before the base reads it.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.DRAGON;        
        base.ApplySkill();
    }
}

/// <summary>
/// Board conversion, passing ELEMENTAL and MACHINE with a count argument of 1.
/// </summary>
public class Skill_3318 : Utility_ChangeRuneOnBoard
{
    public Skill_3318() { }

    public override void ChangeRune()
    {
		TurnManager.Singleton.PuzzleManager.ChangeRuneType((int)SkillData.RuneType.ELEMENTAL, (int)SkillData.RuneType.MACHINE, 1);
    }
}

public class Skill_3319 : Utility_DamageAbsorption
{
	public Skill_3319() {}
}

public class Skill_3320 : Debuff_RemoveBuff
{
	public Skill_3320() {}
}
