/*
 * Shows a level-up popup for one level and handles the taps on it. A caller first calls
 * setUserLevel with the level, the screen it came from and an optional reward. That call fills the
 * labels, sends analytics, fills the reward grid, reports a level achievement and shows or hides
 * the social reward row. Open shows nothing until that level is above zero, and a closing window
 * change resets it, so each showing needs a fresh setUserLevel. A successful Facebook post asks
 * the server for a social reward, and the reply arrives in OnSuccessfulCall or OnFailedCall.
 */
using UnityEngine;
using JaltaTo;

public class UILevelup : UIWindow, JaltaTo.NetworkCaller
{
	public enum FOROPEN
	{
		NONE,
		PVE,
		PVP,
		QEUST,
		WORLDBOSS
	}

	/// <summary>
	/// Set by setUserLevel and read by OnButtonClick, so Button_Tap re-enables the world boss
	/// camera only when the popup was opened with WORLDBOSS.
	/// </summary>
	private FOROPEN ByOpen;
	
	#region unity variables
	
	/// <summary>
	/// Zero or below means there is nothing to show: Open returns early in that case, and
	/// UpdateValues puts it back to zero on closing.
	/// </summary>
	private int myLevelupToBeShown = 0;
	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	
	public RewardGridSetter GridSetter;
	
	#endregion

	private Camera WorldBossCamera;

	public int LevelupToBeShown
	{
		get
		{
			return myLevelupToBeShown;
		}
	}
	
	#region Init and Update
	
	public override void Start()
	{
		base.Start();
		Init();
	}
	
	public override void Update()
	{
		base.Update();
		// Escape does not close the popup here; it only shows a toast.
		if( UnityEngine.Input.GetKeyDown(KeyCode.Escape) )
		{
			ShowToast( LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL") );
			return;
		}
	}
	
	/// <summary>
	/// The null checks keep the window-change and click delegates from being registered more than
	/// once if Init runs again.
	/// </summary>
	private void Init()
	{
		if( myWindow == null  )
		{
			myWindow = this;
			myWindow.OnWindowChange = this.UpdateValues;
		}
		
		if( myUIRegister == null )
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate( OnButtonClick );
		}
		
	}		

	public override void Open( bool waitForSetting = false )
	{
		if( myLevelupToBeShown <= 0 ) return;

		AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.LEVEL_UP);

		base.Open( waitForSetting );
		return;
	}

	private void UpdateValues( bool _isOpening )
	{
		// Opening needs no work because setUserLevel has already filled the labels; only a
		// non-opening change clears the state.
		if( _isOpening == true )
        {

		}
		else
		{
			myLevelupToBeShown = 0;
			GetUILabel("Label_level").text = string.Empty;
			UIWindow.ShowParentObject( GetUILabel("Label_socialReward").transform.parent.gameObject, false );
		}
	}
	
	public void setUserLevel( int level, FOROPEN byOpen, NetworkComm.LevelupReward levelupReward = null )
	{
		myLevelupToBeShown = level;
		GetUILabel("Label_level").text = level.ToString();

		ByOpen = byOpen;

		// Only PVP sets the arena title, and only PVP and PVE send analytics; the other sources
		// track nothing.
		if( byOpen == FOROPEN.PVP )
		{
			GetUILabel("Label_title").text = UIArena.getPVPTitleColor( UserDataTable.Singleton.Player.PVPTitle );
			AnalyticsManager.Singleton.TrackEventForReliance("LevelUp", new string[]{level.ToString(), "Arena"}, AnalyticsManager.RGACURRENCY.COIN);
		}
        else if( byOpen == FOROPEN.PVE )
        {
			AnalyticsManager.Singleton.TrackEventForReliance("LevelUp", new string[]{level.ToString()}, AnalyticsManager.RGACURRENCY.COIN);
        }

		if( levelupReward != null && GridSetter != null )
        {
			GridSetter.Reset();
			// Every source except PVP counts as PVE here, including NONE, QEUST and WORLDBOSS.
			bool isPVE = byOpen != FOROPEN.PVP;
			GridSetter.SetInfo( this, levelupReward, isPVE );

            // Achievements are reported only when a reward was passed and GridSetter is assigned.
            if( AchievementsList.UserLevelDictionary.ContainsKey(level) )
            {
                // The dictionary value is a 1-based achievement number: a value of 3 reports
                // Achievements[2] and sends "3" to Facebook.
                int index = AchievementsList.UserLevelDictionary[level] - 1;
                GameServiceManager.Singleton.GameServiceReportAchievement( GameServiceManager.Singleton.Achievements[index] );
                int achievementLevel = AchievementsList.UserLevelDictionary[level];
                M3FacebookComm.Singleton.CallFacebookAchievement (FacebookComm.ACHIEVEMENTKIND.LEVEL, achievementLevel.ToString(), Language.LanguageNameToCode( UnityEngine.Application.systemLanguage ), this.CallbackFacebookAchievement);
            }
        }

        if( UserDataTable.Singleton.Player.OkToSocialReward )
        {
        	UIWindow.ShowParentObject( GetUILabel("Label_socialReward").transform.parent.gameObject, true );
        }
        else
        {
        	UIWindow.ShowParentObject( GetUILabel("Label_socialReward").transform.parent.gameObject, false );
        }

        // The first positive amount wins, in the order coin, gem, social point. If all are zero,
        // the sprite and label keep whatever they showed before.
        if( SystemConfig.SOCIAL_REWARD_COIN > 0 )
        {
        	GetUISprite("Sprite_socialReward").spriteName = "icon_coin";
        	GetUILabel("Label_socialReward").text = SystemConfig.SOCIAL_REWARD_COIN.ToString();
        }
        else if( SystemConfig.SOCIAL_REWARD_GEM > 0 )
        {
        	GetUISprite("Sprite_socialReward").spriteName = "icon_gem";
        	GetUILabel("Label_socialReward").text = SystemConfig.SOCIAL_REWARD_GEM.ToString();
        }
        else if( SystemConfig.SOCIAL_REWARD_SOCIALPOINT > 0 )
        {
        	GetUISprite("Sprite_socialReward").spriteName = "icon_sp";
        	GetUILabel("Label_socialReward").text = SystemConfig.SOCIAL_REWARD_SOCIALPOINT.ToString();
        }
    }
    
    public void remoteCameraForWorldBoss( ref Camera camera )
    {
    	WorldBossCamera = camera;
    }
    
    #endregion
    
    #region myEvent
    
    private void OnButtonClick( UIButton button )
    {
		// Clicks are ignored while the window is closed.
		if( IsOpened == false ) return;

        // The tutorial step runs first, and quest processing is skipped while the tutorial manager
        // is enabled and a tutorial quest is open. The later WORLDBOSS branch is reached only when
        // this layer check fails.
        if( GetUIButton("Button_Tap") == button && gameObject.layer == LayerMask.NameToLayer("ui_foreground") )
        {
			Close();
            if(MainTutorialManager.Singleton != null)
                MainTutorialManager.Singleton.ProcessTutorial();
            
			if( MainTutorialManager.Singleton != null && MainTutorialManager.Singleton.enabled == true
			&& QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0 ) return;

			QuestManager.ProcessQuest( );
        }
        else if( myWindow.GetUIButton("Button_postFacebook") == button )
        {
			if( M3FacebookComm.Singleton.IsLoggedIn )
            {
				// The event block stays up until CallBackPost closes it, whatever the post result.
				UIWindow.OpenEventBlock();
				M3FacebookComm.Singleton.CallFacebookPost( FacebookComm.POSTKIND.LEVELUP, string.Format("LevelUp {0}",myLevelupToBeShown), this.CallBackPost);
			}
            else
            {
				ShowToast( LocalizeUILabel.Get("95_DESCRIPTION", "MESSAGEBOX") );
			}

        }
		else if( GetUIButton("Button_Tap") == button && ByOpen == FOROPEN.WORLDBOSS )
        {
        	if(WorldBossCamera != null)
        		WorldBossCamera.enabled = true;
			Close();
        }
    }

	private void CallBackPost( FBResult result )
	{
		UIWindow.CloseEventBlock();
		
		if( ImmersiveModeEnabler.Singleton != null )
			ImmersiveModeEnabler.Singleton.HideNavigationBar();
		
		// Success is detected by "id" in the response text. A response with no error, no "id" and
		// no "cancelled" does nothing.
		if(string.IsNullOrEmpty(result.Error) == false)
        {
            UnityEngine.Debug.Log("Error Facebook Posting");
        }
		else if (result.Text.Contains("id"))
		{
			// The flag is cleared and the row hidden before the reward request, so the row cannot
			// be used for a second claim.
			UserDataTable.Singleton.Player.OkToSocialReward = false;
			UIWindow.ShowParentObject( GetUILabel("Label_socialReward").transform.parent.gameObject, false );
			ClientNetwork.GET_SOCIAL_REWARD( this, SocialRewardKind.RewardCoin_Facebook_Post );
		}
        else if (result.Text.Contains("cancelled"))
		{
			return;
		}
    }

    private void CallbackFacebookAchievement( FBResult result )
    {
        if(string.IsNullOrEmpty(result.Error) == false)
        {
            ZENTATROLogger.Log("Error FacebookAchievement : " + result.Error, ZENTATROLogger.LEVEL.WARNING);
        }
        else
        {
            ZENTATROLogger.Log("Success Facebook Achievement");
        }
    }

    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
		if( funcID == FUNC_ID.FN_ID_GET_SOCIAL_REWARD )
		{
			NetworkComm.SocialRewardData socialReward = param as NetworkComm.SocialRewardData;
			// Any positive coin, gem or social point amount counts as a granted reward; all zeros
			// shows the other message.
			if( socialReward.RewardCoin > 0 || socialReward.RewardGem > 0 || socialReward.RewardSocialPoint > 0 )
			{
				ShowToast( LocalizeUILabel.Get("100_DESCRIPTION", "MESSAGEBOX") );
			}
			else
			{
				ShowToast( LocalizeUILabel.Get("107_DESCRIPTION", "MESSAGEBOX") );
			}
		}
    }
    
    public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
    {
		if( resultCode == RESULT_CODE.FAIL_CANT_REACH_SERVER ) //server disconnected
		{
			ShowConfirmMessagebox( LocalizeUILabel.Get("97_DESCRIPTION", "MESSAGEBOX"), null
			                      ,LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX") );
		}
		else
		{
            // The numeric function id is put into the generic error text so the failing call can
            // be identified.
            string errorText = string.Format(LocalizeUILabel.Get("24_DESCRIPTION", "MESSAGEBOX"), (int)funcID);
			ShowConfirmMessagebox( errorText, null
			                      ,LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX") );
		}
    }
    
    #endregion
}
