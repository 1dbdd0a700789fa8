/*
 * Configures a BlockRuneUserAI boss's behaviour number, rune HP and rune counts, without calling
 * BossExtraTurn.
 */
using UnityEngine;

public class boss_50411_5_5108 : BlockRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 1;
		runeHp = 1;
		makeRuneCount = 1;
		maxRuneCount = 6;
    }
}
