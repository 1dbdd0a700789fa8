/*
 * Shows the list of open world boss events, lets the player pick one, and starts a battle or
 * claims its reward through the server. GenerateList builds one toggle per boss, and
 * OnCheckboxClick matches it back to its data by the toggle's name. Clicks and the Escape key go
 * through OnButtonClick. Server replies come back to OnSuccessfulCall or OnFailedCall, keyed by
 * FUNC_ID. The myIsWaitingNetwork flag is set before each request and blocks input until a reply
 * or a cleanup step clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;

/// <summary>
/// Acts as its own network caller: each ClientNetwork request is passed this instance, and its
/// result arrives in OnSuccessfulCall or OnFailedCall.
/// </summary>
public class UIEvent : UIWindow, JaltaTo.NetworkCaller
{
	public UIGrid GridEvent = null;
	public GameObject PrefabEvent = null;
	public UI3DHenchView myHenchView = null;
	public RewardGridSetter rewardGridSetter = null;
	
	public GameObject EventDesc = null;
	public GameObject EventDescEmpty = null;
	
	/// <summary>
	/// Set to this instance in Init, so window open and close changes go to UpdateValues.
	/// </summary>
	private UIWindow myWindow = null;
	private UICompRegister myUIRegister = null;
	private Vector3 originalEventGridPosition = Vector3.zero;
	/// <summary>
	/// The list holds the opened bosses in grid order. The dictionary maps each toggle's GameObject
	/// name to the same boss.
	/// </summary>
	private List<WorldBossData> myWorldBossDataList = null;
	private Dictionary<string, WorldBossData> myWorldBossDataDictionary = null;
	
	/// <summary>
	/// Boss shown in the detail panel. Null until a toggle is clicked, and cleared again when the
	/// window closes or a reward arrives.
	/// </summary>
	private WorldBossData Selected = null;
	/// <summary>
	/// Reward henches still to be shown, taken from the front (first in, first out).
	/// </summary>
	private List<HenchUserData> myRewardedHenchList = new List<HenchUserData>();
	
	/// <summary>
	/// Decides what button_Fight does. It stays INVAILD, which makes the button do nothing, until a
	/// boss has been selected.
	/// </summary>
	private BUTTONSTATE buttonState = BUTTONSTATE.INVAILD;
	
	/// <summary>
	/// While true, Update, OnButtonClick and OnCheckboxClick ignore input so that a second request
	/// cannot be sent.
	/// </summary>
	private bool myIsWaitingNetwork = false;
	/// <summary>
	/// Assigned only when a reward causes a level-up. The FN_ID_GET_USER reply reads it later to
	/// pick the popups.
	/// </summary>
	private NetworkComm.EncounterReward myStoredRewardData;
	
	private enum BUTTONSTATE
	{
		INVAILD,
		FIGHT,
		COLLECT,
		DELETE,
	}
	
	public UIEvent()
	{}
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start();
		
		Init();
	}
	
	private void OnDestroy()
	{}
	
	/// <summary>
	/// The null checks keep repeated calls from hooking the button and checkbox delegates more than
	/// once. The grid's starting position is saved so GenerateList can reset the scroll position.
	/// </summary>
	private void Init ()
	{
		if (myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if (myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
			myUIRegister.SetOnCheckboxClickDelegate(OnCheckboxClick);
		}
		
		originalEventGridPosition = GridEvent.transform.localPosition;
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update();
		
		// Escape handling pauses while a request is pending.
		if (myIsWaitingNetwork)
			return;
		
		if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			// When the tutorial forbids the back button, a notice is shown and the window does not
			// close.
			if (MainTutorialManager.IsOkToUseAndroidBackButton)
			{
				OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back", null));
			}
			else
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null
						, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}
	
	/// <summary>
	/// Opening resets the panel to its empty state and rebuilds the grid. Closing tears down the
	/// grid, the 3D view and the selection, and clears the waiting flag.
	/// </summary>
	private void UpdateValues (bool _isOpening)
	{
		if (_isOpening)
		{
			ShowParentObject(EventDesc, false);
			ShowParentObject(EventDescEmpty, true);
			
			GenerateList();
		}
		else
		{
			UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
			
			myHenchView.ResetInfo();
			
			RemoveAndCleanupUIComp(GridEvent.transform);
			
			if (Selected != null)
				Selected = null;
			
			UINavigation.Singleton.UpdateNew();
			
			myIsWaitingNetwork = false;
		}
	}
	
	/// <summary>
	/// Input is ignored while the window is closed, while a request is pending, or while the store
	/// window is open.
	/// </summary>
	private void OnButtonClick (UIButton _button)
	{
		if (!myWindow.IsOpened || myIsWaitingNetwork || UIStore.GetUIStore().IsOpened)
			return;
		
		if (GetUIButton("button_Fight", null) == _button)
		{
			if (buttonState == BUTTONSTATE.INVAILD)
			{
				return;
			}
			else if (buttonState == BUTTONSTATE.FIGHT)
			{
				// With enough stamina, the battle is not started directly. The coroutine first
				// waits for any stamina sync already in progress.
				if (UserDataTable.Singleton.Player.Stamina >= Selected.CostStamina)
				{
					myIsWaitingNetwork = true;
					
					OpenNetworkBlock();
					
					StartCoroutine(WaitingForFinishToUpdateStamina());
				}
				else if (UserDataTable.Singleton.Player.Stamina < Selected.CostStamina)
				{
					// The first STAMINA store entry sets the gem price shown in the purchase
					// prompt.
					int PriceStaminaGem = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA)[0].CostGem;
					UIWindow.ShowMessagebox(LocalizeUILabel.Get("15_DESCRIPTION", "MESSAGEBOX"), "icon_gemBig", OnNotEnoughStamina
						, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), string.Format(LocalizeUILabel.Get("15_YES", "MESSAGEBOX"), PriceStaminaGem), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
				}
			}
			else if (buttonState == BUTTONSTATE.COLLECT)
			{
				// COLLECT sends the reward request for the selected boss.
				myIsWaitingNetwork = true;
				
				OpenNetworkBlock();
				
				ClientNetwork.GET_WORLDBOSS_REWARD(this, Selected.ID);
			}
			else if (buttonState == BUTTONSTATE.DELETE)
			{
				// DELETE sends the same reward request as COLLECT. The reply goes through the same
				// FN_ID_GET_WORLDBOSS_REWARD handling.
				myIsWaitingNetwork = true;
				
				OpenNetworkBlock();
				
				ClientNetwork.GET_WORLDBOSS_REWARD(this, Selected.ID);
			}
		}
		else if (_button == UIHUD.GetUI_HUDMain().GetUIButton("button_back", null))
		{
			// Back restores the town UI, closes this window and asks for the main-menu ad.
			UIHUD.OpenUIsForTown();
			myWindow.Close();
			
			AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.MAIN_MENU);
		}
	}
	
	/// <summary>
	/// Toggles whose name is not in the dictionary are skipped. Clicking the boss that is already
	/// selected does nothing, so the panel and timer are not reset.
	/// </summary>
	private void OnCheckboxClick (UIToggle _checkbox)
	{
		if (!myWindow.IsOpened || myIsWaitingNetwork)
			return;
		
		if (!myWorldBossDataDictionary.ContainsKey(_checkbox.name))
			return;
		
		if ((Selected != null) && (Selected == myWorldBossDataDictionary[_checkbox.name]))
			return;
			
		Selected = myWorldBossDataDictionary[_checkbox.name];
		
		// The first view clears the boss's new flag and tells the slot it has been read.
		if (Selected.IsNew)
		{
			Selected.IsNew = false;
			_checkbox.gameObject.GetComponent<WorldBossEvent>().setRead();
		}
		
		GetUILabel("Label_Owner", null).text = Selected.DiscoveredUserName;
		// Team member 0 of the boss wave supplies the name, attack value and 3D model.
		GetUILabel("Label_Name", null).text = Selected.Wave.TeamMember[0].Name;
		GetUILabel("Label_HPCount", null).text = Selected.BossMaxHP.ToString ();
		GetUILabel("Label_DMGCount", null).text = Selected.Wave.TeamMember[0].Attack.ToString ();
		
		myHenchView.ChangeHenchInfo(Selected.Wave.TeamMember[0]);

		GetUILabel("Label_TimeLeft", null).text = TimeConverter.TimeConverterStampFromSecond(Selected.LeftTime);
		
		// A finished boss offers Collect if cleared and Delete otherwise. An unfinished one offers
		// Fight.
		if (Selected.IsFinished)
		{
			if (Selected.IsCleared)
			{
				GetUILabel("Label_buttonState", null).text = string.Format("Collect!");
				buttonState = BUTTONSTATE.COLLECT;
			}
			else
			{
				GetUILabel("Label_buttonState", null).text = string.Format("Delete!");
				buttonState = BUTTONSTATE.DELETE;
			}
		}
		else
		{
			GetUILabel("Label_buttonState", null).text = string.Format("Fight!");
			buttonState = BUTTONSTATE.FIGHT;
		}
		
		rewardGridSetter.Reset();
		rewardGridSetter.SetInfo(myWindow, Selected);
		
		// update healthbar progress
		int percent = Selected.BossCurHP * 567 / Selected.BossMaxHP;
		// The bar width scales current HP against max HP up to 567. For example, 50 of 100 HP
		// gives 28350 / 100 = 283 using integer division.
		GetUISprite("sprite_progressbar", null).width = percent;
		
		// For example, 30 of 120 HP gives 25%. Values below zero are clamped to 0.
		int completionPercent = Selected.BossCurHP * 100 / Selected.BossMaxHP;
		if (completionPercent <= 0)
			completionPercent = 0;
		GetUILabel("Label_CompletionPercent", null).text = string.Format("{0}%", completionPercent);
		
		GetUILabel("Label_staminaCount", null).text = Selected.CostStamina.ToString ();
		
		ShowParentObject(EventDesc, true);
		ShowParentObject(EventDescEmpty, false);
		
		// Cancelling first keeps only one repeating timer, even after switching between bosses.
		CancelInvoke("UpdateBossEventInfo");
		InvokeRepeating("UpdateBossEventInfo", 1f, 1f);
	}
	
	/// <summary>
	/// Builds one toggle per opened boss under GridEvent. Each is registered with the UI register
	/// so its clicks reach OnCheckboxClick.
	/// </summary>
	private void GenerateList()
	{
		myWorldBossDataList = new List<WorldBossData>(WorldBossDataTable.Singleton.GetOpenedWorldBossData());
		
		if (myWorldBossDataList == null)
			return;
		
		if (myWorldBossDataDictionary == null)
			myWorldBossDataDictionary = new Dictionary<string, WorldBossData>();
		
		myWorldBossDataDictionary.Clear();
		
		// Puts the grid back at its saved position before new slots are added.
		GridEvent.transform.localPosition = originalEventGridPosition;

		GameObject bossEvent=null;
		WorldBossEvent bossEventLabel=null;
		
		for( int i =0; i< myWorldBossDataList.Count; ++i)
		{
			bossEvent = Instantiate( PrefabEvent ) as GameObject;
			
			// A boss with ID 7 gets the name "checkbox_event_slot7". That name is also its key in
			// the dictionary.
			bossEvent.name = string.Format("checkbox_event_slot{0}", myWorldBossDataList[i].ID);

			bossEvent.transform.parent = GridEvent.transform;
			bossEvent.transform.localPosition = Vector3.zero;
			bossEvent.transform.localScale = Vector3.one;
			
			bossEventLabel = bossEvent.GetComponent<WorldBossEvent>();
			bossEventLabel.setInfo(myWorldBossDataList[i]);
			myUIRegister.RegisterUICheckbox(bossEvent.GetComponent<UIToggle>());
			myWorldBossDataDictionary[bossEvent.name] = myWorldBossDataList[i];
		}
		
		// Lays out the new children after all of them have been added.
		GridEvent.Reposition();
	}
	
	/// <summary>
	/// Runs synchronously up to its first yield when started. The search therefore uses Selected
	/// before the reward handler sets it to null.
	/// </summary>
	private IEnumerator DeleteItemInGrid()
	{
		for (int i = 0; i < GridEvent.transform.childCount; ++i )
		{
			GameObject item = GridEvent.transform.GetChild(i).gameObject;
			WorldBossEvent bossEvent = item.GetComponent<WorldBossEvent>();
			
			if (bossEvent.ID.Equals(Selected.ID))
			{
				Destroy(item);
				break;
			}
		}
		
		// Destroy takes effect at the end of the frame, so the grid is repositioned only after
		// that.
		yield return new WaitForEndOfFrame();
		
		GridEvent.Reposition();
		
		yield return new WaitForEndOfFrame();
		
		// Input is unlocked only after the slot is gone and the grid has been laid out again.
		myIsWaitingNetwork = false;
	}
	
	/// <summary>
	/// Opens the event window, shows the HUD back button, and closes the sidebar and quest arrow
	/// windows if they exist.
	/// </summary>
	public static void OpenUIForEvent()
	{
		UIEvent ui = (UIEvent)GetUIWindowWithName("UIEvent");
		ui.Open(true);

		if (UIHUD.GetUI_HUDMain() != null)
		{
			UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
		}
		
		if (GetUIWindowWithName("UISidebar") != null)
		{
			GetUIWindowWithName("UISidebar").Close();
		}
		
		if (GetUIWindowWithName("UIQuestArrow") != null)
		{
			GetUIWindowWithName("UIQuestArrow").Close();
		}
	}
	
	/// <summary>
	/// Has no effect while the window is closed.
	/// </summary>
	public void ShowWorldBoss3D(bool show)
	{
		if (!IsOpened)
			return;
		
		ShowParentObject(myHenchView.gameObject, show);
	}
	
	/// <summary>
	/// Called once a second by InvokeRepeating. It refreshes the countdown, and when LeftTime
	/// reaches 0 or below it treats the boss as finished and switches the button to Collect or
	/// Delete.
	/// </summary>
	private void UpdateBossEventInfo ()
	{
		if (Selected == null)
			return;
		
		if (Selected.IsFinished || Selected.LeftTime <= 0)
		{
			GetUILabel("Label_TimeLeft", null).text = TimeConverter.TimeConverterStampFromSecond(Selected.LeftTime);
			
			if (Selected.IsCleared)
			{
				GetUILabel("Label_buttonState", null).text = string.Format("Collect!");
				buttonState = BUTTONSTATE.COLLECT;
			}
			else
			{
				GetUILabel("Label_buttonState", null).text = string.Format("Delete!");
				buttonState = BUTTONSTATE.DELETE;
			}
		}
		else if (!Selected.IsFinished)
		{
			GetUILabel("Label_TimeLeft", null).text = TimeConverter.TimeConverterStampFromSecond(Selected.LeftTime);
			
			GetUILabel("Label_buttonState", null).text = string.Format("Fight!");
			buttonState = BUTTONSTATE.FIGHT;
		}
	}
	
	/// <summary>
	/// Checks every 0.01 seconds until NetworkComm finishes its stamina update, then sends the
	/// battle start request.
	/// </summary>
	private IEnumerator WaitingForFinishToUpdateStamina ()
	{
		while (NetworkComm.Singleton.IsUpdatingStamina)
		{
			yield return new WaitForSeconds(0.01f);
		}
		
		ClientNetwork.START_WORLDBOSS_BATTLE(this, Selected.ID);
	}
	
	/// <summary>
	/// Callback for the out-of-stamina prompt. Yes buys stamina if the player has enough gems, and
	/// otherwise shows the not-enough-gems prompt. No plays the energy ad and clears the waiting
	/// flag.
	/// </summary>
	private void OnNotEnoughStamina(bool isYes)
	{
		if (isYes)
		{
			StoreData[] staminaStoreData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
			int staminaPriceGem = staminaStoreData[0].CostGem;
			
			
			if (UserDataTable.Singleton.Player.Gems < staminaPriceGem)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem
					, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"));
				return;
			}
			
			myIsWaitingNetwork = true;
			
			ClientNetwork.PURCHASE_STAMINA(this);
		}
		else
		{
			AdManager.Singleton.PlayAdcolony(AdManager.ADCOLONYKIND.ENERGY, false, false);
			
			myIsWaitingNetwork = false;
		}
	}
	
	/// <summary>
	/// Clears the waiting flag in both cases. Yes opens the gem store.
	/// </summary>
	private void OnNotEnoughGem(bool isYes)
	{
		myIsWaitingNetwork = false;
		
		if (isYes)
			UIStore.OpenUIForStore(UIStore.TransactionType.GEM, false);
	}
	
	/// <summary>
	/// Returns null when the queue is empty. Otherwise it removes and returns the front entry.
	/// </summary>
	public HenchUserData GetNextRewardedHench()
	{
		if (myRewardedHenchList.Count == 0)
			return null;
		
		HenchUserData retHench = myRewardedHenchList[0];
		myRewardedHenchList.RemoveAt(0);
		
		return retHench;
	}
	
	/// <summary>
	/// The network block is closed first for every reply type.
	/// </summary>
	public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
	{
		CloseNetworkBlock();
		
		if (funcID == FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE)
		{
			WorldBossData bossData = null;
			try { bossData = (WorldBossData)param; }
			catch (System.InvalidCastException ex) { ZENTATROLogger.Log(ex + ". Tried type: " + ex + param.GetType().ToString()); return; }
			
			if (bossData != null)
			{
				QuestManager.CheckQuests(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE.ToString(), bossData);
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.WORLDBOSS_PLAY, bossData); // daily mission
			}
			
			// Gets called even when the cast gave null.
			TurnManager.SetForWorldBoss(bossData);
			
			// Builds an analytics team string such as "A_B". If member 0 is missing and member 1
			// exists, null + "_B" gives "_B".
			string teamIDs = null;
			if (HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
					teamIDs = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
					teamIDs += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
			}
			
			AnalyticsManager.Singleton.TrackEventForReliance("Boss_Fight_Start"
				, new string[]{UIOptions.AVATAR_SPRITENAME, teamIDs});
			
			// Leaves this screen by loading the "load" scene.
			ScreenManager.Singleton.Despawn();
			SceneLoader.Singleton.LoadScene("load");
		}
		else if (funcID == FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD)
		{
			NetworkComm.EncounterReward rewardData = (NetworkComm.EncounterReward)param;
			
			rewardGridSetter.Reset();
			
			ShowParentObject(EventDesc, false);
			ShowParentObject(EventDescEmpty, true);
			
			StartCoroutine(DeleteItemInGrid());
			
			// On a level-up the hench popup is held back until the FN_ID_GET_USER reply arrives,
			// so the level-up window can be set up first.
			if (rewardData.IsLevelup())
			{
				myStoredRewardData = rewardData;
			}
			
			if (rewardData.StageRewardHenchs != null && rewardData.StageRewardHenchs.Length > 0)
			{
				// The first hench is shown. Without a level-up it is removed from the queue at
				// once, and the rest stay for GetNextRewardedHench.
				myRewardedHenchList.AddRange(rewardData.StageRewardHenchs);
				UIHenchInfo henchInfoUI = GetUIWindowWithName("UIHenchInfo").GetComponent<UIHenchInfo>();
				henchInfoUI.SetInfo(myRewardedHenchList[0], UIHenchInfo.UIHenchInfoFor.FOR_WORLDBOSSREWARD);
				
				if (!rewardData.IsLevelup())
				{
					GetUIWindowWithName("UIHenchInfo").Open(false);
					myRewardedHenchList.RemoveAt(0);
				}
			}
			
			string teamIDs = null;
			if (HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
					teamIDs = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;

				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
					teamIDs += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
			}
			
			AnalyticsManager.Singleton.TrackEventForReliance("Boss_Fight_Result"
				, new string[]{UIOptions.AVATAR_SPRITENAME, teamIDs, "Won"}, AnalyticsManager.RGACURRENCY.COIN
				, rewardData.CoinBeforeReward.ToString(), UserDataTable.Singleton.Player.Coins.ToString());
			
			AnalyticsManager.Singleton.TrackEventForReliance("Boss_Fight_Result"
				, new string[]{UIOptions.AVATAR_SPRITENAME, teamIDs, "Won"}, AnalyticsManager.RGACURRENCY.XP
				, rewardData.ExpBeforeReward.ToString(), UserDataTable.Singleton.Player.Experience.ToString());
			
			// Cleared after DeleteItemInGrid has already matched the slot. The timer is stopped so
			// it does not refresh a boss that is gone.
			Selected = null;
			
			CancelInvoke("UpdateBossEventInfo");
			
			// for picking up of box
			if (rewardData.StageRewardHenchBoxId != null && rewardData.StageRewardHenchBoxId.Length > 0)
				ClientNetwork.GET_NOTIFICATION(this);

		}
		else if (funcID == FUNC_ID.FN_ID_GET_USER)
		{
			// Relies on myStoredRewardData having been set by an earlier reward reply that
			// reported a level-up.
			if (myStoredRewardData.IsLevelup())
			{
				UILevelup levelupUI = (UILevelup)GetUIWindowWithName("UILevelUp");
				levelupUI.setUserLevel(UserDataTable.Singleton.Player.Level, UILevelup.FOROPEN.QEUST, (NetworkComm.LevelupReward)param);
			}
			
			// When reward henches are queued, the hench window opens. Otherwise the level-up
			// window opens directly.
			if (myStoredRewardData.StageRewardHenchs != null && myStoredRewardData.StageRewardHenchs.Length > 0)
			{
				GetUIWindowWithName("UIHenchInfo").Open(false);
				myRewardedHenchList.RemoveAt(0);
			}
			else
			{
				((UILevelup)GetUIWindowWithName("UILevelUp")).Open(false);
			}
		}
		else if (funcID == FUNC_ID.FN_ID_PURCHASE_STAMINA)
		{
			// The purchase reply unlocks input and records the gem price and the player's
			// remaining gems.
			myIsWaitingNetwork = false;
			
			StoreData[] staminaStoreData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
			int staminaPriceGem = staminaStoreData[0].CostGem;
			
			AnalyticsManager.Singleton.TrackEventForReliance("Home", new string[]{"Game_Stamina"}, AnalyticsManager.RGACURRENCY.DIAMOND
				, staminaPriceGem.ToString(), UserDataTable.Singleton.Player.Gems.ToString());
		}
		else if (funcID == FUNC_ID.FN_ID_GET_NOTIFICATION)
		{
			// The notification reply refreshes the navigation's new markers.
			UINavigation.Singleton.UpdateNew();
		}
	}
	
	/// <summary>
	/// Turns each failed request into a reload prompt or a specific message box, depending on the
	/// request type and the result code.
	/// </summary>
	public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.SUCCESS)
	{
		if (funcID == FUNC_ID.FN_ID_GET_USER || funcID == FUNC_ID.FN_ID_GET_NOTIFICATION)
		{
			if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + SystemConfig.ID_PLAYER);
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
		else if (funcID == FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE)
		{
			// Not enough stamina reopens the purchase prompt through the closable message box
			// instead of a reload prompt.
			UIWindowWithClose messageboxUI = GetUIWindowWithName("UIMessageboxWithClose") as UIWindowWithClose;
			
			if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_STAMINA)
			{
				StoreData[] staminaStoreData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
				int staminaPriceGem = staminaStoreData[0].CostGem;
				messageboxUI.SetMessage(LocalizeUILabel.Get("15_DESCRIPTION", "MESSAGEBOX"), "icon_gemBig", OnNotEnoughStamina
					, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), string.Format(LocalizeUILabel.Get("15_YES", "MESSAGEBOX"), staminaPriceGem)
					, LocalizeUILabel.Get("15_NO", "MESSAGEBOX"));
				
				messageboxUI.Open(false);
			}
			else if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
			{
				// Adds the selected boss ID to the reload message.
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedWorldBoss ID " + Selected.ID);
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
		else if (funcID == FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD)
		{
			if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedWorldBoss ID " + Selected.ID);
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
		else if (funcID == FUNC_ID.FN_ID_PURCHASE_STAMINA)
		{
			// A failed purchase always unlocks input. Gem shortage and full stamina get their own
			// messages.
			myIsWaitingNetwork = false;
			
			if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem
					, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"));
			}
			else if(resultCode == JaltaTo.RESULT_CODE.FAIL_ALREADY_MAX)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("81_DESCRIPTION", "MESSAGEBOX"), null
						, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
	}
}
