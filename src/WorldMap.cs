/*
 * Runs a map screen whose opening and closing are fades driven by a UIPanelFader on the same
 * object, and whose zone buttons switch screens. Open resets the panel alpha to 0 and fades in.
 * Close fades out, and the base Close runs only when OnEndOfFade reports that the fade-out
 * finished. OnEndOfFade sets the flag that gates button clicks, together with full panel alpha and
 * the tutorial manager's approval. On each opening, the window-change callback locks the buttons
 * named in LockedButtonsName.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI map options class.
/// </summary>
public class WorldMap : UIWindow
{
#region public properties.	
	public Color		   SceneColor;
	/// <summary>
	/// Button names looked up when the window opens; names with no matching button are skipped. The
	/// list must be set, because it is iterated without a null check.
	/// </summary>
	public List<string>	   LockedButtonsName = null;
#endregion	
	
#region private data	
	UIWindow myWindow  = null;
	UICompRegister myUIRegiter = null;
	UIPanelFader   myPanelFader = null;
	
	/// <summary>
	/// False from the start of each fade until OnEndOfFade runs; OnButtonClick ignores input while
	/// it is false.
	/// </summary>
	bool myIsFinishedFading = false;
	#endregion	
	
#region Functions
	public override void Start ()
	{
		base.Start ();
		this.Init();	
	}
	
	public override void Open(bool waitForSetting = false)
	{
		Init();
		base.Open(waitForSetting);
		MainBackground.ChangeSceneColor(SceneColor,true,myPanelFader.FadeTime);
		myIsFinishedFading = false;
		// Forcing alpha to 0 makes every open start from fully hidden, because FadeScreen starts
		// from the current alpha, even after an interrupted fade-out.
		myPanelFader.TargetUIPanel.alpha = 0.0f;
		myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeIn,this.OnEndOfFade);
	}
	public override void Close ()
	{
		myIsFinishedFading = false;
		// Unlike Open, Close does not call the base Close here; that happens in OnEndOfFade once
		// the panel reaches alpha 0.
		myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeOut,this.OnEndOfFade);
	}

	/// <summary>
	/// Each reference is filled once and kept, so running Init from both Start and Open does not
	/// repeat the lookups.
	/// </summary>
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
		if(myPanelFader == null)
		{
			myPanelFader = this.GetComponent<UIPanelFader>();
		}
	}

	private void UpdateValues(bool isOpening)
	{
		if(isOpening)
		{
			UIButton btn = null;
			foreach(string btnName in LockedButtonsName)
			{
				btn = myWindow.GetUIButton(btnName);
				if(btn != null)
				{
					// Every listed button that is found must carry a Grid2D component, whose state
					// is set to Locked.
					btn.GetComponent<Grid2D>().ChangeState(Grid2D.State.Locked,false);
				}
			}
			
		}
		else
		{
		}
	}
	public static WorldMap GetWorldMap()
	{
		return (WorldMap)UIWindow.GetUIWindowWithName("WorldMap");
	}
	public UIWindow GetUIWindow()
	{
		return myWindow;
	}
	
	void OnButtonClick(UIButton button)
	{
		if(!myWindow.IsOpened || !myIsFinishedFading)
			return;
		// Clicks count only when the panel alpha is exactly 1, which the fade-in completion
		// callback sets; a panel at 0.99 still blocks input.
		if(gameObject.GetComponent<UIPanel>().alpha != 1.0f)
			return;
		
		// When a tutorial manager exists, it sees each click first and can veto it by returning
		// false.
		if(MainTutorialManager.Singleton != null)
		{
			if (!MainTutorialManager.Singleton.OnButtonClick(this,button))
				return;
		}
		
		if(button == myWindow.GetUIButton("button_AQUA"))
		{
			// Builds the team string from members 0 and 1. With IDs A and B it is "A_B". With only
			// member 1 it is "_B", because appending to a null string treats it as empty. With
			// neither member it stays null.
			string henches = null;
			if(HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null) 
				{
					henches = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				}
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null) 
				{
					henches += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
				}
			}
			// Each zone button sends a Select_Puzzle event with the zone name, the avatar sprite
			// name and the team string, then asks ScreenManager to change to the matching zone
			// screen, passing this object.
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Puzzle", 
				new string[]{"Aqua", UIOptions.AVATAR_SPRITENAME, henches}, 
				AnalyticsManager.RGACURRENCY.NONE);
			ScreenManager.Singleton.changeScreen(ScreenManager.Screen.AquaZone, this.gameObject);
		}
		else if(button == myWindow.GetUIButton("button_DEVIL"))
		{   
			string henches = null;
			if(HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null) 
				{
					henches = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				}
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null) 
				{
					henches += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
				}
			}
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Puzzle", 
				new string[]{"Devil", UIOptions.AVATAR_SPRITENAME, henches}, 
				AnalyticsManager.RGACURRENCY.NONE);
			ScreenManager.Singleton.changeScreen(ScreenManager.Screen.DevilZone, this.gameObject);
			
		}
		else if(button == myWindow.GetUIButton("button_DRAGON"))
		{   
			string henches = null;
			if(HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null) 
				{
					henches = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				}
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null) 
				{
					henches += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
				}
			}
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Puzzle", 
				new string[]{"Dragon", UIOptions.AVATAR_SPRITENAME, henches}, 
				AnalyticsManager.RGACURRENCY.NONE);
		    ScreenManager.Singleton.changeScreen(ScreenManager.Screen.DragonZone, this.gameObject);
		}
		else if(button == myWindow.GetUIButton("button_ELEMENTAL"))
		{   
			string henches = null;
			if(HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null) 
				{
					henches = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				}
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null) 
				{
					henches += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
				}
			}
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Puzzle", 
				new string[]{"Elemental", UIOptions.AVATAR_SPRITENAME, henches}, 
				AnalyticsManager.RGACURRENCY.NONE);
		    ScreenManager.Singleton.changeScreen(ScreenManager.Screen.ElementalZone, this.gameObject);
		}
		else if(button == myWindow.GetUIButton("button_NATURE"))
		{    
			string henches = null;
			if(HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null) 
				{
					henches = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				}
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null) 
				{
					henches += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
				}
			}
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Puzzle", 
				new string[]{"Nature", UIOptions.AVATAR_SPRITENAME, henches}, 
				AnalyticsManager.RGACURRENCY.NONE);
		    ScreenManager.Singleton.changeScreen(ScreenManager.Screen.NatureZone, this.gameObject);
		}
		else if(button == myWindow.GetUIButton("button_MACHINE"))
		{   
			string henches = null;
			if(HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null) 
				{
					henches = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				}
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null) 
				{
					henches += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
				}
			}
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Puzzle", 
				new string[]{"Machine", UIOptions.AVATAR_SPRITENAME, henches}, 
				AnalyticsManager.RGACURRENCY.NONE);
		    ScreenManager.Singleton.changeScreen(ScreenManager.Screen.MachineZone, this.gameObject);

		}
		else if(button == myWindow.GetUIButton("button_SPECIAL"))
		{   
			// The special zone logs a Map event with no team data before switching screens.
			AnalyticsManager.Singleton.TrackEventForReliance("Map", 
				new string[]{"Special"}, 
				AnalyticsManager.RGACURRENCY.NONE);	 
		    ScreenManager.Singleton.changeScreen(ScreenManager.Screen.SpecialZone, this.gameObject);
		}
	}
	/// <summary>
	/// Called by the fader with the kind that finished. The flag is set after either kind, and a
	/// fade-out also closes the window through the base Close.
	/// </summary>
	public void OnEndOfFade(UIPanelFader.FadeKind finishedFade)
	{
		myIsFinishedFading = true;
		if(finishedFade == UIPanelFader.FadeKind.FadeIn)
		{
		
		}
		else if(finishedFade == UIPanelFader.FadeKind.FadeOut)
		{
			base.Close();
		}
	}

#endregion	
}
