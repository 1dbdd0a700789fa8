/*
 * Configures a NonChainedRuneUserAI boss's behaviour number, rune HP, rune counts and damage
 * factor, then shows its extra turns.
 */
using UnityEngine;

public class boss_50105_3_5011 : NonChainedRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;
		runeHp = 1;
		makeRuneCount = 3;
		maxRuneCount = 6;
		BossdamageFactor = 6;
        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
