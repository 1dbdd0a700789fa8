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
            bdr.AddruneRateType(SkillData.RuneType.RED, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.GREEN, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.BLUE, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.YELLOW, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.PUOPLE, 2.0f);
            bdr.AddruneRateType(SkillData.RuneType.HEARTH, 2.0f);
            bdr.skillDamageFactor = 1.5f;
            bdr.bombDamageFactor = 2.0f;
            bdr.setBossRateInfoImage();
        }
        bossIcon.BossExtraTurn(getExtraTurn());
    }
}
