using UnityEngine;

public class boss_90302_5_3604 : NonBlockRuneUserAI
{
	
    public override void Init()
    {
        base.Init();

        // These values are set after base.Init, so they override the base class.
        behaviorNumber = 2;

        makeRuneCount = 3;
        // The cap is twice the number made per turn: 6 = 2 × 3.
        maxRuneCount = 6;

        BossDamageRate BossDefance = gameObject.AddComponent<BossDamageRate>();
        if (BossDefance != null)
        {
            BossDefance.setBossRateType(true, true, true);

            // HP stays at 1.0. Every other rune type, including AVOID, gets 0.75.
            BossDefance.AddruneRateType(SkillData.RuneType.ATTACK, 0.75f);
            BossDefance.AddruneRateType(SkillData.RuneType.HP, 1.0f);
            BossDefance.AddruneRateType(SkillData.RuneType.DEFENCE, 0.75f);
            BossDefance.AddruneRateType(SkillData.RuneType.MAGIC, 0.75f);
            BossDefance.AddruneRateType(SkillData.RuneType.RECOVERY, 0.75f);

            BossDefance.AddruneRateType(SkillData.RuneType.AVOID, 0.75f);
            BossDefance.skillDamageFactor = 1.5f;
            BossDefance.bombDamageFactor = 0.75f;
            BossDefance.setBossRateInfoImage();
        }

        bossIcon.BossExtraTurn(getExtraTurn());
    }

}
