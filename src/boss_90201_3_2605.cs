/*
 * Sets up a NonChainedRuneUserAI boss: after base Init it fixes rune counts and HP, adds a
 * BossDamageRate with skillDamageFactor 2.0, and shows getExtraTurn() on the boss icon.
 */
using UnityEngine;

public class boss_90201_3_2605 : NonChainedRuneUserAI
{
	
    public override void Init()
    {
        base.Init();

        behaviorNumber = 2;

        runeHp = 1;
        makeRuneCount = 2;
        maxRuneCount = 4;
        BossdamageFactor = 1;

        BossDamageRate BossDefance = gameObject.AddComponent<BossDamageRate>();
        if (BossDefance != null)
        {
            BossDefance.setBossRateType(false, true, false);
            BossDefance.skillDamageFactor = 2.0f;
            BossDefance.setBossRateInfoImage();
        }

        bossIcon.BossExtraTurn(getExtraTurn());
    }

}
