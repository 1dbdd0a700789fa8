/*
 * PVE boss AI that takes the boss icon from TurnManager in Init and, after each base Play, updates
 * the icon with getExtraTurn().
 */
using UnityEngine;

public class ShareboardAI : PVEAI
{
    public BossIcon bossIcon;

    public override void Start()
    {
        base.Start();
    }
    public override void Init()
    {
        base.Init();

        if (TurnManager.Singleton != null)
        {
            bossIcon = TurnManager.Singleton.bossIcon;
        }
    }

    public override void Play()
    {
        base.Play();

        if (bossIcon != null)
        {
            bossIcon.UpdateExtraTurn(getExtraTurn());
        }
    }
}
