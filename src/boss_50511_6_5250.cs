/*
 * Configures a BomberAI boss that is weak only to ELEMENTAL runes, which deal six times their
 * damage. Every other rune type, skills and bombs deal 0.3 times.
 */
using UnityEngine;

public class boss_50511_6_5250 : BomberAI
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
        bossIcon.BossExtraTurn(getExtraTurn());

                BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            // All three flags are on, so the bomb, skill and rune icons fill the three slots in
            // that order. 100 ELEMENTAL damage becomes 600 and 100 skill damage becomes 30.
            bdr.setBossRateType(true, true, true);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 0.3f);
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 0.3f);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 0.3f);
            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 6.0f);
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 0.3f);
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 0.3f);
            bdr.skillDamageFactor = 0.3f;
            bdr.bombDamageFactor = 0.3f;
            bdr.setBossRateInfoImage();
        }

    }
}
