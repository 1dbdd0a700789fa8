/*
 * Configures a NonChainedRuneUserAI boss that takes extra damage from most sources. ELEMENTAL
 * runes deal 5 times, MACHINE is unchanged, other rune types deal 1.75, skills 1.5 and bombs 2.
 */
using UnityEngine;

public class boss_50711_7_5205 : NonChainedRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;
        //NonChainedRuneUserAI
        runeHp = 1;
        makeRuneCount = 2;
        maxRuneCount = 8;
        bossIcon.BossExtraTurn(getExtraTurn());

        BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            // With all three flags on, 100 DRAGON damage becomes 175 and a 40-point bomb becomes
            // 80. The extra-turn count is shown before this component is added.
            bdr.setBossRateType(true, true, true);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 1.75f);
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 1.75f);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 1.75f);
            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 5.0f);
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 1.75f);
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 1.0f);
            bdr.skillDamageFactor = 1.5f;
            bdr.bombDamageFactor = 2.0f;
            bdr.setBossRateInfoImage();
        }
    }
}
