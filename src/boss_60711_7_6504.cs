/*
 * Sets up a rune-using boss with behaviour number 2 and rune counts of 3 and 9. It adds a
 * damage-rate table that doubles all six rune types and bombs and multiplies skills by 1.5, then
 * shows the extra-turn badge.
 */
using UnityEngine;

public class boss_60711_7_6504 : NonBlockRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;
		makeRuneCount = 3;
		maxRuneCount = 9;

        // Every colour does 2.0, so rune colour makes no difference between them. Skills do 1.5
        // and bombs 2.0.
        BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(true, true, true);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 2.0f);
            // A 100-point skill hit deals 150, and a 100-point bomb hit deals 200.
            bdr.skillDamageFactor = 1.5f;
            bdr.bombDamageFactor = 2.0f;
            bdr.setBossRateInfoImage();
        }
        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
