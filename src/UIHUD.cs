/*
 * Drives the main heads-up display. It shows the player's avatar, name, level, experience,
 * stamina, PVP stamina, gems and coins, animates the back, town and option buttons between
 * layouts, and routes HUD button clicks. Start runs Init, picks a button layout from the current
 * screen, and starts a coroutine that waits for network loading before it subscribes to player
 * data updates and draws the values. OnUpdateUserInfo is the central refresh, and it stores the
 * player data that the experience, stamina and coin methods read later. A stamina purchase goes
 * through a message box and then a network request, and myIsWaitingNetwork blocks clicks and the
 * Escape key until OnSuccessfulCall or OnFailedCall clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Acts both as a UIWindow and as a JaltaTo.NetworkCaller, so it can pass itself to the purchase
/// requests and receive their results in OnSuccessfulCall and OnFailedCall.
/// </summary>
public class UIHUD : UIWindow, JaltaTo.NetworkCaller
{
#region Variables

	/// <summary>
	/// Last player data passed to OnUpdateUserInfo. The experience, stamina and coin tween methods
	/// read it and return early while it is null.
	/// </summary>
	private UserData myPlayerData;

	/// <summary>
	/// Value shown during a coin or gem tween. It is seeded by parsing the label text and then
	/// advanced by the tween callback on each update.
	/// </summary>
	private int currentPremiumCoinValue;
	private int currentBasicCoinValue;

	/// <summary>
	/// Backing flag for IsPVPMode; Init resets it to false.
	/// </summary>
	private bool myIsPVPMode;

	private Animation myMenuAnimation;

	/// <summary>
	/// These three flags record the layout last passed to ShowButtons, which compares them with the
	/// requested layout to choose a transition animation.
	/// </summary>
	private bool myIsShowingBackButton;
	private bool myIsShowingTownButton;
	/// <summary>
	/// Set just before a stamina purchase request is sent and cleared by a network callback. While
	/// it is set, Update ignores Escape and OnButtonClick ignores every click.
	/// </summary>
	private bool myIsWaitingNetwork;

	/// <summary>
	/// Transition clips played on the Animation component. ShowButtons reads indexes 0 to 5, so the
	/// list needs at least six clips; each clip serves a pair of opposite layout changes, played
	/// forward for one and reversed for the other.
	/// </summary>
	public List<AnimationClip> MenuAnimClip = new List<AnimationClip>();

	/// <summary>
	/// Starts true so that the default layout before any ShowButtons call is option button only,
	/// which gives the first ShowButtons call a prior state to compare against.
	/// </summary>
	private bool myIsShowingOptionButton = true;

#endregion

#region Public Property Methods

	public bool IsPVPMode
	{
		get { return myIsPVPMode; }
		set
		{
			// Assigning the current value does nothing, so the avatar is reloaded only on a real
			// change.
			if (myIsPVPMode == value) return;
			
			myIsPVPMode = value;

			// The avatar shows the first member of the PVP team in PVP mode and the first member
			// of the current team otherwise. The atlas is chosen from that member's HenchID, then
			// the sprite name is set.
			if(myIsPVPMode) 
			{
				UISprite avatar = GetUISprite("sprite_userAvatar");
				avatar.atlas = AssetBundleManager.Singleton.GetUIAtlas(HenchUserData.GetThumbnailID(HenchTeamDataTable.Singleton.PVPTeamData.Member[0].HenchID));
				avatar.spriteName = HenchTeamDataTable.Singleton.PVPTeamData.Member[0].GetThumbnailID();
			}
			else
			{
				UISprite avatar = GetUISprite("sprite_userAvatar");
				avatar.atlas = AssetBundleManager.Singleton.GetUIAtlas(HenchUserData.GetThumbnailID(HenchTeamDataTable.Singleton.CurTeamData.Member[0].HenchID));
				avatar.spriteName = HenchTeamDataTable.Singleton.CurTeamData.Member[0].GetThumbnailID();
			}
		}
	}


#endregion

#region Static Variables

	/// <summary>
	/// Set by the first instance that runs Init; any later Init call logs a warning and stops.
	/// </summary>
	private static UIHUD mySingleton;

	/// <summary>
	/// Refers to this same component once Init has run; ShowButtons treats null as meaning Init has
	/// not run yet.
	/// </summary>
	private UIWindow myWindow;
	/// <summary>
	/// Component register for this layer, through which button clicks reach OnButtonClick.
	/// </summary>
	private UICompRegister myUIRegiter;


#endregion

#region Static Public Property Methods

	public static UIHUD Singleton
	{
		get { return mySingleton; }
	}

#endregion

#region MonoBehaviours

	/// <summary>
	/// Chooses the starting layout from the screen. Town shows only the option button, Arena only
	/// the back button, and any other screen or a missing ScreenManager shows back and town. In
	/// Arena, for example, the flags go from the defaults (back off, town off, option on) to (on,
	/// off, off), which matches the first case in ShowButtons and plays clip 0 forward.
	/// </summary>
	public override void Start() { base.Start();
		
		Init();

		// Status Of BackButton and TownButton
		if (ScreenManager.Singleton != null)
		{
			if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
				ShowButtons(false, false, true);
			else if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Arena)
				ShowButtons(true, false, false);
			else
				ShowButtons(true, true, false);
		}
		else
			ShowButtons(true, true, false);

		// Values are drawn only after the coroutine sees that loading is complete.
		StartCoroutine(WaitForLoadData());
	}

	public override void Update() { base.Update();

		// While a purchase request is pending, the Escape key is ignored.
		if (myIsWaitingNetwork) return;

		// Escape stands for the Android back key. If the back button is shown and no blocking
		// popup is open, it clicks the back button, or shows a notice when the tutorial forbids
		// that. If the back button is hidden and no blocking popup is open, it offers to quit the
		// game.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (myIsShowingBackButton && IsOkToAndroidPushBackButton)
			{
				if (MainTutorialManager.IsOkToUseAndroidBackButton) 
					OnButtonClick(GetUI_HUDMain().GetUIButton("button_back"));
				else
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else if (!myIsShowingBackButton && IsOkToAndroidPushBackButtonWithoutCheckingBackButtonCollider)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("17_DESCRIPTION", "MESSAGEBOX"), new UIMessagebox.OnMessageboxButtonClicked(GameManager.Singleton.OnQuitGame), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"), "No", true);
			}
		}
	}

	/// <summary>
	/// Removes the update handler so that player data changes no longer call into this destroyed
	/// HUD.
	/// </summary>
	private void OnDestroy()
	{
		if (UserDataTable.Singleton != null && UserDataTable.Singleton.Player != null)
			UserDataTable.Singleton.Player.OnUpateUserData -= OnUpdateUserInfo;
	}

	IEnumerator WaitForLoadData()
	{
		// Polls every 0.01 seconds until the network layer reports that loading is complete.
		while (!NetworkComm.Singleton.IsCompletedToLoad)
			yield return new WaitForSeconds(0.01f);

		if (UserDataTable.Singleton != null && UserDataTable.Singleton.Player != null)
		{
			// Removing before adding keeps a single subscription even if this coroutine runs more
			// than once.
			UserDataTable.Singleton.Player.OnUpateUserData -= OnUpdateUserInfo;
			UserDataTable.Singleton.Player.OnUpateUserData += OnUpdateUserInfo;
		}

		UpdateValues(true);
	}

#endregion

#region Work Methods

	/// <summary>
	/// Looks up the HUD by the window name UIMainHUD rather than through the singleton. It returns
	/// null when no such window exists, or whatever GetComponent returns when the object has no
	/// UIHUD.
	/// </summary>
	public static UIHUD GetUI_HUDMain()
	{
		GameObject obj = GetWindowGameObjectWithName("UIMainHUD");

		if (obj != null)
			return obj.GetComponent<UIHUD>();
		return null;
	}

#region Work Methods - Updating

	/// <summary>
	/// Plays a clip at double speed. Forward starts at time 0; reverse sets speed to -2 and starts
	/// at the clip's end, so the clip runs back to its start. A 1-second clip takes 0.5 seconds in
	/// either direction.
	/// </summary>
	private void PlayAnimWithDirection(string clipName, bool forward = true)
	{
		if (forward)
		{
			myMenuAnimation[clipName].speed = 2.0F;
			myMenuAnimation[clipName].time = 0.0F;
		}
		else
		{
			myMenuAnimation[clipName].speed = -2.0F;
			myMenuAnimation[clipName].time = myMenuAnimation[clipName].length;
		}

		myMenuAnimation.Play(clipName);
	}

	/// <summary>
	/// Moves the back, town and option buttons to a new layout. Each of the twelve listed
	/// transitions plays one of six clips, forward for one direction and reversed for the opposite.
	/// For example, option-only to back-only plays clip 0 forward, and back-only to option-only
	/// plays it reversed. Any other change, including no change, plays nothing, but the flags are
	/// still updated.
	/// </summary>
	public void ShowButtons(bool showBackButton, bool showTownButton, bool showOptionButton)
	{
		// Lets ShowButtons be called before Start, because it needs the myMenuAnimation reference
		// that Init sets.
		if (myWindow == null) Init();

		if (!myIsShowingBackButton && !myIsShowingTownButton && myIsShowingOptionButton && showBackButton && !showTownButton && !showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[0].name, true);
		}
		else if (myIsShowingBackButton && !myIsShowingTownButton && !myIsShowingOptionButton && !showBackButton && !showTownButton && showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[0].name, false);
		}
		else if (!myIsShowingBackButton && !myIsShowingTownButton && myIsShowingOptionButton && showBackButton && !showTownButton && showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[1].name, true);
		}
		else if (myIsShowingBackButton && !myIsShowingTownButton && myIsShowingOptionButton && !showBackButton && !showTownButton && showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[1].name, false);
		}
		else if (myIsShowingBackButton && myIsShowingTownButton && !myIsShowingOptionButton && showBackButton && !showTownButton && !showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[2].name, true);
		}
		else if (myIsShowingBackButton && !myIsShowingTownButton && !myIsShowingOptionButton && showBackButton && showTownButton && !showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[2].name, false);
		}
		else if (myIsShowingBackButton && myIsShowingTownButton && !myIsShowingOptionButton && !showBackButton && !showTownButton && showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[3].name, true);
		}
		else if (!myIsShowingBackButton && !myIsShowingTownButton && myIsShowingOptionButton && showBackButton && showTownButton && !showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[3].name, false);
		}
		else if (myIsShowingBackButton && !myIsShowingTownButton && myIsShowingOptionButton && showBackButton && !showTownButton && !showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[4].name, true);
		}
		else if (myIsShowingBackButton && !myIsShowingTownButton && !myIsShowingOptionButton && showBackButton && !showTownButton && showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[4].name, false);
		}
		else if (myIsShowingBackButton && !myIsShowingTownButton && myIsShowingOptionButton && showBackButton && showTownButton && !showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[5].name, true);
		}
		else if (myIsShowingBackButton && myIsShowingTownButton && !myIsShowingOptionButton && showBackButton && !showTownButton && showOptionButton)
		{
			PlayAnimWithDirection(MenuAnimClip[5].name, false);
		}

		// Flags are stored after the comparison, so the next call sees this layout as its starting
		// state.
		myIsShowingBackButton = showBackButton;
		myIsShowingTownButton = showTownButton;
		myIsShowingOptionButton = showOptionButton;
	}

	#endregion

	public UIWindow GetUIWindow() { return myWindow; }

	/// <summary>
	/// Only the first call sets the singleton and the Animation reference. Any later call,
	/// including a second call on the same instance, logs a warning and returns before the window
	/// and click wiring below.
	/// </summary>
	private void Init()
	{
		if (mySingleton == null)
		{
			mySingleton = this;

			myMenuAnimation = GetComponent<Animation>();

			myIsPVPMode = false;
		}
		else
		{
			ZENTATROLogger.Log("Try to init again", ZENTATROLogger.LEVEL.WARNING);
			return;
		}

		if(myWindow == null) 
		{
			myWindow = this;
			// The window change callback refreshes the displayed values.
			myWindow.OnWindowChange = UpdateValues;
		}

		
		if (myUIRegiter == null) 
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			// All button clicks in this layer are routed to OnButtonClick.
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
		}
	}

	/// <summary>
	/// Refreshes from the global player record and does nothing when the table or the player is
	/// missing.
	/// </summary>
	public void UpdateValues(bool isOpening)
	{
		if (UserDataTable.Singleton == null || UserDataTable.Singleton.Player == null) return;
		
		OnUpdateUserInfo(UserDataTable.Singleton.Player);
	}

	/// <summary>
	/// Central refresh, and also the handler for the player's update event. It stores the player
	/// first, because the experience and stamina updates read myPlayerData. Then it updates avatar,
	/// name, experience and stamina, and writes gems and coins straight to their labels without a
	/// tween.
	/// </summary>
	public void OnUpdateUserInfo(UserData user)
	{
		myPlayerData = user;

		UpdatePlayerBasicInfo();
		UpdatePlayerExp();
		UpdateStamina();

		myWindow.GetUILabel("label_premiumCoin").text = user.Gems.ToString();
		myWindow.GetUILabel("label_basicCoin").text = user.Coins.ToString();
	}

	public void UpdatePlayerBasicInfo()
	{
		if (UserDataTable.Singleton.Player == null) return;

		UISprite avatar = GetUISprite("sprite_userAvatar");
		// When the team has no first member, a fixed sprite name is set in the avatar's current
		// atlas.
		if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) == null) 
		{
			avatar.spriteName = "0000";
		} 
		else 
		{
			avatar.atlas = AssetBundleManager.Singleton.GetUIAtlas(HenchUserData.GetThumbnailID(HenchTeamDataTable.Singleton.CurTeamData.Member[0].HenchID));
			avatar.spriteName = HenchTeamDataTable.Singleton.CurTeamData.Member[0].GetThumbnailID();
		}

		
		// The name label is rewritten only when it differs from the player's name.
		if (!myWindow.GetUILabel("label_playerName").text.Equals(UserDataTable.Singleton.Player.Name))
		{
			myWindow.GetUILabel("label_playerName").text = UserDataTable.Singleton.Player.Name;
			
			myPlayerData = UserDataTable.Singleton.Player;
		}
	}

	private void UpdatePlayerExp()
	{
		if (myPlayerData == null) return;
		
		myWindow.GetUILabel("label_level").text = myPlayerData.Level.ToString();
		// The percentage is floored. 30 of 120 experience gives 0.25 and shows 25%, and 119 of 120
		// shows 99% rather than 100%.
		myWindow.GetUILabel("label_exp").text = Mathf.FloorToInt(((float)myPlayerData.ExperienceStartFromZero / (float)myPlayerData.EndExperienceStartFromZero) * 100.0f).ToString() + "%";

		UIProgressBar pb = myWindow.GetUIProgressbar("progressbar_playerExp");
		// The bar uses the same ratio as the label, unfloored.
		pb.value = (float)myPlayerData.ExperienceStartFromZero / (float)myPlayerData.EndExperienceStartFromZero;
	}

	public void UpdateStamina()
	{
		if (myPlayerData == null) return;
		
		int basicStamina = myPlayerData.Stamina;
		int basicMaxStamina = myPlayerData.MaxStamina;
		myWindow.GetUILabel("label_staminaBalance").text = basicStamina + "/" + basicMaxStamina;
		
		// Below the maximum, the bar shows the fill ratio (30 of 60 gives 0.5) and a repeating
		// timer starts updating the countdown label. At or above the maximum, the timer is
		// cancelled, the label is cleared and the bar is set to full.
		if (basicStamina < basicMaxStamina)
		{
			UIProgressBar basicStaminaBar = myWindow.GetUIProgressbar("progressbar_staminaTimer");
			basicStaminaBar.value = ((float)basicStamina / (float)basicMaxStamina);

			// The timer first fires after one second and then every second, calling
			// UpdateStaminaTimer by name.
			InvokeRepeating("UpdateStaminaTimer", 1.0f, 1.0f);
		}
		else
		{
			CancelInvoke("UpdateStaminaTimer");
			myWindow.GetUILabel("label_staminaTimer").text = string.Empty;

			UIProgressBar basicStaminaBar = myWindow.GetUIProgressbar("progressbar_staminaTimer");
			basicStaminaBar.value = 1.0f;
		}

		// PVP stamina follows the same rules with its own labels, bar and timer method.
		int pvpStamina = myPlayerData.PVPStamina;
		int pvpMaxStamina = myPlayerData.MaxPVPStamina;
		myWindow.GetUILabel("label_pvpStaminaBalance").text = pvpStamina + "/" + pvpMaxStamina;

		if (pvpStamina < pvpMaxStamina)
		{
			UIProgressBar pvpStaminaBar = myWindow.GetUIProgressbar("progressbar_pvpStaminaTimer");
			pvpStaminaBar.value = ((float)pvpStamina / (float)pvpMaxStamina);

			InvokeRepeating("UpdatePVPStaminaTimer", 1.0f, 1.0f);
		}
		else
		{
			CancelInvoke("UpdatePVPStaminaTimer");
			myWindow.GetUILabel("label_pvpStaminaTimer").text = string.Empty;

			UIProgressBar pvpStaminaBar = myWindow.GetUIProgressbar("progressbar_pvpStaminaTimer");
			pvpStaminaBar.value = 1.0f;
		}
	}

	/// <summary>
	/// Runs once per second while stamina is below its maximum. It stops itself when stamina
	/// reaches the maximum or the remaining time rounds to zero or less. Otherwise it shows the
	/// rounded seconds as minutes and seconds: 125.4 seconds rounds to 125 and shows 02:05.
	/// </summary>
	private void UpdateStaminaTimer()
	{
		int basicStamina = myPlayerData.Stamina;
		int basicMaxStamina = myPlayerData.MaxStamina;
		if (basicStamina >= basicMaxStamina)
		{
			CancelInvoke("UpdateStaminaTimer");
			return;
		}

		int sec = Mathf.RoundToInt(SystemConfig.GetRemainTimeToUpdateStamina());
		if (sec <= 0)
		{
			CancelInvoke("UpdateStaminaTimer");
			return;
		}
		// Minutes are not capped, so 3700 seconds shows 61:40.
		int min = (int)(sec / 60);
		sec %= 60;
		
		myWindow.GetUILabel("label_staminaTimer").text = min.ToString("D2") + ":" + sec.ToString("D2"); ;
	}

	/// <summary>
	/// Same countdown as UpdateStaminaTimer, for PVP stamina, with its own remaining-time source
	/// and label.
	/// </summary>
	private void UpdatePVPStaminaTimer()
	{
		int pvpStamina = myPlayerData.PVPStamina;
		int pvpMaxStamina = myPlayerData.MaxPVPStamina;

		if (pvpStamina >= pvpMaxStamina)
		{
			CancelInvoke("UpdatePVPStaminaTimer");
			return;
		}

		int sec = Mathf.RoundToInt(SystemConfig.GetRemainTimeToUpdatePVPStamina());
		if (sec <= 0)
		{
			CancelInvoke("UpdatePVPStaminaTimer");
			return;
		}
		int min = (int)(sec / 60);
		sec %= 60;

		myWindow.GetUILabel("label_pvpStaminaTimer").text = min.ToString("D2") + ":" + sec.ToString("D2"); ;
	}

	/// <summary>
	/// Animates the coin label from the number currently shown to the player's Coins over 0.5
	/// seconds with an ease-out curve. The start value is parsed from the label text, which
	/// OnUpdateUserInfo and the tween callback write as plain integers.
	/// </summary>
	public void UpdateBasicCoin()
	{
		if (myPlayerData == null) return;

		currentBasicCoinValue = int.Parse(myWindow.GetUILabel("label_basicCoin").text);

		// iTween reports each intermediate value by calling the named method on this game object,
		// so the callback is given by name as a string.
		iTween.ValueTo(myWindow.GetUILabel("label_basicCoin").gameObject, iTween.Hash("from", currentBasicCoinValue,
		                                                                                    "to", myPlayerData.Coins,
		                                                                                    "time", 0.5f,
		                                                                                    "onupdatetarget", gameObject,
		                                                                                    "onupdate", "tweenBasicCoinOnUpdateCallBack",
		                                                                                    "easetype", iTween.EaseType.easeOutQuad));
	}

	// C# Type TweenCallBack is not supported in iTween
	private void tweenBasicCoinOnUpdateCallBack(int newValue)
	{
		// Keeps the field and the label in step with the tween.
		currentBasicCoinValue = newValue;
		myWindow.GetUILabel("label_basicCoin").text = currentBasicCoinValue.ToString();
	}

	/// <summary>
	/// Same tween as UpdateBasicCoin, applied to the gem label and Gems.
	/// </summary>
	public void UpdatePremiumCoin() 
	{
		if (myPlayerData == null) return;
		
		currentPremiumCoinValue = int.Parse(myWindow.GetUILabel("label_premiumCoin").text);
		
		iTween.ValueTo(myWindow.GetUILabel("label_premiumCoin").gameObject, iTween.Hash("from", currentPremiumCoinValue,
		                                                                                    "to", myPlayerData.Gems,
		                                                                                    "time", 0.5f,
		                                                                                    "onupdatetarget", gameObject,
		                                                                                    "onupdate", "tweenPremiumCoinOnUpdateCallBack",
		                                                                                    "easetype", iTween.EaseType.easeOutQuad));
	}
	
	// C# Type TweenCallBack is not supported in iTween
	private void tweenPremiumCoinOnUpdateCallBack(int newValue)
	{
		currentPremiumCoinValue = newValue;
		myWindow.GetUILabel("label_premiumCoin").text = currentPremiumCoinValue.ToString();
	}

#endregion

#region Work Methods - On Button Clicked

	/// <summary>
	/// Entry point for clicks. A click is dropped while the window is closed, a purchase is
	/// pending, ScreenManager is missing, or the tutorial manager rejects the button. Otherwise at
	/// most one branch runs, the one for the matching button.
	/// </summary>
	private void OnButtonClick(UIButton button)
	{
		if (!myWindow.IsOpened) return;

		if (myIsWaitingNetwork) return;

		if (ScreenManager.Singleton == null) return;
		
		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button)) 
			return;

		// Looked up once here because both the back and the town branches test or close these
		// windows.
		UIWindow uiFriendHench = UIWindow.GetUIWindowWithName("UIFriendHench");
		UIWindow uiQuestLog = UIWindow.GetUIWindowWithName("UIQuestLog");
		UIWindow uiBattleHelper = UIWindow.GetUIWindowWithName("UIBattleHelper");
		UIWindow uiDaily = UIWindow.GetUIWindowWithName("UIDailyMission");
		

		if (button == myWindow.GetUIButton("button_addStamina"))
		{
			// Nothing is offered when stamina is already full. The price shown comes from the
			// first STAMINA store entry, which is read again when the purchase is confirmed and
			// when it succeeds.
			int remainingStamina = myPlayerData.MaxStamina - myPlayerData.Stamina;
			if (remainingStamina <= 0) return;

			StoreData[] staminaPackages = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
			int price = staminaPackages[0].CostGem;

			UIWindow.ShowMessagebox(LocalizeUILabel.Get("47_DESCRIPTION", "MESSAGEBOX"), "icon_gemBig", new UIMessagebox.OnMessageboxButtonClicked(OnMessageboxPurchaseStaminaButtonClicked), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), (string.Format(LocalizeUILabel.Get("47_YES", "MESSAGEBOX"), price)), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
		}
		else if (button == myWindow.GetUIButton("button_addPVPStamina"))
		{
			int remainingStamina = myPlayerData.MaxPVPStamina - myPlayerData.PVPStamina;
			if (remainingStamina <= 0) return;
			
			StoreData[] staminaPackages = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.PVPSTAMINA);
			int price = staminaPackages[0].CostGem;
			
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("48_DESCRIPTION", "MESSAGEBOX"), "icon_gemBig", new UIMessagebox.OnMessageboxButtonClicked(OnMessageboxPurchasePVPStaminaButtonClicked), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), (string.Format(LocalizeUILabel.Get("48_YES" , "MESSAGEBOX"), price)), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
		}
		else if (button == myWindow.GetUIButton("button_addPremiumCoin"))
		{
			// Skipped while the store is in its buy window.
			if (UIStore.GetUIStore().IsBuyWindow) return;
			
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("49_DESCRIPTION", "MESSAGEBOX"), new UIMessagebox.OnMessageboxButtonClicked(OnMessageboxPurchasePremiumCoinButtonClicked), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("49_YES", "MESSAGEBOX"), LocalizeUILabel.Get("49_NO", "MESSAGEBOX"), true);
		}
		else if (button == myWindow.GetUIButton("button_addBasicCoin"))
		{
			if (UIStore.GetUIStore().IsBuyWindow) return;
			
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("50_DESCRIPTION", "MESSAGEBOX"), new UIMessagebox.OnMessageboxButtonClicked(OnMessageboxPurchaseBasicCoinButtonClicked), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("50_YES", "MESSAGEBOX"), LocalizeUILabel.Get("50_NO", "MESSAGEBOX"), true);
		}
		else if (button == myWindow.GetUIButton("button_back"))
		{
			// Back is ignored while a game piece is moving or while any of the three slot machines
			// has not completed.
			if (ScreenManager.Singleton.IsHenchGamePieceMoving) return;
			if (!UIRandomMix.GetUI_RandomMix().slotMachine.isCompelete ||
			    !UIFormulaMix.GetUI_FormulaMix().slotMachine.isCompelete ||
			    !UIEvolve.GetUI_Evolve().slotMachine.isCompelete) return;
			
			// Preventing multy tab for UIInfo
			UIWindow uiInfoDetail = UIWindow.GetUIWindowWithName("UIHenchInfo");
			UIWindow uiStable = UIWindow.GetUIWindowWithName("UIStable");
			UIWindow uiFuseSelector = UIWindow.GetUIWindowWithName("UIFuseHenchSelector");
			UIWindow uiMixRecipe = UIWindow.GetUIWindowWithName("UIMixRecipe");
			UIWindow uiEvolveRecipe = UIWindow.GetUIWindowWithName("UIEvolveRecipe");
			UIStore uiStore = UIStore.GetUIStore();
			UIWindow uiFriendHenchInfo = UIWindow.GetUIWindowWithName("UIFriendHenchInfo");
			UIWindow uiOption = UIWindow.GetUIWindowWithName("UIOptions");
			UIArena uiArena = UIArena.GetUI_Arena();
			

			// Back is also blocked while the hench info window is open for team setup, while any
			// listed window is open, or while the arena is showing rankings.
			if (uiInfoDetail != null && uiInfoDetail.IsOpened && ((UIHenchInfo)uiInfoDetail).WindowFor == UIHenchInfo.UIHenchInfoFor.FOR_TEAMSETUP)
				return;
			if ((uiStable != null && uiStable.IsOpened) || (uiFuseSelector != null && uiFuseSelector.IsOpened) || (uiMixRecipe != null && uiMixRecipe.IsOpened) || (uiEvolveRecipe != null && uiEvolveRecipe.IsOpened) ||
				uiFriendHenchInfo != null && uiFriendHenchInfo.IsOpened || uiStore != null && uiStore.IsOpened || uiQuestLog != null && uiQuestLog.IsOpened ||
				uiOption != null && uiOption.IsOpened || (uiArena != null && uiArena.IsViewRanking) || (uiDaily != null && uiDaily.IsOpened) || (uiQuestLog != null && uiQuestLog.IsOpened)  || (uiBattleHelper != null && uiBattleHelper.IsOpened))
				return;

			// Checking for persistent windows
			UIWindow uiFriends = UIWindow.GetUIWindowWithName("UIFriends");
			UIWindow uiMail = UIWindow.GetUIWindowWithName("UIMail");
			UIWindow uiEvent = UIWindow.GetUIWindowWithName("UIEvent");
			// When friends, mail, event or arena is open together with the navigation window, back
			// does nothing.
			if ((uiFriends != null && uiFriends.IsOpened) || (uiMail != null && uiMail.IsOpened) || (uiEvent != null && uiEvent.IsOpened) || (uiArena != null && uiArena.IsOpened))
			{
				if(UINavigation.Singleton.IsOpened)
					return;
			}

			// An open friend hench window is closed and takes the whole back press; the screen
			// does not change.
			if (uiFriendHench != null && uiFriendHench.IsOpened)
			{
				uiFriendHench.Close();
				
				if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
					ShowButtons(false, false, true);
			}
			else
			{
				UIWindow uiSidebar = UIWindow.GetUIWindowWithName("UISidebar");
				// In every other case the sidebar opens before the screen-specific step.
				uiSidebar.Open(false);
				
				// World map goes back to town; zone screens go back to the world map; a sub zone
				// returns to whatever screen came before it. This relies on the Screen enum order,
				// with DragonZone through SpecialZone being contiguous.
				if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.WorldMap)
				{
					// From the world map, back is ignored while navigation is open. Otherwise it
					// switches to town, shows only the option button and opens the town windows.
					if (UINavigation.Singleton.IsOpened) return;
					ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Town, null, true);
					ShowButtons(false, false, true);
					
					OpenUIsForTown();
				}
				else if (ScreenManager.Singleton.currentScreen >= ScreenManager.Screen.DragonZone && ScreenManager.Singleton.currentScreen <= ScreenManager.Screen.SpecialZone)
				{
					ScreenManager.Singleton.changeScreen(ScreenManager.Screen.WorldMap, null, true);
				}
				else if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.SubZone)
				{
					ScreenManager.Singleton.changeScreen(ScreenManager.Singleton.previousScreen, null, true);
				}
				else if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
				{
					ShowButtons(false, false, true);
				}
				else if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.HenchCampus)
				{
					ShowButtons(true, false, true);
				}
			}
		}
		else if (button == myWindow.GetUIButton("button_townMap"))
		{
			// The town button uses the same moving-piece and slot machine guards as back, then
			// closes the detail windows and goes to town.
			if (ScreenManager.Singleton.IsHenchGamePieceMoving) return;
			if (!UIRandomMix.GetUI_RandomMix().slotMachine.isCompelete ||
			    !UIFormulaMix.GetUI_FormulaMix().slotMachine.isCompelete ||
			    !UIEvolve.GetUI_Evolve().slotMachine.isCompelete) return;
			
			// Close All Detail Info
			if (uiFriendHench != null && uiFriendHench.IsOpened) uiFriendHench.Close();
			if (uiQuestLog != null && uiQuestLog.IsOpened) uiQuestLog.Close();
			if (uiBattleHelper != null && uiBattleHelper.IsOpened) uiBattleHelper.Close();
			if (uiDaily != null && uiDaily.IsOpened) uiDaily.Close();
			
			ZENTATROLogger.Log("Button TownMap: Cur: " + ScreenManager.Singleton.currentScreen.ToString() + " : Pre: " + ScreenManager.Singleton.previousScreen.ToString(), ZENTATROLogger.LEVEL.DEBUG);
			
			// When already in town, only the windows and the button layout are reset.
			if (ScreenManager.Singleton.currentScreen != ScreenManager.Screen.Town)
				ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Town, null, true);
			
			OpenUIsForTown();
			ShowButtons(false, false, true);
		}
		else if (button == GetUIButton("button_option"))
		{
			if (ScreenManager.Singleton.IsHenchGamePieceMoving) return;
			UIOptions.OpenUIForOptions();
		}
		else if (button == GetUIButton("button_changeName"))
		{
			UINoticeNicknameInput.IsForConversionProcess = false;
			UIWindow.GetUIWindowWithName("UINoticeNicknameInput").Open(true);	
		}
	}

	/// <summary>
	/// Confirms a stamina purchase. It reads the price again, and if the player's gems fall short
	/// it offers the store and sends no request. Otherwise it sets the wait flag before sending the
	/// request, so clicks stay blocked until a callback arrives.
	/// </summary>
	private void OnMessageboxPurchaseStaminaButtonClicked(bool isYes)
	{
		if (isYes)
		{
			StoreData[] staminaPackages = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
			int price = staminaPackages[0].CostGem;
			
			if (myPlayerData.Gems < price)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughGem), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
				return;
			}

			myIsWaitingNetwork = true;

			JaltaTo.ClientNetwork.PURCHASE_STAMINA(this);
		}
	}

	private void OnMessageboxPurchasePVPStaminaButtonClicked(bool isYes)
	{
		if (isYes)
		{
			StoreData[] staminaPackages = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.PVPSTAMINA);
			int price = staminaPackages[0].CostGem;
			
			if (myPlayerData.Gems < price)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughGem), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
				return;
			}

			myIsWaitingNetwork = true;

			JaltaTo.ClientNetwork.PURCHASE_PVPSTAMINA(this);
		}
	}

	/// <summary>
	/// Passed to the store as its second argument. It is true on the Stable, Fusion, RandomMix,
	/// FormulaMix or Evolve screen, on any screen ordered at or before SubZone in the enum, or
	/// while any of the listed windows is open.
	/// </summary>
	private bool IsOtherUIOpened
	{
		get { return (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Stable || // to Stable
		    ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Fusion ||           // to Fusion
		    ScreenManager.Singleton.currentScreen == ScreenManager.Screen.RandomMix ||        // to RandomMix
		    ScreenManager.Singleton.currentScreen == ScreenManager.Screen.FormulaMix ||       // to FormulaMix
		    ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Evolve ||
				
			UIWindow.GetUIWindowWithName("UIOptions").IsOpened ||                             // to Options
			UIWindow.GetUIWindowWithName("UIMail").IsOpened ||                                // to Mail
			UIWindow.GetUIWindowWithName("UIArena").IsOpened ||								  // to Arena
			UIWindow.GetUIWindowWithName("UIEvent").IsOpened ||                               // to Event
			UIWindow.GetUIWindowWithName("UIFriends").IsOpened ||                              // to Friends
			UIWindow.GetUIWindowWithName("UIQuestLog").IsOpened ||                            // to QuestLog
			UIWindow.GetUIWindowWithName("UIDailyMission").IsOpened ||
			UIWindow.GetUIWindowWithName("UIBattleHelper").IsOpened ||
			ScreenManager.Singleton.currentScreen <= ScreenManager.Screen.SubZone);
		}
	}
	
	/// <summary>
	/// When accepted, both the gem-shortage prompt and the gem button open the store with the GEM
	/// transaction type.
	/// </summary>
	private void OnNotEnoughGem(bool isYes)
	{
		if (isYes) UIStore.OpenUIForStore(UIStore.TransactionType.GEM, IsOtherUIOpened);
	}

	private void OnMessageboxPurchasePremiumCoinButtonClicked(bool isYes)
	{
		if (isYes) UIStore.OpenUIForStore(UIStore.TransactionType.GEM, IsOtherUIOpened);
	}
	
	private void OnMessageboxPurchaseBasicCoinButtonClicked(bool isYes)
	{
		if (isYes) UIStore.OpenUIForStore(UIStore.TransactionType.COIN, IsOtherUIOpened);
	}

	/// <summary>
	/// Opens the sidebar, the navigation window in town mode and the hench view in town view,
	/// logging a warning for each of them that does not exist. If navigation is already open, it
	/// only switches on the town menu flag instead of opening it again.
	/// </summary>
	public static void OpenUIsForTown()
	{
		if (UIWindow.GetUIWindowWithName("UISidebar") != null)
			UIWindow.GetUIWindowWithName("UISidebar").Open(false);
		else
			ZENTATROLogger.Log("UISidebar hasn't been singletonized", ZENTATROLogger.LEVEL.WARNING);

		if (UINavigation.Singleton != null)
		{
			if(UINavigation.Singleton.IsOpened)
			{
				if(!UINavigation.Singleton.ShowingTownMenu) 
				{
					UINavigation.Singleton.ShowingTownMenu = true;
				}
			}
			else
				UINavigation.Singleton.OpenForTown();
		}
		else
			ZENTATROLogger.Log("UINavigation hasn't been singletonized", ZENTATROLogger.LEVEL.WARNING);

		if (UIHenchView.Singleton != null)
		{
			UIHenchView.Singleton.ShowTeamEditButton = true;
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.TOWN_VIEW;
			UIHenchView.Singleton.Open(false); 
		}
		else
			ZENTATROLogger.Log("UIHenchView hasn't been singletonized", ZENTATROLogger.LEVEL.WARNING);
	}

	/// <summary>
	/// Same as OpenUIsForTown, except that navigation always opens in campus mode.
	/// </summary>
	public static void OpenUIsForCampus()
	{
		if (UIWindow.GetUIWindowWithName("UISidebar") != null)
			UIWindow.GetUIWindowWithName("UISidebar").Open(false);
		else
			ZENTATROLogger.Log("UISidebar hasn't been singletonized", ZENTATROLogger.LEVEL.WARNING);
		
		if (UINavigation.Singleton != null) 
			UINavigation.Singleton.OpenForCampus();
		else
			ZENTATROLogger.Log("UINavigation hasn't been singletonized", ZENTATROLogger.LEVEL.WARNING);
		
		if (UIHenchView.Singleton != null) 
		{
			UIHenchView.Singleton.ShowTeamEditButton = true;
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.TOWN_VIEW;
			UIHenchView.Singleton.Open(false); 
		}
		else
			ZENTATROLogger.Log("UIHenchView hasn't been singletonized", ZENTATROLogger.LEVEL.WARNING);
	}

	/// <summary>
	/// Closes navigation and the hench view and leaves the sidebar as it is.
	/// </summary>
	public static void CloseUIsForWorldMap()
	{
		if (UINavigation.Singleton != null) 
			UINavigation.Singleton.Close();
		else
			ZENTATROLogger.Log("UINavigation hasn't been singletonized", ZENTATROLogger.LEVEL.WARNING);
		
		if (UIHenchView.Singleton != null) 
			UIHenchView.Singleton.Close();
		else
			ZENTATROLogger.Log("UIHenchView hasn't been singletonized", ZENTATROLogger.LEVEL.WARNING);
	}

#endregion

#region Public Methods

	/// <summary>
	/// Resolved through GetUI_HUDMain on every read rather than cached.
	/// </summary>
	public UIButton BackButton
	{
		get { return GetUI_HUDMain().GetUIButton("button_back"); }
	}

	public bool IsBackButtonEnabled
	{
		get { return BackButton.collider.enabled; }
	}

	public UIButton TownButton
	{
		get { return GetUI_HUDMain().GetUIButton("button_townMap"); }
	}

	public bool IsTownButtonEnabled
	{
		get { return TownButton.collider.enabled; }
	}

	/// <summary>
	/// True only when the back button's collider is enabled and none of the listed popups is open;
	/// Update checks it before acting on Escape.
	/// </summary>
	public bool IsOkToAndroidPushBackButton
	{
		get { 
			if (!BackButton.collider.enabled) return false;

			if (UIWindow.GetUIWindowWithName("UINoticeStamina").IsOpened ||
				UIWindow.GetUIWindowWithName("UIQuestInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UIQuestReward").IsOpened ||
				UIWindow.GetUIWindowWithName("UIEQuestInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UIQuestDialog").IsOpened ||
				UIWindow.GetUIWindowWithName("UIEventBlock").IsOpened ||
				UIWindow.GetUIWindowWithName("UINetworkBlock").IsOpened ||
				UIWindow.GetUIWindowWithName("UITutorialDialog").IsOpened ||
				UIWindow.GetUIWindowWithName("UINoticeLinkData").IsOpened ||
				UIWindow.GetUIWindowWithName("UINoticeNicknameInput").IsOpened ||
				UIWindow.GetUIWindowWithName("FuseResult").IsOpened ||
				UIWindow.GetUIWindowWithName("MixResult").IsOpened ||
				UIWindow.GetUIWindowWithName("StoreResult").IsOpened ||
				UIWindow.GetUIWindowWithName("UIHenchInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UIFriendHenchInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UILevelUp").IsOpened ||
				UIWindow.GetUIWindowWithName("UIMessagebox").IsOpened ||
				UIWindow.GetUIWindowWithName("UIScrollInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UIDailyRewards").IsOpened ||
				UIWindow.GetUIWindowWithName("UIMessageboxWithClose").IsOpened) return false;
			return true; }
	}

	/// <summary>
	/// Same popup check without the collider test. Update uses it when the back button is hidden,
	/// to decide whether Escape may offer to quit.
	/// </summary>
	public bool IsOkToAndroidPushBackButtonWithoutCheckingBackButtonCollider
	{
		get { 
			if (UIWindow.GetUIWindowWithName("UINoticeStamina").IsOpened ||
				UIWindow.GetUIWindowWithName("UIQuestInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UIQuestReward").IsOpened ||
				UIWindow.GetUIWindowWithName("UIEQuestInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UIQuestDialog").IsOpened ||
				UIWindow.GetUIWindowWithName("UIEventBlock").IsOpened ||
				UIWindow.GetUIWindowWithName("UINetworkBlock").IsOpened ||
				UIWindow.GetUIWindowWithName("UITutorialDialog").IsOpened ||
				UIWindow.GetUIWindowWithName("UINoticeLinkData").IsOpened ||
				UIWindow.GetUIWindowWithName("UINoticeNicknameInput").IsOpened ||
				UIWindow.GetUIWindowWithName("FuseResult").IsOpened ||
				UIWindow.GetUIWindowWithName("MixResult").IsOpened ||
				UIWindow.GetUIWindowWithName("StoreResult").IsOpened ||
				UIWindow.GetUIWindowWithName("UIHenchInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UIFriendHenchInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UILevelUp").IsOpened ||
				UIWindow.GetUIWindowWithName("UIMessagebox").IsOpened ||
				UIWindow.GetUIWindowWithName("UIScrollInfo").IsOpened ||
				UIWindow.GetUIWindowWithName("UIDailyRewards").IsOpened ||
				UIWindow.GetUIWindowWithName("UIMessageboxWithClose").IsOpened) return false;
			return true; }
	}

#endregion

#region JaltaTo

	/// <summary>
	/// Clears the wait flag for any successful call. Stamina purchases are then reported to
	/// analytics with the price of the first store entry and the gem balance held in myPlayerData
	/// at that moment.
	/// </summary>
	public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param=null)
	{
		myIsWaitingNetwork = false;

		if (funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_STAMINA)
		{
			StoreData[] staminaPackages = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
			int price = staminaPackages[0].CostGem;

			AnalyticsManager.Singleton.TrackEventForReliance("Home", new string[] { "Game_Stamina" }, AnalyticsManager.RGACURRENCY.DIAMOND, price.ToString(), myPlayerData.Gems.ToString());
		}
		else if (funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA)
		{
			StoreData[] staminaPackages = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.PVPSTAMINA);
			int price = staminaPackages[0].CostGem;
			
			AnalyticsManager.Singleton.TrackEventForReliance("Home", new string[] { "PVP_Stamina" }, AnalyticsManager.RGACURRENCY.DIAMOND, price.ToString(), myPlayerData.Gems.ToString());
		}
	}
	
	/// <summary>
	/// Only the two purchase calls are handled, and for them the wait flag is cleared. A gem
	/// shortage offers the store, stamina that is already full shows a notice, and any other result
	/// goes to the network reload message box. Failures of other calls leave the flag unchanged.
	/// </summary>
	public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.SUCCESS)
	{
		if (funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_STAMINA || funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA)
		{
			myIsWaitingNetwork = false;
			
			if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughGem), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
			}
			else if (resultCode == JaltaTo.RESULT_CODE.FAIL_ALREADY_MAX)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("81_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
	}

#endregion
}
