/*
 * Handles the results of server calls and loads the game's data tables. OnReceiveError sorts
 * transport failures, and OnFailedCall and OnSuccessfulCall sort the results this object gets back
 * as a NetworkCaller. Either way, each outcome ends in a retry, a reload, a quit prompt or the
 * next call. The Receive methods parse one server response each into the matching singleton table
 * and then report success or failure to input.Caller under their own FUNC_ID. LoadTables fills the
 * tables from local JSON over several frames, then waits for GetAssetVersion and reports
 * FN_ID_GET_ALLDATA as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using JaltaTo;
using RGPlugins;

public partial class NetworkComm 
	: MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// Sorts transport-level failures by result code, with a separate path for the version check. A
	/// version check started by another caller is handed back to that caller's OnFailedCall. One
	/// started by this object shows a retry-or-quit box instead. Every other call either gets the
	/// reload box or, when the network is unreachable, a box whose only button quits.
	/// </summary>
	private void OnReceiveError(RESULT_CODE resultCode, FUNC_ID funcID, NCaller input)
	{
		if(resultCode == RESULT_CODE.FAIL_TIMEOUT)
		{
			if(funcID == FUNC_ID.FN_ID_VERSION)
			{
				if(input.Caller != this)
				{
					input.Caller.OnFailedCall(FUNC_ID.FN_ID_VERSION, resultCode);
				}
				else
				{
					UIWindow.ShowMessagebox(LocalizeUILabel.Get("4_DESCRIPTION", "MESSAGEBOX")
						, new UIMessagebox.OnMessageboxButtonClicked(OnUpdateDisconForVersionCheck)
						, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
						, LocalizeUILabel.Get("4_YES", "MESSAGEBOX")
						, LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX")
						, true);
				}
				// Only the timeout branch returns here; the other branches have no code after the
				// if chain, so they end the same way without a return.
				return;
			}
			else
			{
				// Timeouts on any call other than the version check store that call as the reload
				// reason and offer to reload the game.
				ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
		else if(resultCode == RESULT_CODE.FAIL_WWWERROR)
		{
			ShowReloadMessagebox(funcID, resultCode.ToString());
		}
		else if(resultCode == RESULT_CODE.FAIL_NOT_CONNECTED 
			|| resultCode == RESULT_CODE.FAIL_CANT_REACH_SERVER)
		{
			if(funcID == FUNC_ID.FN_ID_VERSION)
			{
				if(input.Caller != this)
				{
					input.Caller.OnFailedCall(FUNC_ID.FN_ID_VERSION, resultCode);
				}
				else
				{
					UIWindow.ShowMessagebox(LocalizeUILabel.Get("4_DESCRIPTION", "MESSAGEBOX")
						, new UIMessagebox.OnMessageboxButtonClicked(OnUpdateDisconForVersionCheck)
						, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
						, LocalizeUILabel.Get("4_YES", "MESSAGEBOX")
						, LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX")
						, true);
				}
			}
			else
			{
				// When a normal call finds no network, the box offers no retry: OnUpdateDiscon
				// quits whatever the player picks.
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("2_DESCRIPTION", "MESSAGEBOX"), OnUpdateDiscon, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"));
			}
		}
		else if(resultCode == RESULT_CODE.FAIL_WWW_500)
		{
			ShowReloadMessagebox(funcID, resultCode.ToString());
		}
		else
		{
			ZENTATROLogger.Log("TODO: Handle System Error. "+resultCode.ToString(), ZENTATROLogger.LEVEL.ERROR);
		}
	}

	/// <summary>
	/// Takes the success reports that come back to this object as a NetworkCaller and picks the
	/// next step from funcID; param is not used here.
	/// </summary>
	public void OnSuccessfulCall (FUNC_ID funcID, object param = null)
	{
		ZENTATROLogger.Log ("Server Call Succeeded for FuncID: " + funcID, null, ZENTATROLogger.LEVEL.NORMAL, 1);
		// After a version check passes, a call that was reserved earlier is replayed with its
		// saved FuncID, Input and CallRightNow flag. With nothing reserved, startup goes on to the
		// ConnectingFacebook coroutine.
		if (funcID == FUNC_ID.FN_ID_VERSION) {

			if(myReservedNetworkCall == null)
			{
				StartCoroutine (ConnectingFacebook ());
			}
			else
			{
				Call(myReservedNetworkCall.FuncID, myReservedNetworkCall.Input, myReservedNetworkCall.CallRightNow);
			}
		} else if (funcID == FUNC_ID.FN_ID_GET_ALLDATA	) {

		} else if (funcID == FUNC_ID.FN_ID_UPDATE_STAMINA) {
		    // The server confirmed the stamina update, so myUpdatingStamina goes back to false.
		    myUpdatingStamina = false;
		} else if (funcID == FUNC_ID.FN_ID_UPDATE_PVPSTAMINA) {
		    myUpdatingPVPStamina = false;
		} else if (funcID == FUNC_ID.FN_ID_GET_SOCIAL_REWARD) {
		} 
	}

	/// <summary>
	/// Shows the right prompt for a failed call. The version check with RESULT_CODE.FAIL returns
	/// early after asking the player to update the app. Every other case falls through to the
	/// generic network and session checks at the end, whatever its funcID.
	/// </summary>
	public void OnFailedCall (FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.INVALID)
	{
		if (funcID == FUNC_ID.FN_ID_VERSION) {
			if (resultCode == RESULT_CODE.FAIL) {
                // StoredURLAssetBundle is overwritten with SystemConfig.URL_ASSETBUNDLE before the
                // update prompt appears.
                SystemConfig.StoredURLAssetBundle = SystemConfig.URL_ASSETBUNDLE;
			    UIWindow.ShowMessagebox (LocalizeUILabel.Get ("1_DESCRIPTION", "MESSAGEBOX")
					, new UIMessagebox.OnMessageboxButtonClicked(OnUpdateApp)
					, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX")
					, LocalizeUILabel.Get ("1_YES", "MESSAGEBOX")
					, LocalizeUILabel.Get ("0_QUIT", "MESSAGEBOX")
					, true);
				return;
			}
		} else if (funcID == FUNC_ID.FN_ID_UPDATE_STAMINA 
			|| funcID == FUNC_ID.FN_ID_UPDATE_PVPSTAMINA) {
		    ShowReloadMessagebox(funcID, resultCode.ToString());
		} else if (funcID == FUNC_ID.FN_ID_GET_SOCIAL_REWARD) {
			// A social reward whose ID does not exist gets its own notice. Any other failure puts
			// the numeric FUNC_ID into the 24_DESCRIPTION format string, so for example FUNC_ID
			// value 31 fills its first placeholder with "31".
			if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID) {
				UIWindow.ShowConfirmMessagebox (LocalizeUILabel.Get ("97_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("0_OK", "MESSAGEBOX"));
			} else {
				string message = string.Format(LocalizeUILabel.Get ("24_DESCRIPTION", "MESSAGEBOX"), (int) funcID);
				UIWindow.ShowConfirmMessagebox (message, null, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("0_OK", "MESSAGEBOX"));
			}
		} 
		
		// These checks run for every call that did not return above, so they can add a second box
		// after one shown earlier in this method.
		if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOT_CONNECTED) {
			UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("2_DESCRIPTION", "MESSAGEBOX"), OnUpdateDiscon, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"));
		} else if (resultCode == JaltaTo.RESULT_CODE.FAIL_INVALID_SESSION) {
			// An invalid session can't be recovered here: OnErrorCantProcess quits on either
			// button.
			UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("94_DESCRIPTION", "MESSAGEBOX"), OnErrorCantProcess, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX"));
		}
		ZENTATROLogger.Log ("Server Call Failed for FuncID: " + funcID, null, ZENTATROLogger.LEVEL.NORMAL, 1);
	}

	/// <summary>
	/// Records why a reload is being offered, then asks the player to reload or quit; the answer
	/// goes to OnUpdateTimeout. The default FN_ID_INVALID leaves ReloadNetworkReason untouched, so
	/// a call with no arguments keeps any reason stored earlier.
	/// </summary>
	public void ShowReloadMessagebox(FUNC_ID relatedFuncID = JaltaTo.FUNC_ID.FN_ID_INVALID, string message = "")
	{
		if (relatedFuncID != JaltaTo.FUNC_ID.FN_ID_INVALID) {
			ReloadNetworkReason = new ReloadGameReason (relatedFuncID, message);
		}
		UIWindow.ShowMessagebox(LocalizeUILabel.Get("5_DESCRIPTION", "MESSAGEBOX")
			, new UIMessagebox.OnMessageboxButtonClicked(OnUpdateTimeout)
			, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
			, LocalizeUILabel.Get("5_YES", "MESSAGEBOX")
			, LocalizeUILabel.Get("0_QUIT", "MESSAGEBOX")
			, true);
	}

	/// <summary>
	/// The yes answer retries the ConnectingFacebook coroutine; the no answer quits.
	/// </summary>
	public void OnFailToInitSocial (bool isYes)
	{
		if (isYes) {
			StartCoroutine (ConnectingFacebook ());
		} else {
			Application.Quit ();
		}
	}

	/// <summary>
	/// The app quits on either answer; a yes first opens the download page at
	/// SystemConfig.URL_TO_DOWNLOAD_APP.
	/// </summary>
	public void OnUpdateApp (bool isYes)
	{
		if (isYes) {
            Application.OpenURL(SystemConfig.URL_TO_DOWNLOAD_APP);
		}
		Application.Quit ();
	}

	/// <summary>
	/// A yes re-sends the version check at once, with this object as the caller. If it fails again,
	/// OnReceiveError sees input.Caller == this and shows the same box, so the player can keep
	/// retrying until they quit.
	/// </summary>
	public void OnUpdateDisconForVersionCheck(bool isYes)
	{
		if (isYes) {
		    Call (FUNC_ID.FN_ID_VERSION, new NCaller (this, new object[0]), true);
		} else {
			Application.Quit ();
		}
	}

	public void OnUpdateTimeout (bool isYes)
	{
		if (isYes) {
			// The reload is sent as a message to the scene object named "GameManager", so that
			// object must exist and have a ReloadGame method.
			GameObject.Find ("GameManager").SendMessage ("ReloadGame");
		} else {
			// An analytics event is recorded before quitting, so the choice to quit after a
			// timeout shows up in the tracked data.
			AnalyticsManager.Singleton.TrackEventForReliance("GameTimedOut", new string[] {"Quit"});
			Application.Quit ();
		}
	}

	public void OnReloadGame (bool isYes)
	{
		if (isYes) {
			GameObject.Find ("GameManager").SendMessage ("ReloadGame");
		} else {
			Application.Quit ();
		}
	}

	/// <summary>
	/// Used as the single-button quit box for lost connections, so the value of isYes doesn't
	/// matter.
	/// </summary>
	public void OnUpdateDiscon (bool isYes)
	{
		Application.Quit ();
	}

	public void OnErrorCantProcess (bool isYes)
	{
		Application.Quit ();
	}
	
	/// <summary>
	/// Fills the tables from local data in batches of up to three, with a WaitForEndOfFrame between
	/// batches so the work is spread over several frames. Each Get*FromLocal call sends its own
	/// success report to input.Caller. FN_ID_GET_ALLDATA is reported only after the GetAssetVersion
	/// coroutine has finished.
	/// </summary>
	protected IEnumerator LoadTables (NCaller input)
	{
		GetLevelFromLocal(input);
		GetUserFromLocal(input);
		GetHenchFromLocal(input);
		yield return new WaitForEndOfFrame();
		GetSkillFromLocal(input);
		GetEvolveFromLocal(input);
		GetMixFromLocal(input);
		yield return new WaitForEndOfFrame();
		GetMixingRateFromLocal(input);
		GetAidFromLocal(input);
		GetUserHenchFromLocal(input);
		yield return new WaitForEndOfFrame();	
		GetTeamFromLocal(input);
		GetZoneRewardFromLocal(input);
		GetQuestFromLocal(input);
		yield return new WaitForEndOfFrame();
		GetEQuestFromLocal(input);
		GetEncounterFromLocal(input);
		GetFriendFromLocal(input);
		yield return new WaitForEndOfFrame();
		GetRetryPuzzleFromLocal(input);
		GetStoreItemFromLocal(input);
		GetHenchPriceFromLocal(input);
		yield return new WaitForEndOfFrame();
		GetSocialInviteRewardFromLocal(input);
		GetMailFromLocal(input);
		GetNotificationFromLocal(input);
		yield return new WaitForEndOfFrame();
		GetPVPRankingRewardFromLocal(input);
		GetWorldBossFromLocal(input);
		// Yielding on the started coroutine holds the final success report until the asset version
		// fetch is complete.
		yield return StartCoroutine (GetAssetVersion (input));

		input.Caller.OnSuccessfulCall (JaltaTo.FUNC_ID.FN_ID_GET_ALLDATA);
	}

	/// <summary>
	/// Builds the full-data request. If the input has no "reloadGameReason" parameter, reasonFuncID
	/// is sent as "NONE" and reasonMessage as "EMPTY".
	/// </summary>
	virtual protected string MakeJsonDataForAllData (NCaller input)
	{
		var reasonFuncIDForReloadGame = input.GetParam<ReloadGameReason> ("reloadGameReason");
		JaltaTo.JsonStrBuilder requestBuilder = PutCommonObject (new JaltaTo.JsonStrBuilder ().StartObject(string.Empty), 
			FUNC_ID.FN_ID_GET_ALLDATA)
			.StartObject ("request")
			.SetString("reasonFuncID", reasonFuncIDForReloadGame != null ? reasonFuncIDForReloadGame.FuncID.ToString() : "NONE", false)
			.SetString("reasonMessage", reasonFuncIDForReloadGame != null ? reasonFuncIDForReloadGame.Message : "EMPTY", false)
			.EndObject ().EndObject ();
		
		return requestBuilder.ToString();
	}

	/// <summary>
	/// On success, LoadProgress is set to halfway and the response is handed to the
	/// LoadingEachTable coroutine. The FN_ID_GET_ALLDATA success report is left to that coroutine's
	/// path; only failures are reported here.
	/// </summary>
	virtual protected void ReceiveAllData (RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS) {
			ZENTATROLogger.Log("Succeeded to get the all data", null, ZENTATROLogger.LEVEL.NORMAL, 1);
			LoadProgress = 0.5f;
			StartCoroutine (LoadingEachTable (input, jsonData, null));
		} else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_GET_ALLDATA, result);
		}
	}

	/// <summary>
	/// Ends a load: once the asset version fetch is done, it clears myIsReloadingGame and sets
	/// IsCompletedToLoad before reporting FN_ID_GET_ALLDATA as done.
	/// </summary>
	virtual protected IEnumerator GettingAssetVersion (NCaller input)
	{
		yield return StartCoroutine (GetAssetVersion (input));
		myIsReloadingGame = false;
		IsCompletedToLoad = true;

		input.Caller.OnSuccessfulCall (JaltaTo.FUNC_ID.FN_ID_GET_ALLDATA);
	}
	
	/// <summary>
	/// Reloads the user data and, for a level-up, works out what the level gave the player. It
	/// reads the player's old values before LoadData replaces them and subtracts them afterwards.
	/// </summary>
	virtual protected void ReceiveUser(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS) {
			var isForLevelup = input.GetParam<bool>("isForLevelup");
			var userData = UserDataTable.Singleton != null ? UserDataTable.Singleton : new UserDataTable ();
			// If there is no Player yet, the old values count as 0, so any reward equals the full
			// new values.
			var oldCapacity = userData.Player != null ? userData.Player.HenchSlotCapacity : 0;
			var oldMaxStamina = userData.Player != null ? userData.Player.MaxStamina : 0;
			var oldInvitable = userData.Player != null ? userData.Player.InvitableFriendNumber : 0;

			DataObject newUserData = userData.LoadData (jsonData);

			// Subscribers to OnUpateUserData are told about the new user data before the caller
			// hears of the success.
			if (((UserData) newUserData).OnUpateUserData != null) {
				((UserData) newUserData).OnUpateUserData(((UserData) newUserData));
			}

			LevelupReward levelupReward = null;
			if (isForLevelup) {
				levelupReward = new LevelupReward();
				// Worked example: a slot capacity of 40 before and 45 after gives a
				// RewardHenchSlotCapacity of 5. The stamina and friend rewards are worked out the
				// same way.
				levelupReward.RewardHenchSlotCapacity = userData.Player.HenchSlotCapacity - oldCapacity;
				levelupReward.RewardMaxStamina = userData.Player.MaxStamina - oldMaxStamina;
				levelupReward.RewardInvitableInGameFriends = userData.Player.InvitableFriendNumber - oldInvitable;
			}
			
			ZENTATROLogger.Log("Succeeded to get the user data for userID: " + ((UserData) newUserData).ID, null, ZENTATROLogger.LEVEL.NORMAL, 1);
		    // levelupReward stays null unless the "isForLevelup" parameter was true, so callers
		    // must allow for a null param.
		    input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_GET_USER, levelupReward);
		} else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_GET_USER, result);
		}
	}

	/// <summary>
	/// Like every table receiver below, it reuses the existing singleton table if there is one, or
	/// else creates one. It then fills the table with LoadEachTable and reports under its own
	/// FUNC_ID.
	/// </summary>
	virtual protected void ReceiveFriend(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS) {
			var friendTable = FriendDataTable.Singleton != null ? FriendDataTable.Singleton : new FriendDataTable ();
			LoadEachTable(jsonData, friendTable);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_FRIEND);
		} else {
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_FRIEND, result);
		}
	}

    protected virtual void ReceiveSkill(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var skillTable = SkillDataTable.Singleton != null ? SkillDataTable.Singleton : new SkillDataTable();

            LoadEachTable(jsonData, skillTable);

            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_SKILL);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_SKILL, result);
        }
    }

    protected virtual void ReceiveEvolve(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {

            var renewEvolutionTable = HenchEvolutionDataTable.Singleton != null ? HenchEvolutionDataTable.Singleton : new HenchEvolutionDataTable();

            LoadEachTable(jsonData, renewEvolutionTable);

            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_EVOLVE);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_EVOLVE, result);
        }
    }

    /// <summary>
    /// The new data is loaded into the mixing table, and the success report is sent under
    /// FN_ID_GET_MIX.
    /// </summary>
    protected virtual void ReceiveMixFrom(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var mixTable = HenchMixingDataTable.Singleton != null ? HenchMixingDataTable.Singleton : new HenchMixingDataTable();

            LoadEachTable(jsonData, mixTable);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_MIX);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_MIX, result);
        }
    }

    protected virtual void ReceiveMixingRate(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            HenchMixingRateDataTable mixingRateTable = HenchMixingRateDataTable.Singleton != null ? HenchMixingRateDataTable.Singleton : new HenchMixingRateDataTable();
            LoadEachTable(jsonData, mixingRateTable);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_MIXINGRATE);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_MIXINGRATE, result);
        }
    }

    protected virtual void ReceiveUserHench(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var henchTable = HenchUserDataTable.Singleton != null ? HenchUserDataTable.Singleton : new HenchUserDataTable();

            LoadEachTable(jsonData, henchTable);

            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_USERHENCH);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_USERHENCH, result);
        }
    }

    protected virtual void ReceiveTeam(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var teamTable = HenchTeamDataTable.Singleton != null ? HenchTeamDataTable.Singleton : new HenchTeamDataTable();

            LoadEachTable(jsonData, teamTable);

            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_TEAM);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_TEAM, result);
        }
    }

    protected virtual void ReceiveEncounter(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var renewEncounterTable = EncounterDataTable.Singleton != null ? EncounterDataTable.Singleton : new EncounterDataTable();

            LoadEachTable(jsonData, renewEncounterTable);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_ENCOUNTER);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_ENCOUNTER, result);
        }
    }
    
    protected virtual void ReceiveQuest(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var renewQuestTable = QuestDataTable.Singleton != null ? QuestDataTable.Singleton : new QuestDataTable();

            LoadEachTable(jsonData, renewQuestTable);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_QUEST);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_QUEST, result);
        }
    }

    protected virtual void ReceiveEQuest(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var renewQuestTable = EncounterQuestDataTable.Singleton != null ? EncounterQuestDataTable.Singleton : new EncounterQuestDataTable();

            LoadEachTable(jsonData, renewQuestTable);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_ENCOUNTERQUEST);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_ENCOUNTERQUEST, result);
        }
    }

    /// <summary>
    /// Builds the random-user request, with the "userNumber" input parameter as the request's only
    /// field.
    /// </summary>
    virtual protected string MakeJsonDataForGetRandomUser(NCaller input)
    {
        JaltaTo.JsonStrBuilder requestBuilder = PutCommonObject(new JaltaTo.JsonStrBuilder().StartObject(string.Empty), 
			FUNC_ID.FN_ID_GET_RANDOMUSER)
			.StartObject("request")
			.SetInt("userNumber", input.GetParam<int>("userNumber"), false)
			.EndObject().EndObject();
		
		return requestBuilder.ToString();
	}

	/// <summary>
	/// The response is read as an array. The random-user list is cleared first, so the table ends
	/// up holding only this response's entries. The table itself is passed to the caller as the
	/// success param.
	/// </summary>
	virtual protected void ReceiveRandomUser (RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS) {
			var renewRandomUserTable = FriendDataTable.Singleton != null ? FriendDataTable.Singleton : new FriendDataTable ();
			renewRandomUserTable.ClearRandomUserList ();
			for (int i = 0; i < jsonData.Count; i++) {
				renewRandomUserTable.LoadRandomUserData (jsonData [i]);
			}
			ZENTATROLogger.Log("Success to get random user list", null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall (FUNC_ID.FN_ID_GET_RANDOMUSER, renewRandomUserTable);
		} else {
			input.Caller.OnFailedCall (FUNC_ID.FN_ID_GET_RANDOMUSER, result);
		}
	}

	virtual protected void ReceiveStoreItem (RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS) {
			var storeTable = StoreDataTable.Singleton != null ? StoreDataTable.Singleton : new StoreDataTable ();

			LoadEachTable(jsonData, storeTable);

			input.Caller.OnSuccessfulCall (FUNC_ID.FN_ID_GET_ITEM);
		} else {
			input.Caller.OnFailedCall (FUNC_ID.FN_ID_GET_ITEM, result);
		}
	}

	virtual protected void ReceiveMail (RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS) {
			var mailTable = MailDataTable.Singleton != null ? MailDataTable.Singleton : new MailDataTable ();

			LoadEachTable(jsonData, mailTable);
			input.Caller.OnSuccessfulCall (FUNC_ID.FN_ID_GET_MAIL);
		} else {
			input.Caller.OnFailedCall (FUNC_ID.FN_ID_GET_MAIL, result);
		}
	}

    protected virtual void ReceiveNotification(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var notifyTable = NotificationDataTable.Singleton != null ? NotificationDataTable.Singleton : new NotificationDataTable();

            LoadEachTable(jsonData, notifyTable);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_NOTIFICATION);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_NOTIFICATION, result);
        }
    }

    protected virtual void ReceiveRetryPuzzle(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            RetryDataTable renewRetryTable = RetryDataTable.Singleton != null ? RetryDataTable.Singleton : new RetryDataTable();

            LoadEachTable(jsonData, renewRetryTable);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_RETRYPUZZLE);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_RETRYPUZZLE, result);
        }
    }

    /// <summary>
    /// Each array element is loaded as a world-ranker entry into the friend table, with no clearing
    /// first. The table is passed back to the caller as the success param.
    /// </summary>
    protected virtual void ReceivePVPRanking(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var renewRandomUserTable = FriendDataTable.Singleton != null ? FriendDataTable.Singleton : new FriendDataTable();

            for (int i = 0; i < jsonData.Count; i++)
            {
                renewRandomUserTable.LoadWorldRankerData(jsonData[i]);
            }
            ZENTATROLogger.Log("Success to get pvp ranking list", null, ZENTATROLogger.LEVEL.NORMAL, 1);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_PVPRANKING, renewRandomUserTable);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_PVPRANKING, result);
        }
    }

    /// <summary>
    /// Each array element is loaded into the world boss table one by one with LoadData, not with
    /// LoadEachTable.
    /// </summary>
    protected virtual void ReceiveWorldBoss(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var renewTable = WorldBossDataTable.Singleton != null ? WorldBossDataTable.Singleton : new WorldBossDataTable();

            for (int i = 0; i < jsonData.Count; i++)
            {
                renewTable.LoadData(jsonData[i]);
            }
            ZENTATROLogger.Log("Success to get world boss list", null, ZENTATROLogger.LEVEL.NORMAL, 1);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_USREWORLDBOSS, renewTable);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_USREWORLDBOSS, result);
        }
    }

	protected virtual void ReceiveSpecialEncounter(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			var renewTable = SpecialEncounterDataTable.Singleton != null ? SpecialEncounterDataTable.Singleton : new SpecialEncounterDataTable();
			// ClearToUpdate runs before loading, so the table is reset before the new response is
			// loaded into it.
			renewTable.ClearToUpdate();
			LoadEachTable(jsonData, renewTable);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_SPECIALENCOUNTER);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_SPECIALENCOUNTER, result);
		}
	}

	protected virtual void ReceiveDailyMission(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			var renewTable = DailyMissionDataTable.Singleton != null ? DailyMissionDataTable.Singleton : new DailyMissionDataTable();
			// The daily missions are cleared before loading, so missions missing from the new
			// response don't remain.
			renewTable.Clear();
			LoadEachTable(jsonData, renewTable);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_DAILYMISSION);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_DAILYMISSION, result);
		}
	}

	/// <summary>
	/// Reads Resources/Json/LEVEL into the level table. If the asset is missing or empty, it logs
	/// an error and loads nothing. It still reports FN_ID_UPATE_LEVEL as a success, so LoadTables
	/// carries on either way.
	/// </summary>
	virtual protected void GetLevelFromLocal(NCaller input)
	{
		string theFileName = "LEVEL";
		
		string jsonString = string.Empty;
		TextAsset txtObj = (TextAsset)Resources.Load("Json/" + theFileName, typeof(TextAsset));
		if (txtObj != null)
		{
			jsonString = txtObj.text;
		}
		
		// myDebugOnGUIString holds the latest loading status and is replaced with the error text
		// if the load fails.
		myDebugOnGUIString = GetType().ToString() + "::LoadTables: start loading " + theFileName;
		if (string.IsNullOrEmpty(jsonString))
		{
			myDebugOnGUIString = GetType().ToString() + "::LoadTables: Can't load data with file name:" + theFileName;
			ZENTATROLogger.Log (myDebugOnGUIString, ZENTATROLogger.LEVEL.ERROR);
		}
		else
		{
			var levelTable = LevelDataTable.Singleton != null ? LevelDataTable.Singleton : new LevelDataTable ();
			LoadEachTableFromJsonString (jsonString, levelTable);
		}

		input.Caller.OnSuccessfulCall (FUNC_ID.FN_ID_UPATE_LEVEL);
	}

	/// <summary>
	/// Loads the user table. A user JSON saved in PlayerPrefs is used first; the bundled
	/// Resources/Json/USER asset is read only when no saved value exists.
	/// </summary>
	virtual protected void GetUserFromLocal(NCaller input)
	{
		string theFileName = "USER";
		
		string jsonString = string.Empty;

		if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_USER))) {
			jsonString = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_USER));
		} else {
			TextAsset txtObj = (TextAsset)Resources.Load("Json/" + theFileName, typeof(TextAsset));
			if (txtObj != null)
			{
				jsonString = txtObj.text;
			}
		}
		
		myDebugOnGUIString = GetType().ToString() + "::LoadTables: start loading " + theFileName;
		if (string.IsNullOrEmpty(jsonString))
		{
			myDebugOnGUIString = GetType().ToString() + "::LoadTables: Can't load data with file name:" + theFileName;
			ZENTATROLogger.Log (myDebugOnGUIString, ZENTATROLogger.LEVEL.ERROR);
		}
		else
		{
			var userTable = UserDataTable.Singleton != null ? UserDataTable.Singleton : new UserDataTable ();
			LoadEachTableFromJsonString (jsonString, userTable);
		}

		// As with the level table, FN_ID_GET_USER is reported as a success even when no user JSON
		// was found and nothing was loaded.
		input.Caller.OnSuccessfulCall (FUNC_ID.FN_ID_GET_USER);
	}
}
