/*
 * PVPAI turn logic plus a boss icon: Init takes the icon from TurnManager when present, and Play
 * refreshes its extra-turn count after the base turn.
 */
using UnityEngine;

public class NoneShareboardAI : PVPAI
{
    public BossIcon bossIcon;

    public NoneShareboardAI() : base() { }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }
    // 초기화.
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
