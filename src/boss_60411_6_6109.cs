/*
 * Sets up a bomber boss. After the base setup it sets the behaviour number, boss damage factor,
 * rune counts and rune HP, then adds a damage-rate table that scales only rune damage and shows
 * the extra-turn badge.
 */
using UnityEngine;

public class boss_60411_6_6109 : BomberAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;
		BossdamageFactor = 6;
		makeRuneCount = 3;
		maxRuneCount = 6;

		runeHp = 3;
		TimerRunedamageFactor = 1;

		IsAttack = true;

        // Purple does double damage and every other colour half. Skill and bomb damage are not
        // scaled.
        BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(true, false);
            // A 100-point DEVIL match deals 200, and a 100-point match of any of the other five
            // types deals 50.
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 0.5f);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 0.5f);
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 0.5f);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 0.5f);
            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
            bdr.setBossRateInfoImage();
        }
        bossIcon.BossExtraTurn(getExtraTurn());


    }
}
