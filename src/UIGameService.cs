/*
 * A window that opens only after GameServiceManager reports a login. Its button handler comes from
 * the caller through DelegateOnButtonClick.
 */
using UnityEngine;

public class UIGameService : UIWindow
{
    private UIWindow myWindow;
    private UICompRegister myUIRegister;

    public override void Start()
    {
        base.Start();

        Init();
    }

    /// <summary>
    /// Idempotent: each field is set only while it is null.
    /// </summary>
    void Init()
    {
        if (myWindow == null)
        {
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
        }

        if (myUIRegister == null)
        {
            myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
        }
    }

    /// <summary>
    /// Calls Init first, so a handler can be assigned before Start has run.
    /// </summary>
    public void DelegateOnButtonClick(UICompRegister.OnButtonClickDelegate onButtonClick)
    {
        Init();

        myUIRegister.SetOnButtonClickDelegate(onButtonClick);
    }

    /// <summary>
    /// If the player is not logged in, a warning is logged and the window stays closed.
    /// </summary>
    public override void Open(bool waitForSetting = false)
    {
        if (!GameServiceManager.Singleton.IsLoggedIn)
        {
            ZENTATROLogger.Log("Can't open without login the GameService", ZENTATROLogger.LEVEL.WARNING);
            
            return;
        }

        base.Open(waitForSetting);
    }

    private void UpdateValues(bool isOpening)
    {
        if (isOpening)
        {
            return;
        }
    }

    private void OnButtonClick(UIButton button)
    {
        if (!IsOpened)
        {
            return;
        }

        if (this.GetUIButton("button_close") == button)
        {
            Close();
        }
        else if (this.GetUIButton("button_achievement") == button)
        {
        }
        else if (this.GetUIButton("button_leaderboard") == button)
        {
        }
        else if (this.GetUIButton("button_logout") == button)
        {
        }
    }
}
