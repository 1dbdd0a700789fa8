/*
 * Gives a ShareboardAI boss skill and bomb scaling only. Skills deal 5 times (100 becomes 500) and
 * bombs a quarter (100 becomes 25), while rune damage is unchanged.
 */
using UnityEngine;

public class boss_60207_4_6101 : ShareboardAI
{
    // Initialization
    override public void Init()
    {
        base.Init();

        BossDamageRate bdr = this.gameObject.AddComponent<BossDamageRate>();
        if (bdr != null)
        {
            bdr.setBossRateType(false, true, true);
            bdr.bombDamageFactor = 0.25f;
            bdr.skillDamageFactor = 5.0f;
            bdr.setBossRateInfoImage();
        }
    
    }
}
