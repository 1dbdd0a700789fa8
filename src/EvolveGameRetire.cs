/*
 * Asks the player to confirm leaving the evolve puzzle, and on a yes answer tells the EvolveGame
 * component on puzzleGame to quit. The prompt can come from the Escape key in Update, from
 * OnClick, or from the app going to the background. All three open the same messagebox, whose
 * close callback is OnMessageBoxClose. Once IsQuit is set, no further prompt opens.
 */
using UnityEngine;

public class EvolveGameRetire : MonoBehaviour
{
	public GameObject puzzleGame;
	private bool IsQuit;
	
	public void Update()
	{
		// Returns while a messagebox is already open, so Escape cannot stack a second prompt.
		if(IsQuit == true
			|| (UIWindow.GetUIWindowWithName("UIMessagebox") != null
			&& UIWindow.GetUIWindowWithName("UIMessagebox").IsOpened == true))
		{
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Without a tutorial manager the prompt only waits for the tutorial dialog to be
			// closed. During a tutorial, OnPauseGame must also return true for this game.
			if(MainTutorialManager.Singleton == null)
			{
				if(UIWindow.GetUIWindowWithName("UITutorialDialog").IsOpened == false)
				{
					UIWindow.ShowMessagebox(
					LocalizeUILabel.Get("33_DESCRIPTION", "MESSAGEBOX"),
					this.OnMessageBoxClose,
					LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
					LocalizeUILabel.Get("33_YES", "MESSAGEBOX"),
					LocalizeUILabel.Get("33_NO", "MESSAGEBOX"),true);
				}
			}
			else if(MainTutorialManager.Singleton != null && MainTutorialManager.Singleton.OnPauseGame("EvolveGame") == true)
			{
				if(UIWindow.GetUIWindowWithName("UITutorialDialog").IsOpened == false)
				{
					UIWindow.ShowMessagebox(
					LocalizeUILabel.Get("33_DESCRIPTION", "MESSAGEBOX"),
					this.OnMessageBoxClose,
					LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
					LocalizeUILabel.Get("33_YES", "MESSAGEBOX"),
					LocalizeUILabel.Get("33_NO", "MESSAGEBOX"),true);
				}
			}
		}
	}
	
	private void OnApplicationPause(bool pauseStatus)
	{	
		// Going to the background opens the same quit prompt. Coming back hides the navigation bar
		// when the immersive-mode singleton exists.
		if(pauseStatus == true)
		{
			OnClick();
		}
		else
		{
			if(ImmersiveModeEnabler.Singleton != null)
			{
				ImmersiveModeEnabler.Singleton.HideNavigationBar();
			}
		}
	}
	
	public void OnClick()
	{
		if(MainTutorialManager.Singleton != null && MainTutorialManager.Singleton.OnPauseGame("EvolveGame") == false)
		{
			return;
		}		
		
		if(IsQuit == true
			|| (UIWindow.GetUIWindowWithName("UIMessagebox") != null
			&& UIWindow.GetUIWindowWithName("UIMessagebox").IsOpened == true))
		{
			return;
		}
		
		UIWindow.ShowMessagebox(
			LocalizeUILabel.Get("33_DESCRIPTION", "MESSAGEBOX"),
			this.OnMessageBoxClose,
			LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
			LocalizeUILabel.Get("33_YES", "MESSAGEBOX"),
			LocalizeUILabel.Get("33_NO", "MESSAGEBOX"),true);
	}
	
	void OnMessageBoxClose(bool isQuit)
	{
		// A no answer leaves IsQuit false, so the prompt can be shown again.
		if(isQuit == true)
		{			
			IsQuit = true;
			puzzleGame.GetComponent<EvolveGame>().Quit();
		}
		else
		{
		}
	}
}
