using UnityEngine;
public class Skill_4301 : Skill_Damage
{
    public Skill_4301() { }

    /// <summary>
    /// Critical runs after base.Start so the base setup does not replace it.
    /// </summary>
    public override void Start ()
    {
        base.Start ();
        Critical(10, 2);
    }
}

public class Skill_4302 : Skill_Damage
{
    public Skill_4302() { }
}

/// <summary>
/// Multiple-rune generation, fixed to ELEMENTAL.
/// </summary>
public class Skill_4303 : Utility_GetMultipleRune
{
	public Skill_4303() {}

	public override SkillData.RuneType GetRuneType()
	{
		return SkillData.RuneType.ELEMENTAL;
	}
}

/// <summary>
/// Board rune pickup, fixed to ELEMENTAL.
/// </summary>
public class Skill_4304 : Utility_GetRuneOnBoard
{
	public Skill_4304() {}

	public override int GetRuneType()
	{
		return (int)SkillData.RuneType.ELEMENTAL;
	}
}

public class Skill_4305 : Skill_Heal
{
	public Skill_4305() {}
}

public class Skill_4306 : Skill_Heal
{
    public Skill_4306() { }

    /// <summary>
    /// Heal crit, set after base initialisation.
    /// </summary>
    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_4307 : Skill_Damage
{
    public Skill_4307() { }
}

public class Skill_4308 : Skill_Damage
{
    public Skill_4308() { }

    public override void Start ()
    {
        base.Start ();    
        Critical(10, 2);
    }
}

public class Skill_4309 : Buff_IncreaseRune
{
    public Skill_4309() { }

    public override int IncreaseRuneType()
    {
        return (int)SkillData.RuneType.ELEMENTAL;
    }  
}

public class Skill_4310 : Buff_DecreaseCost
{
	public Skill_4310() {}
}

public class Skill_4311 : Utility_AttackAndHeal
{
	public Skill_4311() {}
}

public class Skill_4312 : Buff_IncreaseDamage
{
	public Skill_4312() {}

    /// <summary>
    /// ELEMENTAL is set before base.ApplySkill.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;        
        base.ApplySkill();
    }       
}

public class Skill_4313 : Buff_DecreaseReduceDamage
{
	public Skill_4313() {}

     /// <summary>
     /// AQUA is set before the base applies the debuff.
     /// </summary>
     protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.AQUA;        
        base.ApplySkill();
    }    
}

/// <summary>
/// Removes ELEMENTAL runes from the board.
/// </summary>
public class Skill_4314 : Utility_RemoveRuneOnBoard
{
	public Skill_4314() {}

	public override int RemoveRuneType()
	{
		return (int)SkillData.RuneType.ELEMENTAL;
	}
}

public class Skill_4315 : Buff_Revival
{
    public Skill_4315() { }
}

public class Skill_4316 : Skill_Stun
{
    public Skill_4316() { }

    /// <summary>
    /// Element, then immunity, then power, the same order as the other stun skills.
    /// </summary>
    public override int ApplyBuffForSkillCost(int cost)
    {
        this.byRuneType = SkillData.RuneType.ELEMENTAL;
        // Only an ELEMENTAL opponent is not immune.
        this.isImmune = getOpponentHench().HenchType == this.byRuneType ? false : true;
        // Factor is applied before truncation. For example, att 70 with Factor 3.5 gives 245.
        this.CurSkillPower = (int) (this.OwnerHench.att * this.Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}

public class Skill_4317 : Buff_Shield
{
    public Skill_4317() { }

    /// <summary>
    /// MACHINE shield, assigned before the base reads it.
    /// </summary>
    protected override void ApplySkill()
    {
        this.byRuneType = SkillData.RuneType.MACHINE;        
        base.ApplySkill();
    }
}

/// <summary>
/// Board conversion, passing AQUA and ELEMENTAL with a count argument of 1.
/// </summary>
public class Skill_4318 : Utility_ChangeRuneOnBoard
{
    public Skill_4318() { }

    public override void ChangeRune()
    {
		TurnManager.Singleton.PuzzleManager.ChangeRuneType((int)SkillData.RuneType.AQUA, (int)SkillData.RuneType.ELEMENTAL, 1);

    }
}

public class Skill_4319 : Utility_DamageAbsorption
{
	public Skill_4319() {}
}

public class Skill_4320 : Debuff_RemoveBuff
{
    public Skill_4320() {}
}
