/*
 * Adds skill and bomb scaling to a ShareboardAI boss that has no rune table. 100 skill damage
 * becomes 300 and 100 bomb damage becomes 50, while rune damage stays unchanged.
 */
using UnityEngine;

public class boss_60105_3_6106 : ShareboardAI
{
    // Initialization
    override public void Init()
    {
        base.Init();

        BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(false, true, true);
            bdr.skillDamageFactor = 3.0f;
            bdr.bombDamageFactor = 0.5f;
            bdr.setBossRateInfoImage();
        }
    }
}
