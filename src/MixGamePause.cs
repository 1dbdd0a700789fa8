/*
 * Gives the mix game the same quit prompt as the evolve game. The MixGame on puzzleGame is paused
 * before the messagebox opens, then quit on a yes answer or resumed on a no.
 */
using UnityEngine;

public class MixGamePause : MonoBehaviour
{
	public GameObject puzzleGame;
	private bool IsQuit;
	
	public void Update()
	{
		// Does nothing while a messagebox is open or after the player has chosen to quit.
		if(IsQuit == true
			|| (UIWindow.GetUIWindowWithName("UIMessagebox") != null
			&& UIWindow.GetUIWindowWithName("UIMessagebox").IsOpened == true))
		{
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(MainTutorialManager.Singleton == null)
			{
				if(UIWindow.GetUIWindowWithName("UITutorialDialog").IsOpened == false)
				{
					// Pausing first stops the clock and board input while the prompt is up.
					puzzleGame.GetComponent<MixGame>().Pause();
					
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
					puzzleGame.GetComponent<MixGame>().Pause();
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
		
		// Pause comes before the prompt here too, so the clock does not run behind it. Unlike
		// Update, this path does not check the tutorial dialog.
		puzzleGame.GetComponent<MixGame>().Pause();
		
		UIWindow.ShowMessagebox(
			LocalizeUILabel.Get("33_DESCRIPTION", "MESSAGEBOX"),
			this.OnMessageBoxClose,
			LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
			LocalizeUILabel.Get("33_YES", "MESSAGEBOX"),
			LocalizeUILabel.Get("33_NO", "MESSAGEBOX"),true);
	}
	
	void OnMessageBoxClose(bool isQuit)
	{
		// IsQuit follows the answer, so after a no the prompt can open again.
		IsQuit = isQuit;

		if(isQuit == true)
		{			
			puzzleGame.GetComponent<MixGame>().Quit();
		}
		else
		{
			puzzleGame.GetComponent<MixGame>().Resume();
		}
	}
}
