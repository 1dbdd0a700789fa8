/*
 * Sets up a bomber boss with a rune creation count of 1 and a maximum of 6. It shows the
 * extra-turn badge, then adds a damage-rate table that scales rune, skill and bomb damage.
 */
using UnityEngine;

public class boss_60511_7_6251 : BomberAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 3;

		makeRuneCount = 1;
		maxRuneCount = 6;

		runeHp = 5;
		TimerRunedamageFactor = 1;

		BossdamageFactor = 6;
		IsAttack = true;
        // The badge call does not depend on the damage-rate component, so it can run before that
        // component is added.
        bossIcon.BossExtraTurn(getExtraTurn());

                // Purple does 2.0, other colours 0.8, skills 1.5 and bombs unchanged at 1.0. The
                // bomb flag still adds a bomb icon.
                BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(true, true, true);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 0.8f);
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 0.8f);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 0.8f);
            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.8f);
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 0.8f);
            // A 100-point skill hit deals 150.
            bdr.skillDamageFactor = 1.5f;
            bdr.bombDamageFactor = 1.0f;
            bdr.setBossRateInfoImage();
        }
    }


}
