/*
 * Configures a NoneShareboardAI boss's behaviour number and damage factor, then shows its extra
 * turns.
 */
using UnityEngine;

public class boss_50207_3_5101 : NoneShareboardAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 5;
		BossdamageFactor = 6;
        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
