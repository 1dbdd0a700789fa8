/*
 * Sets up a BomberAI boss: after base Init it sets 4 runes made, 8 at most, rune HP 3 and attack
 * on, then adds a BossDamageRate with per-rune-type rates and bomb factor 0.5, and shows
 * getExtraTurn() on the boss icon.
 */
using UnityEngine;

public class boss_90203_7_2606 : BomberAI
{

    public override void Init()
    {
        // base.Init runs first, so the assignments below replace any values the base class sets.
        base.Init();

        behaviorNumber = 2;

        makeRuneCount = 4;
        maxRuneCount = 8;
        runeHp = 3;
        TimerRunedamageFactor = 1;
        BossdamageFactor = 1;
        IsAttack = true;

        // AddComponent attaches a new BossDamageRate on each Init; skillDamageFactor is not
        // assigned here, so the component's own value stays.
        BossDamageRate BossDefance = gameObject.AddComponent<BossDamageRate>();
        if (BossDefance != null)
        {
            BossDefance.setBossRateType(true, false, true);

            // MACHINE and DEVIL stay at 1.0. The other rune types get 0.5, the same as
            // bombDamageFactor.
            BossDefance.AddruneRateType(SkillData.RuneType.MACHINE, 1.0f);
            BossDefance.AddruneRateType(SkillData.RuneType.NATURE, 0.5f);
            BossDefance.AddruneRateType(SkillData.RuneType.AQUA, 0.5f);
            BossDefance.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
            BossDefance.AddruneRateType(SkillData.RuneType.DRAGON, 0.5f);

            BossDefance.AddruneRateType(SkillData.RuneType.DEVIL, 1.0f);
            BossDefance.bombDamageFactor = 0.5f;
            BossDefance.setBossRateInfoImage();
        }

        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
