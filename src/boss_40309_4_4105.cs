/*
 * Configures a NoneShareboardAI boss with a rune-only weakness table. AQUA deals double, so 100
 * AQUA damage becomes 200. DEVIL, MACHINE, DRAGON and NATURE deal 0.6, so 100 becomes 60.
 */
using UnityEngine;

public class boss_40309_4_4105 : NoneShareboardAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;
		BossdamageFactor = 6;

        BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            // Only the rune flag is on, so only the rune icon is set, in slot 1.
            bdr.setBossRateType(true, false);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 1.0f);
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 0.6f);
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 0.6f);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 0.6f);
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 0.6f);
            bdr.setBossRateInfoImage();
        }
        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
