/*
 * Gives a ShareboardAI boss skill and bomb scaling only. Skills deal 8 times (100 becomes 800) and
 * bombs a tenth (100 becomes 10), while rune damage is unchanged.
 */
using UnityEngine;

public class boss_60309_5_6105 : ShareboardAI
{
    // Initialization
    override public void Init()
    {
        base.Init();

        BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(false, true, true);
            bdr.bombDamageFactor = 0.1f;
            bdr.skillDamageFactor = 8.0f;
            bdr.setBossRateInfoImage();
        }
    }       
}
