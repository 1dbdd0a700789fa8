/*
 * Configures a ChainedRuneUserAI boss's behaviour number, rune counts and rune HP, without calling
 * BossExtraTurn.
 */
using UnityEngine;

public class boss_40411_5_4107 : ChainedRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 1;
		makeRuneCount = 1;
		maxRuneCount = 6;
		runeHp = 1;
  }
}
