/*
 * Configures a ChainedRuneUserAI boss's behaviour number, rune HP and rune counts, then shows its
 * extra turns.
 */
using UnityEngine;

public class boss_50309_4_5105 : ChainedRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;
		runeHp = 1;
		makeRuneCount = 4;
		maxRuneCount = 9;
        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
