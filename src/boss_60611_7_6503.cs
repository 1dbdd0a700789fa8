/*
 * Configures a NonBlockRuneUserAI boss's behaviour number and rune counts, then shows its extra
 * turns.
 */
using UnityEngine;

public class boss_60611_7_6503 : NonBlockRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;
		makeRuneCount = 3;
		maxRuneCount = 6;
        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
