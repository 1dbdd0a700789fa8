/*
 * Configures a BomberAI boss and adds a weakness table listing only AQUA, at 2.0. 50 AQUA damage
 * becomes 100, while other rune types, skills and bombs deal their normal damage.
 */
using UnityEngine;

public class boss_40511_6_4503 : BomberAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 3;

		makeRuneCount = 2;
		maxRuneCount = 6;

        runeHp = 5;
		TimerRunedamageFactor = 1;

		BossdamageFactor = 6;
		IsAttack = true;

        BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(true, false);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 2.0f);
            bdr.setBossRateInfoImage();
        }
        bossIcon.BossExtraTurn(getExtraTurn());

    }
}
