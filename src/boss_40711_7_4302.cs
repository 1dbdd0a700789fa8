/*
 * Configures a BomberAI boss that is weak to MACHINE runes and resists ELEMENTAL runes and bombs.
 */
using UnityEngine;

public class boss_40711_7_4302 : BomberAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 5;

		makeRuneCount = 5;
		maxRuneCount = 10;

		runeHp = 5;
		TimerRunedamageFactor = 1;
		BossdamageFactor = 1;

		IsAttack = true;

                BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            //runeRateType, skillRateType, bombRateType 
            bdr.setBossRateType(true, false, true);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 1.0f);             
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 1.0f); 
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 1.0f);

            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 0.5f);
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 1.0f);  
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 3.0f);
            // Bomb scaling applies because the third flag is on, so 40 bomb damage becomes 20.
            // MACHINE turns 100 into 300, ELEMENTAL turns 100 into 50, and the 1.0 entries leave
            // damage unchanged. The bomb icon takes slot 1 and the rune icon slot 2.
            bdr.bombDamageFactor = 0.5f;
            bdr.setBossRateInfoImage();
        }
        bossIcon.BossExtraTurn(getExtraTurn());


    }
}
