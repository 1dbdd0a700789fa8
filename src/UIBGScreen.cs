/*
 * Hooks a background window into the window-change and button-click callbacks, and logs the screen
 * manager's current and previous screens on each Open. Start and Open both run Init, and Open runs
 * it before the base Open so both callbacks are in place before the window opens.
 */
using UnityEngine;

public class UIBGScreen : UIWindow 
{
	UIWindow myWindow = null;
	UICompRegister     myUIRegiter = null;
	
	bool myIsFinishedFading = false;
	

	public override void Start ()
	{
		base.Start ();
		this.Init();	
	}
	public override void Open(bool waitForSetting = false)
	{
		this.Init();
		base.Open (waitForSetting);
		ZENTATROLogger.Log("Fadeing State CurScreen: "+ScreenManager.Singleton.currentScreen + " : PreScreen: " + ScreenManager.Singleton.previousScreen);		
		
	}
	public override void Close ()
	{
		myIsFinishedFading = false;
		
		base.Close ();
		
	}
	private void Init()
	{
		if(myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		if(myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);		
		}
		
	}
	private void UpdateValues(bool isOpening)
	{
		if(isOpening)
		{
			
		}
	}
	public UIWindow GetUIWindow()
	{
		return myWindow;
	}
	private void OnButtonClick(UIButton button)
	{
		// Clicks are dropped unless the window is open and the fading flag is set; Close resets
		// that flag to false.
		if(!myWindow.IsOpened || !myIsFinishedFading)
			return;

	}
	private void EndOfAnimation()
	{
		base.Close();
	}
	
	private void EndOfStopAnimationClose()
	{
		myIsOpened = false;
		base.Open(false);
		
		ZENTATROLogger.Log("Fadeing State CurScreen: "+ScreenManager.Singleton.currentScreen + " : PreScreen: " + ScreenManager.Singleton.previousScreen);
	}
	
}
