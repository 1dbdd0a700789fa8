/*
 * Drives pausing during a puzzle match from two sources: the Escape/back key, and the app being
 * sent to the background. Start caches the pause window once. Update first latches whether the
 * puzzle has ended, then runs an Escape press through a chain of guards. Most guards show a "back
 * key" toast and stop. If none applies, the press toggles the pause window and pauses or resumes
 * TurnManager. OnApplicationPause reuses OnClick, so backgrounding opens the same pause window as
 * the button. Start must run before Update or OnClick, because both use windowPause without a null
 * check.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    /// <summary>
    /// Latched: it turns true once the last bomb plays or the result window opens, and nothing here
    /// resets it, so from then on Escape only reaches the end-of-game branch.
    /// </summary>
    private bool IsPuzzleGameEnd;
    private UIPause windowPause;

    public void Start()
    {
        if (windowPause == null)
        {
            // The window is found by name only on the first Start; the UIPause component is then
            // reused for every later toggle.
            UIWindow uiPause = UIWindow.GetUIWindowWithName("9_Pause");
            windowPause = uiPause.GetComponent<UIPause>();
        }

    }

    // Update is called once per frame
    public void Update()
    {
        // The conditional picks IsPlayLastBomb when it is true and otherwise the result window's
        // IsOpened, so it acts as a logical OR of the two.
        if (!IsPuzzleGameEnd && TurnManager.Singleton != null)
            IsPuzzleGameEnd = TurnManager.Singleton.PuzzleManager.IsPlayLastBomb ? TurnManager.Singleton.PuzzleManager.IsPlayLastBomb : TurnManager.Singleton.ManagerResult.WindowResult.IsOpened;

        // Escape is ignored entirely while the loading screen window is open.
        if (Input.GetKeyDown(KeyCode.Escape) && !UILoadingScreen.Singleton.GetUIWindow().IsOpened)
        {
            if (!IsPuzzleGameEnd)
            {
                if (UIWindow.GetUIWindowWithName("10_BossHenchInfo").IsOpened || UIWindow.GetUIWindowWithName("11_BossDeathInfo").IsOpened)
                {
                    UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
                    return;
                }
                    
                // A disabled collider on the pause button blocks pausing by key as well as by
                // click, so the key shows the toast instead.
                if (!GameObject.Find("button_Pause").GetComponent<BoxCollider>().enabled)
                {
                    UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
                    return;
                }

                if (TurnManager.Singleton != null && TurnManager.Singleton.ManagerResult.IsEndGame)
                {
                    UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
                    return;
                }
                    
                // An open tutorial dialog swallows the key silently, with no toast.
                if (UIWindow.GetUIWindowWithName("UITutorialDialog").IsOpened)
                    return;

                // Resume only when the pause window is open, a message box exists but is closed,
                // and this is not a tutorial. Every other case falls to the else branch, so in a
                // tutorial Escape calls Open again rather than closing.
                if (windowPause.IsOpened && UIWindow.GetUIWindowWithName("UIMessagebox") != null && !UIWindow.GetUIWindowWithName("UIMessagebox").IsOpened && !TurnManager.Singleton.IsTutorial)
                {
                    TurnManager.Singleton.ResumGame();
                    windowPause.Close();
                }
                else
                {
                    windowPause.Open(false);
                    // In a tutorial the game is not paused; the flag only records the pause press
                    // for the tutorial's own checks.
                    if (TurnManager.Singleton.IsTutorial)
                        TurnManager.Singleton.tutorialUtility.IsClickedPauseButton = true;
                    else
                    	TurnManager.Singleton.PauseGame();
                }
            }
            else
            {
                // After the puzzle ends, the toast shows unless the friend-invite window is open,
                // in which case the key does nothing here.
                if (!UIWindow.GetUIWindowWithName("UIRandomFriendInvite").IsOpened)
                {
                    UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
                    return;
                }
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // True means the app is going to the background, which opens the pause window via OnClick;
        // false means it is returning, which only hides the navigation bar again.
        if (pauseStatus)
        {
            OnClick();
        }
        else
        {
            if (ImmersiveModeEnabler.Singleton != null)
                ImmersiveModeEnabler.Singleton.HideNavigationBar();
        }
    }

    public void OnClick()
    {
        // Opens only while the match is still live: no last bomb playing, no result window, and no
        // end of game. These are the same conditions that block the Escape path.
        if (TurnManager.Singleton.PuzzleManager.IsPlayLastBomb == false && TurnManager.Singleton.ManagerResult.WindowResult.IsOpened == false && TurnManager.Singleton.ManagerResult.IsEndGame == false)
        {
            windowPause.Open(false);

            if (TurnManager.Singleton.IsTutorial)
                TurnManager.Singleton.tutorialUtility.IsClickedPauseButton = true;
            else
            	TurnManager.Singleton.PauseGame();
        }
    }
}
