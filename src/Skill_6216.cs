using UnityEngine;

public class Skill_6216 : Skill_Stun {
    public override int ApplyBuffForSkillCost(int cost)
    {
        byRuneType = SkillData.RuneType.DEVIL;
        // Immune unless the opponent's HenchType is Devil.
        isImmune = getOpponentHench().HenchType == byRuneType ? false : true;

        // The product is truncated after multiplying: att 100 with Factor 1.5 gives 150.
        CurSkillPower = (int)(OwnerHench.att * Factor);

        return base.ApplyBuffForSkillCost(cost);
    }
}
