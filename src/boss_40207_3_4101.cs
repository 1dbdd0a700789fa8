/*
 * Configures a BomberAI boss's rune counts, damage factor and attack flag, then shows its extra
 * turns.
 */
using UnityEngine;

public class boss_40207_3_4101 : BomberAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;

		makeRuneCount = 3;
		maxRuneCount = 10;

		BossdamageFactor = 6;
    IsAttack = true;
    bossIcon.BossExtraTurn(getExtraTurn());

    }
}
