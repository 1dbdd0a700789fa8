using UnityEngine;

public class Skill_6410 : PhysicalDamage_PainStrikes 
{
    public override int ApplyBuffForSkillCost(int cost)
    {
        byRuneType = SkillData.RuneType.DRAGON;
        // Immune unless the opponent's HenchType is Dragon.
        isImmune = getOpponentHench().HenchType == byRuneType ? false : true;

        // Factor is applied before truncating: att 100 with Factor 1.5 gives 150.
        CurSkillPower = (int)(OwnerHench.att * Factor);

        return base.ApplyBuffForSkillCost(cost);
    }    
}
