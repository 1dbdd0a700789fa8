/*
 * Window that wires itself to its layer's button register and to its own window-change callback,
 * running Init from both Start and Open. Button clicks are ignored unless the window is open and
 * myIsFinishedFading is true; Close resets that flag.
 */
using UnityEngine;


public class HenchCampus : UIWindow 
{
	private UIWindow myWindow;
	private UICompRegister myUIRegiter;
	
	public HenchCampus()
	{
	}
	
	//internal method
	public override void Start()
	{
		base.Start();

		Init();
	}

	bool myIsFinishedFading = false;
	
	public override void Open(bool waitForSetting = false)
	{
		Init();
		base.Open(waitForSetting);
		
		ZENTATROLogger.Log("Fadeing State CurScreen: " + ScreenManager.Singleton.currentScreen + " : PreScreen: " + ScreenManager.Singleton.previousScreen);
	}

	public override void Close()
	{
		myIsFinishedFading = false;
		base.Close();
	}

	/// <summary>
	/// Each hookup is done once, behind its null check, so repeated Opens do not register again.
	/// </summary>
	void Init()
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
	
	void UpdateValues(bool isOpening)
	{
	}

	public UIWindow GetUIWindow()
	{
		return myWindow;
	}

	void OnButtonClick (UIButton button)
	{
		if(!myWindow.IsOpened || !myIsFinishedFading)
		{
			return;
		}

	}

	void EndOfAnimation()
	{
		base.Close();
	}

	/// <summary>
	/// Clears myIsOpened, then reopens through the base Open, which passes over this class's Init.
	/// </summary>
	void EndOfStopAnimationClose()
	{
		myIsOpened = false;
		base.Open(false);
		
		ZENTATROLogger.Log("Fadeing State CurScreen: " + ScreenManager.Singleton.currentScreen + " : PreScreen: " + ScreenManager.Singleton.previousScreen);
	}
}
