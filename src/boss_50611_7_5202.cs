/*
 * Configures a NonBlockRuneUserAI boss with rune and bomb scaling. ELEMENTAL runes deal 4 times,
 * DEVIL a tenth and the other rune types a quarter, while bombs deal 1.3 times.
 */
using UnityEngine;

public class boss_50611_7_5202 : NonBlockRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 5;
		makeRuneCount = 5;
		maxRuneCount = 10;

                BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(true, false, true);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 0.25f);
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 0.25f);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 0.25f);
            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 4.0f);
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 0.1f);
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 0.25f);
            // Skill scaling stays off, so the bomb icon takes slot 1 and the rune icon slot 2. 100
            // bomb damage becomes 130.
            bdr.bombDamageFactor = 1.3f;
            bdr.setBossRateInfoImage();
        }
        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
