using UnityEngine;

public class boss_40611_7_4206 : NonBlockRuneUserAI
{
    // Initialization
    override public void Init()
    {
        base.Init();
        this.behaviorNumber = 2;
		makeRuneCount = 2;
		maxRuneCount = 8;

                // DRAGON, DEVIL and MACHINE runes do a tenth of their damage and the other three colours do
                // 1.9 times as much. For a 100-point match that is 10 against 190.
                BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(true, false);
            bdr.AddruneRateType(SkillData.RuneType.DRAGON, 0.1f);
            bdr.AddruneRateType(SkillData.RuneType.NATURE, 1.9f);
            bdr.AddruneRateType(SkillData.RuneType.AQUA, 1.9f);
            bdr.AddruneRateType(SkillData.RuneType.ELEMENTAL, 1.9f);
            bdr.AddruneRateType(SkillData.RuneType.DEVIL, 0.1f);
            bdr.AddruneRateType(SkillData.RuneType.MACHINE, 0.1f);
            // This call runs after the flags are set, because the icons are chosen from them.
            bdr.setBossRateInfoImage();
        }
        bossIcon.BossExtraTurn(getExtraTurn());


    }
}
