/*
 * A window for picking a friend or random user whose first hench is rented for the next battle,
 * and for starting that normal or special battle. Opening the window rebuilds the slot grid,
 * preselects the first slot and shows the stamina cost; closing it clears the grid and the
 * selection. Pressing start sets myIsWaitingNetwork, which blocks most input, waits for any
 * stamina update, then sends the start request. The success callback gathers every hench the
 * battle needs, starts their asset downloads and loads the scene once a shared counter reaches
 * zero. The failure callback turns each result code into a message box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;

public class UIFriendHench : UIWindow, NetworkCaller
{
	/// <summary>
	/// Cap on random-user slots: UpdateRandomList stops at index 5, so at most indices 0 to 4 are
	/// shown.
	/// </summary>
	public const int LIMITNUMBER_RANDOMUSER = 5;
	
	public Transform NoFriendsParent;
	public Transform NoFriendSelectParent;
	public UIBasicHenchInfo HenchInfo;
	
	public UIGrid GridFriendList;
	/// <summary>
	/// Captured in Init from the grid's starting y and its panel clip region; ResetGridPosition
	/// restores both on every open, undoing any scroll offset left from last time.
	/// </summary>
	private Vector3 originalGridPosition;
	private Vector4 originalGridClipping;
	
	public GameObject PrefabSlotFriendInfo;
	/// <summary>
	/// The friend whose HenchList[0] is displayed and whose ID goes into the start request; when
	/// null, an empty string is sent instead.
	/// </summary>
	private FriendData mySelectedFriend;
	
	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	
	/// <summary>
	/// The slot whose toggle is on; the cancel button dereferences it, so cancel assumes a slot is
	/// selected.
	/// </summary>
	private SlotFriendInfo curFriendInfo;
	
	/// <summary>
	/// True while a start or stamina purchase request is in flight; Update, OnButtonClick and
	/// OnImageButtonClick return early while it is set. Closing the window clears it, and so do
	/// most start-battle failures.
	/// </summary>
	private bool myIsWaitingNetwork = false;
	
	/// <summary>
	/// Count of hench asset downloads still pending: set in OnSuccessfulCall, decremented by
	/// OnFinishToDownload and polled by StartingPVE.
	/// </summary>
	private int myDownloadCount;
	private bool myNeedToLogin = false;
	/// <summary>
	/// Reused across battles and cleared before each fill, so entries from an earlier battle never
	/// carry over.
	/// </summary>
	private List<HenchUserData> myHenchToLoadBeforePVE = new List<HenchUserData>();

	// Use this for initialization
	public override void Start ()
	{
		// Init runs before base.Start so the window-change callback and the click delegates are
		// assigned before the base setup.
		Init();
		
		base.Start();
	}

	// Update is called once per frame
	public override void Update ()
	{
		base.Update();
		
		// While a request is pending, the back key is ignored entirely.
		if (myIsWaitingNetwork) return;
		
		// Check for android pushing back button
		if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			// When the tutorial forbids the back button, a notice is shown instead of acting on
			// the back button.
			if (MainTutorialManager.IsOkToUseAndroidBackButton)
				OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
			else UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
		}
	}
	
	// Initialize
	private void Init()
	{
		// The null checks keep the delegates from being registered twice; the grid position and
		// clip region are recaptured on every call.
		if (myWindow == null)
		{
			myWindow = (UIWindow)this;
			myWindow.OnWindowChange = UpdateValues;
		}
		if (myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
			myUIRegister.SetOnImageButtonClickDelegate(OnImageButtonClick);
			myUIRegister.SetOnCheckboxSelectDelegate(OnCheckboxSelect);
		}
		
		// Only y is saved; ResetGridPosition takes x and z from the grid's current position.
		originalGridPosition = new Vector3(0.0f, GridFriendList.transform.localPosition.y, 0.0f);
		originalGridClipping = GridFriendList.GetComponent<UIPanel>().baseClipRegion;
	}
	
	private void UpdateValues(bool isOpening)
	{
		// Opening fills and preselects; closing (the else branch) tears down everything so the
		// next open starts fresh.
		if (isOpening)
		{	// Update the current menu
			UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
			
			ResetGridPosition();
			// Friend slots go into the grid first and random-user slots after them, both into the
			// same grid.
			UpdateFriendList();
			UpdateRandomList();

			// Parenting happens as each slot is instantiated, so this count already includes the
			// friend and random slots just added.
			if (GridFriendList.transform.childCount == 0)
			{
				UIWindow.ShowParentObject(NoFriendsParent.gameObject, true);
			}
			else
			{
				UIWindow.ShowParentObject(NoFriendsParent.gameObject, false);
				
				// The child at index 0 is preselected, so a friend is selected on open whenever
				// the grid has any slot.
				curFriendInfo = GridFriendList.transform.GetChild(0).gameObject.GetComponent<SlotFriendInfo>();
				if (curFriendInfo != null)
				{
				    curFriendInfo.gameObject.GetComponent<UIToggle>().value = true;
					
					mySelectedFriend = curFriendInfo.CurFriendData;
					
					// Assumes the friend's HenchList has at least one entry.
					HenchInfo.SetInfo(myWindow, mySelectedFriend.HenchList[0]);
					UIWindow.SwitchParentObject(NoFriendSelectParent.gameObject, HenchInfo.gameObject);
				}
			}
			
			// Once a service platform ID is stored, the link button's parent is hidden.
			if (!string.IsNullOrEmpty(SystemConfig.StoredServicePlatformID))
			{
				UIWindow.ShowParentObject(GetUIButton("Button_facebookLink").transform.parent.gameObject, false);
			}
			
			// The normal subzone wins when set; otherwise the special subzone must be set, or this
			// dereferences null.
			if (EncounterDataTable.Singleton.SubzoneToPlay != null)
			{
				GetUILabel("label_costStamina").text = EncounterDataTable.Singleton.SubzoneToPlay.CostStamina.ToString();
			}
			else
			{
				GetUILabel("label_costStamina").text = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.CostStamina.ToString();
			}
		}
		else
		{
			// Destroys the slots, resets scrolling, swaps the hench panel back to its placeholder,
			// clears the PVE setup, then drops the selection and the waiting flag.
			RemoveAndCleanupUIComp(GridFriendList.transform);
			GridFriendList.gameObject.GetComponent<UIScrollView>().ResetPosition();
			HenchInfo.ResetInfo();
			UIWindow.SwitchParentObject(HenchInfo.gameObject, NoFriendSelectParent.gameObject);
			
			TurnManager.SetForPVE(null);
			
			mySelectedFriend = null;
			myIsWaitingNetwork = false;
		}
	}
	
	private IEnumerator UpdatingFriendList()
	{
		SpringPanel springComp = GridFriendList.GetComponent<SpringPanel>();
		if (springComp != null) 
		{
			springComp.enabled = false;
			while (springComp.enabled)
				yield return new WaitForEndOfFrame();
			
			Destroy(springComp);
		}
		
		RemoveAndCleanupUIComp(GridFriendList.transform);
		yield return new WaitForEndOfFrame();
		
		UpdateFriendList();
		yield return new WaitForEndOfFrame();

		GridFriendList.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Two passes: rentable favorites are created in list order, and rentable non-favorites are
	/// deferred and appended after them. Favorites use their source index in the name, and deferred
	/// ones count on from the last favorite. Example: [A fav, B non-fav, C fav] gives button_00_A,
	/// button_02_C, then button_03_B. With no favorites, i stays 0, so the first deferred slot gets
	/// 01.
	/// </summary>
	private void UpdateFriendList()
	{
		if (FriendDataTable.Singleton == null) return;
		
		GameObject curSlot = null;
		List<FriendData> temp = FriendDataTable.Singleton.GetFriendList(FriendDataTable.SortFor.NONE, true);
		List<FriendData> facebookFriendList = new List<FriendData>();
		
		int i = 0;
		for (int f=0; f < temp.Count; ++f)
		{
			// Entries that cannot be rented get no slot at all.
			if (!temp[f].IsOkToRent) continue;
			
			if (temp[f].IsFavorite == false)
			{
				facebookFriendList.Add(temp[f]);
				continue;
			}
			
			i = f;
			
			curSlot = (GameObject)Instantiate(PrefabSlotFriendInfo);
			// D2 pads the index to two digits (3 becomes "03"); OnButtonClick later splits this
			// name on '_'.
			curSlot.name = string.Format("button_{0:D2}_{1}", i, temp[f].UserID);
			curSlot.transform.parent = GridFriendList.transform;
			curSlot.transform.localPosition = Vector3.zero;
			curSlot.transform.localScale = Vector3.one;
			
			curSlot.GetComponent<SlotFriendInfo>().SetInfo(temp[f], SlotFriendInfo.KINDFRIEND.USERFRIEND);
			myUIRegister.RegisterUIButton(curSlot.GetComponent<UIButton>());
		}
		
		for (int f=0; f < facebookFriendList.Count; ++f)
		{
			++i;
			
			curSlot = (GameObject)Instantiate(PrefabSlotFriendInfo);
			curSlot.name = string.Format("button_{0:D2}_{1}", i, facebookFriendList[f].UserID);
			curSlot.transform.parent = GridFriendList.transform;
			curSlot.transform.localPosition = Vector3.zero;
			curSlot.transform.localScale = Vector3.one;
			
			curSlot.GetComponent<SlotFriendInfo>().SetInfo(facebookFriendList[f], SlotFriendInfo.KINDFRIEND.USERFRIEND);
			myUIRegister.RegisterUIButton(curSlot.GetComponent<UIButton>());
		}
		
		// Asks the grid to lay out its new children on its next update rather than immediately.
		GridFriendList.repositionNow = true;
	}
	private IEnumerator UpdatingRandomList()
	{
		SpringPanel springComp = GridFriendList.GetComponent<SpringPanel>();
		if (springComp != null) 
		{
			springComp.enabled = false;
			while (springComp.enabled)
				yield return new WaitForEndOfFrame();
			
			Destroy(springComp);
		}
		
		RemoveAndCleanupUIComp(GridFriendList.transform);
		yield return new WaitForEndOfFrame();
		
		UpdateRandomList();
	}
	/// <summary>
	/// Adds up to five random users, marked RANDOMFRIEND. Their names restart at 00, so they may
	/// share an index prefix with friend slots, and only the UserID tells them apart.
	/// </summary>
	private void UpdateRandomList()
	{
		if (FriendDataTable.Singleton == null) return;
		
		GameObject curSlot;
		List<FriendData> temp = FriendDataTable.Singleton.GetRentableRandomUserList();
		
		for (int f=0; f < temp.Count; ++f)
		{
			if (f == LIMITNUMBER_RANDOMUSER) break;
			
			curSlot = (GameObject)Instantiate(PrefabSlotFriendInfo);
			curSlot.name = string.Format("button_{0:D2}_{1}", f, temp[f].UserID);
			curSlot.transform.parent = GridFriendList.transform;
			curSlot.transform.localPosition = Vector3.zero;
			curSlot.transform.localScale = Vector3.one;
			
			curSlot.GetComponent<SlotFriendInfo>().SetInfo(temp[f], SlotFriendInfo.KINDFRIEND.RANDOMFRIEND);
			myUIRegister.RegisterUIButton(curSlot.GetComponent<UIButton>());
		}
		
		GridFriendList.repositionNow = true;
	}
	
	// Misc function
	private void ResetGridPosition()
	{
		// Restores only y and the clip region; x and z stay as they are.
		GridFriendList.transform.localPosition = new Vector3(GridFriendList.transform.localPosition.x, originalGridPosition.y, GridFriendList.transform.localPosition.z);
		GridFriendList.GetComponent<UIPanel>().baseClipRegion = originalGridClipping;
	}
	/// <summary>
	/// On yes, compares the player's gems with the gem cost of the first stamina store entry. If
	/// short, it offers the gem store; otherwise it sets the waiting flag and sends a stamina
	/// purchase. On no, it plays an ad instead.
	/// </summary>
	private void OnNotEnoughStamina(bool isYes)
	{
		if (isYes)
		{
			StoreData[] storeItem = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);						
			// Assumes the store table has at least one stamina product.
			int costGem = storeItem[0].CostGem;
			
			if (UserDataTable.Singleton.Player.Gems < costGem)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"));
			}
			else
			{
				myIsWaitingNetwork = true;
				ClientNetwork.PURCHASE_STAMINA(this);
			}
		}
		else
		{
			AdManager.Singleton.PlayAdcolony(AdManager.ADCOLONYKIND.ENERGY, false, false);
		}
	}
	private void OnNotEnoughGem(bool isYes)
	{
		if (isYes)
		{
			UIStore.OpenUIForStore(UIStore.TransactionType.GEM, false);
		}
	}
	/// <summary>
	/// On yes, closes this window and jumps to the stable screen; on no, nothing happens.
	/// </summary>
	private void OnOverflowHench(bool isYes)
	{
		if (isYes)
		{
			Close();
			ScreenManager.Singleton.JumpToStable(true);
		}
	}
	/// <summary>
	/// Runs on any answer: closes the window and jumps to the world map.
	/// </summary>
	private void OnExpiredSpecialDungeon(bool isYes)
	{
		Close();
		ScreenManager.Singleton.JumpTo(ScreenManager.Screen.WorldMap, false);
	}
	
	// UI form event functions
	private void OnButtonClick(UIButton button)
	{
		// Ignores clicks while closed or waiting, and lets the tutorial manager veto any click by
		// returning false.
		if (!myWindow.IsOpened || myIsWaitingNetwork) return;
		
		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button))
			return;
		
		// The normal subzone takes precedence over the special one. Either way the waiting flag
		// and network block go up before the coroutine sends the request.
		if (button == GetUIButton("button_start"))
		{
			if (EncounterDataTable.Singleton.SubzoneToPlay != null)
			{
				myIsWaitingNetwork = true;
				
				UIWindow.OpenNetworkBlock();
				StartCoroutine(WaitingForFinishToUpdateStamina(false));
			}
			else if (SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay != null)
			{
				myIsWaitingNetwork = true;
				
				UIWindow.OpenNetworkBlock();
				StartCoroutine(WaitingForFinishToUpdateStamina(true));
			}
			else
			{
				ZENTATROLogger.Log("Both SubzoneToPlay and SpecialSubzoneToPlay haven't been set", ZENTATROLogger.LEVEL.ERROR);
			}
		}
		else if (button == GetUIButton("button_viewHenchDetail"))
		{
			// Shows the first hench of the selected friend; this assumes a friend is selected.
			UIWindow curWindow = UIWindow.GetUIWindowWithName("UIHenchInfo");
			UIHenchInfo henchInfoWindow = curWindow.GetComponent<UIHenchInfo>();
			henchInfoWindow.SetInfo(mySelectedFriend.HenchList[0], UIHenchInfo.UIHenchInfoFor.FOR_RENTFRIENDHENCH);

			curWindow.Open(false);
		}
		else if (button == GetUIButton("Button_cancel"))
		{
			// Turns off the toggle and check, then clears the selection, so a later start sends an
			// empty friend ID.
			curFriendInfo.gameObject.GetComponent<UIToggle>().value = false;
			curFriendInfo.SetCheck(false);
			
			curFriendInfo = null;
			mySelectedFriend = null;
			
			HenchInfo.SetInfo(myWindow, null);
			UIWindow.SwitchParentObject(HenchInfo.gameObject, NoFriendSelectParent.gameObject);
		}
		else if (button == GetUIButton("Button_facebookLink"))
		{
			// After login, FacebookCallbackLogin searches for friends and hides this button.
			M3FacebookComm.Singleton.CallFaceBookLogin(new FacebookComm.myFBCallback(FacebookCallbackLogin));
		}
		else
		{	// AddFriendslot or FriendSlot
			// Slot names have the form button_NN_UserID; only names splitting into exactly three
			// parts are treated as slots, so a UserID containing '_' makes its slot unselectable.
			string[] btnInfo = button.name.Split(new char[]{'_'});
			
			if (btnInfo.Length == 3)
			{
				curFriendInfo = button.GetComponent<SlotFriendInfo>();
				if (curFriendInfo == null) return;
				
				curFriendInfo.gameObject.GetComponent<UIToggle>().value = true;
				curFriendInfo.SetCheck(true);
				
				mySelectedFriend = curFriendInfo.CurFriendData;
				
				HenchInfo.SetInfo(myWindow, mySelectedFriend.HenchList[0]);
				UIWindow.SwitchParentObject(NoFriendSelectParent.gameObject, HenchInfo.gameObject);
			}
		}
	}
	private void OnImageButtonClick(UIImageButton button)
	{
		if (!myWindow.IsOpened || myIsWaitingNetwork) return;
	}
	private void OnCheckboxSelect(UIToggle checkbox)
	{
		if (!myWindow.IsOpened) return;
		
		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnCheckboxSelect(this, checkbox))
			return;
	}
	
	// NetworkCaller's functions
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		// For both battle kinds: record daily-mission progress, despawn the subzone's henchs and
		// the screen, collect the henchs the battle needs, and start one download per distinct
		// HenchID. The scene loads at once if nothing started, or after StartingPVE sees every
		// download finish.
		if (funcID == FUNC_ID.FN_ID_START_BATTLE)
		{
			var curData = (EncounterData)param;
			if (curData != null)
				DailyMissionManager.CheckDailyMissions((DailyMissionData.CountCondKind)(DailyMissionData.CountCondKind.PLAY_DRAGONZONE + (int)curData.Dungeon - 1), curData.Dungeon);
			
			// curData is used here outside the null check above.
			ZENTATROLogger.Log("Changing to puzzle! for SubZoneID: " + curData.ID);
			
			Subzone subzone = Subzone.GetSubzone(curData.Dungeon, curData.ZoneID);
			subzone.DespawnHenchs();
			
			ScreenManager.Singleton.Despawn();
			myHenchToLoadBeforePVE.Clear();
			
			// untilWaveNum 1 limits enemy henchs to wave 1, plus the team members and the rented
			// hench.
			myHenchToLoadBeforePVE.AddRange(GetHenchsInvolvedToCurPVE(curData, 1));
			Dictionary<string, bool> loadedDic = new Dictionary<string, bool>();	// Used to hold which has already been loaded
			for (int f=0; f < myHenchToLoadBeforePVE.Count; ++f)
			{
				// The dictionary removes duplicate IDs, and only IDs whose spawn actually started
				// are counted, so myDownloadCount matches the callbacks that will arrive.
				if (loadedDic.ContainsKey(myHenchToLoadBeforePVE[f].HenchID)) continue;
				
				if (AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, myHenchToLoadBeforePVE[f].HenchID, OnFinishToDownload, true))
					loadedDic[myHenchToLoadBeforePVE[f].HenchID] = true;
			}
			
			// With no download started, there is nothing to wait for and the scene loads
			// immediately.
			if (loadedDic.Count > 0)
			{
				myDownloadCount = loadedDic.Count;
				
				StartCoroutine(StartingPVE());
			}
			else
			{
				MasterAudio.PlaySound("Gamestart");
				SceneLoader.Singleton.LoadScene("load", false);
				
				UIWindow.CloseNetworkBlock();
			}
		}
		else if (funcID == FUNC_ID.FN_ID_START_SPECIALBATTLE)
		{
			var curData = (SpecialEncounterData)param;
			if (curData != null)
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.PLAY_SPECIALZONE, curData.Dungeon);
			
			ZENTATROLogger.Log("Changing to puzzle! for SpecialSubZoneID: " + curData.ID);
			
			Subzone subzone = Subzone.GetSubzone(curData.Dungeon, curData.ZoneID);
			subzone.DespawnHenchs();
			
			ScreenManager.Singleton.Despawn();
			myHenchToLoadBeforePVE.Clear();
			
			myHenchToLoadBeforePVE.AddRange(GetAllHenchsInvolvedToCurSpecialPVE(curData, 1));		// In this case search all hench involved in Team 1~4
			Dictionary<string, bool> loadedDic = new Dictionary<string, bool>();	// Used to hold which has already been loaded
			for (int f=0; f < myHenchToLoadBeforePVE.Count; ++f)
			{
				if (loadedDic.ContainsKey(myHenchToLoadBeforePVE[f].HenchID)) continue;
				
				if (AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, myHenchToLoadBeforePVE[f].HenchID, OnFinishToDownload, true))
					loadedDic[myHenchToLoadBeforePVE[f].HenchID] = true;
			}
			
			if (loadedDic.Count > 0)
			{
				myDownloadCount = loadedDic.Count;
				
				StartCoroutine(StartingPVE());
			}
			else
			{
				MasterAudio.PlaySound("Gamestart");
				SceneLoader.Singleton.LoadScene("load", false);
				
				UIWindow.CloseNetworkBlock();
			}
		}
		else if (funcID == FUNC_ID.FN_ID_PURCHASE_STAMINA)
		{
			// A stamina purchase only closes the network block here.
			UIWindow.CloseNetworkBlock();
		}
	}
	/// <summary>
	/// Builds the list in this order: team member 0, member 1 if its ID is new, the rented friend's
	/// first hench if its ID is new, then the enemies of waves 1 to maxWave. Wave enemies are
	/// checked against the team IDs but never added to them, so repeats across waves stay in the
	/// list; the caller removes them.
	/// </summary>
	private List<HenchUserData> GetHenchsInvolvedToCurPVE(EncounterData data, int untilWaveNum=0)
	{
		List<string> loadedHenchIDs = new List<string>();
		List<HenchUserData> retList = new List<HenchUserData>();

		// Add Member of CurrentTeamInfo
		if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
		{
			retList.Add(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0));
			loadedHenchIDs.Add(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID);
		}
		
		if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null && !loadedHenchIDs.Contains(HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID))
		{
			retList.Add(HenchTeamDataTable.Singleton.CurTeamData.GetMember(1));		
			loadedHenchIDs.Add(HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
		}
		
		// If the second player is Friend, then we should check Hench of FriendSlot
		if (FriendDataTable.Singleton.FriendForRentingHench != null && !loadedHenchIDs.Contains(FriendDataTable.Singleton.FriendForRentingHench.HenchList[0].HenchID))
		{
			retList.Add(FriendDataTable.Singleton.FriendForRentingHench.HenchList[0]);		// Put UserID for checking Super/Shiny Hench
			loadedHenchIDs.Add(FriendDataTable.Singleton.FriendForRentingHench.HenchList[0].HenchID);
		}
		
		// Add Member of EncounterData.BuildWave(int)
		int maxWave = untilWaveNum <= 0 || untilWaveNum > data.TotalWave ? data.TotalWave : untilWaveNum;
		HenchUserData[] henchInWave = null;
		
		for (int f=1; f <= maxWave; ++f)
		{
			henchInWave = data.BuildWave(f);
			for (int f2=0; f2 < henchInWave.Length; ++f2)
			{
				if (loadedHenchIDs.Contains(henchInWave[f2].HenchID)) continue;
				retList.Add(henchInWave[f2]);
			}
		}
		
		return retList;
	}
	private List<HenchUserData> GetAllHenchsInvolvedToCurSpecialPVE(SpecialEncounterData data, int untilWaveNum=0)
    {
        List<string> loadedHenchIDs = new List<string>();
        List<HenchUserData> retList = new List<HenchUserData>();

        // Add Member of CurrentTeamInfo
        HenchTeamData curTeamData = null;
        // Teams are looked up by the names "1" to "4"; each is assumed to exist, and each distinct
        // member ID is added once.
        for (int i = 1; i <= 4; ++i)
        {
            curTeamData = HenchTeamDataTable.Singleton.Find(i.ToString());
            if (curTeamData.GetMember(0) != null && !loadedHenchIDs.Contains(curTeamData.GetMember(0).HenchID))
            {
                retList.Add(curTeamData.GetMember(0));
                loadedHenchIDs.Add(curTeamData.GetMember(0).HenchID);
            }

            if (curTeamData.GetMember(1) != null && !loadedHenchIDs.Contains(curTeamData.GetMember(1).HenchID))
            {
                retList.Add(curTeamData.GetMember(1));
                loadedHenchIDs.Add(curTeamData.GetMember(1).HenchID);
            }
        }

        // If the second player is Friend, then we should check Hench of FriendSlot
        if (FriendDataTable.Singleton.FriendForRentingHench != null && !loadedHenchIDs.Contains(FriendDataTable.Singleton.FriendForRentingHench.HenchList[0].HenchID))
        {
            retList.Add(FriendDataTable.Singleton.FriendForRentingHench.HenchList[0]);		// Put UserID for checking Super/Shiny Hench
            loadedHenchIDs.Add(FriendDataTable.Singleton.FriendForRentingHench.HenchList[0].HenchID);
        }

        // Add Member of EncounterData.BuildWave(int)
        int maxWave = untilWaveNum <= 0 || untilWaveNum > data.TotalWave ? data.TotalWave : untilWaveNum;
        HenchUserData[] henchInWave = null;
        for (int i = 1; i <= maxWave; ++i)
        {
            henchInWave = data.BuildWave(i);
            for (int f2 = 0; f2 < henchInWave.Length; ++f2)
            {
                if (loadedHenchIDs.Contains(henchInWave[f2].HenchID)) continue;
                retList.Add(henchInWave[f2]);
            }
        }

        return retList;
    }	
	/// <summary>
	/// Polls once per frame until every started download has called back; if a callback never
	/// arrives, the scene never loads.
	/// </summary>
	private IEnumerator StartingPVE()
	{
		while (myDownloadCount > 0) yield return new WaitForEndOfFrame();
		
		UIWindow.CloseNetworkBlock();
		MasterAudio.PlaySound("Gamestart");
		SceneLoader.Singleton.LoadScene("load", false);
	}
	
	/// <summary>
	/// The argument is ignored; each callback lowers the pending count by one.
	/// </summary>
	private void OnFinishToDownload(GameObject nullObject)
	{
		--myDownloadCount;
	}
					
	/// <summary>
	/// Only start-battle failures are handled. Each result code leads to its own message box or
	/// reload prompt.
	/// </summary>
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		if (funcID == FUNC_ID.FN_ID_START_BATTLE || funcID == FUNC_ID.FN_ID_START_SPECIALBATTLE)
		{	
			// The flag and block are cleared for every failure except an expired special battle,
			// which keeps input blocked while the special encounter is refetched and its notice
			// closes the window.
			if (funcID != FUNC_ID.FN_ID_START_SPECIALBATTLE || resultCode != RESULT_CODE.FAIL_EXPIRED )
			{
				myIsWaitingNetwork = false;
				UIWindow.CloseNetworkBlock();
			}
			
			if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_STAMINA )
			{
				// The gem cost of the first stamina product is formatted into the yes label; the
				// answer goes to OnNotEnoughStamina.
				int costGem = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA)[0].CostGem;
				UIWindowWithClose curWindow = UIWindow.GetUIWindowWithName("UIMessageboxWithClose") as UIWindowWithClose;
				curWindow.SetMessage(LocalizeUILabel.Get("15_DESCRIPTION", "MESSAGEBOX"), "icon_gemBig", OnNotEnoughStamina, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), string.Format(LocalizeUILabel.Get("15_YES", "MESSAGEBOX"), costGem), LocalizeUILabel.Get("15_NO", "MESSAGEBOX"));
				curWindow.Open(false);
			}
			else if (resultCode == RESULT_CODE.FAIL_OVER_CAPACITY )
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("12_DESCRIPTION", "MESSAGEBOX"), OnOverflowHench, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("12_YES", "MESSAGEBOX"), LocalizeUILabel.Get("12_NO", "MESSAGEBOX"));
			}
			else if (resultCode == RESULT_CODE.FAIL_EXPIRED)
			{
				if (funcID == FUNC_ID.FN_ID_START_SPECIALBATTLE)
				{
					ClientNetwork.GET_SPECIALENCOUNTER(this);
		
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("113_DESCRIPTION", "MESSAGEBOX"), OnExpiredSpecialDungeon, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				}
				else if (EncounterDataTable.Singleton.SubzoneToPlay != null)
					NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SubzoneToPlay ID " + EncounterDataTable.Singleton.SubzoneToPlay.ID);
			}
			else if (resultCode == RESULT_CODE.FAIL_CANNOT_RENT )
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for CurrentTeam ID " + UserDataTable.Singleton.Player.TeamID);
			}
			else if (resultCode == RESULT_CODE.FAIL_EMPTY_TEAM )
			{
				// Assumes a friend was selected when the start request was sent.
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for UserID " + mySelectedFriend.UserID + " and HenchTeam ID " + mySelectedFriend.HenchTeam.ID);
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
	}
	
	// For facebook
	private void FacebookCallbackLogin()
	{
		// Called after a successful login: requests the friends who use the app, then hides the
		// link button for good.
		M3FacebookComm.Singleton.CallFacebookFindFriendAppUser();
		
		// Disable connect facebook button
		UIWindow.ShowParentObject(GetUIButton("Button_facebookLink").transform.parent.gameObject, false);
	}
	
	/// <summary>
	/// Polls every 0.01 seconds until the stamina update finishes, then sends the start request
	/// with the selected friend's ID or an empty string. For a normal battle it first tracks an
	/// analytics event whose team name joins the member IDs with '_': members h1 and h2 give
	/// "h1_h2", and only member 1 gives "_h2".
	/// </summary>
	private IEnumerator WaitingForFinishToUpdateStamina(bool isSpecialBattle)
	{
		while (NetworkComm.Singleton.IsUpdatingStamina) yield return new WaitForSeconds(.01f);
		
		if (isSpecialBattle)
		{
			ClientNetwork.START_SPECIALBATTLE(this, 
				(SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay as SpecialEncounterData).ID, 
				(mySelectedFriend != null) ? mySelectedFriend.ID : string.Empty,
				"0");
		}
		else
		{
			string HenchTeamName = null;
			if (HenchTeamDataTable.Singleton != null)
			{
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
				{
					HenchTeamName = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				}
				if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
				{
					HenchTeamName += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
				}
			}
			
			AnalyticsManager.Singleton.TrackEventForReliance("Puzzle_Start", new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID, UIOptions.AVATAR_SPRITENAME, HenchTeamName, EncounterDataTable.Singleton.SubzoneToPlay.CostStamina.ToString()});
			
			ClientNetwork.START_BATTLE(this, 
				EncounterDataTable.Singleton.SubzoneToPlay.ID, 
				(mySelectedFriend != null) ? mySelectedFriend.ID : string.Empty);
		}
		
		yield break;
	}
}
