/*
 * Sets up a NonBlockRuneUserAI boss: after base Init it sets 3 runes made and 6 at most, adds a
 * BossDamageRate with per-rune-type rates, skill factor 1.5 and bomb factor 0.75, and shows
 * getExtraTurn() on the boss icon.
 */
using UnityEngine;

public class boss_90202_5_2604 : NonBlockRuneUserAI
{

    public override void Init()
    {
        // base.Init runs first, so the values assigned below replace any the base class sets.
        base.Init();

        behaviorNumber = 2;

        makeRuneCount = 3;
        maxRuneCount = 6;

        // AddComponent attaches a new BossDamageRate each time Init runs; setBossRateInfoImage is
        // called once every rate is in place.
        BossDamageRate BossDefance = gameObject.AddComponent<BossDamageRate>();
        if (BossDefance != null)
        {
            BossDefance.setBossRateType(true, true, true);

            // MACHINE stays at 1.0. Every other rune type, including DEVIL, gets 0.75.
            BossDefance.AddruneRateType(SkillData.RuneType.MACHINE, 1.0f);
            BossDefance.AddruneRateType(SkillData.RuneType.NATURE, 0.75f);
            BossDefance.AddruneRateType(SkillData.RuneType.AQUA, 0.75f);
            BossDefance.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.75f);
            BossDefance.AddruneRateType(SkillData.RuneType.DRAGON, 0.75f);

            BossDefance.AddruneRateType(SkillData.RuneType.DEVIL, 0.75f);
            BossDefance.skillDamageFactor = 1.5f;
            BossDefance.bombDamageFactor = 0.75f;
            BossDefance.setBossRateInfoImage();
        }

        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
