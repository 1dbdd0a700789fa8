/*
 * Builds the request bodies for account calls, reads their replies, and fills the game's data
 * tables from JSON files bundled under Resources/Json. Each MakeJsonData method starts from
 * PutCommonObject with its FUNC_ID and adds a "request" object, most of whose values come from the
 * NCaller's named params. Each Receive method checks the result code, writes what the reply gives
 * into UserDataTable's Player or SystemConfig, and then calls one of the caller's OnSuccessfulCall
 * or OnFailedCall with the same FUNC_ID. The local loaders reuse a table's singleton or create
 * one, hand it to LoadTableFromLocal, and most then report their table's read function as
 * succeeded. GetAssetVersion sets LoadProgress to 1.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// Set by GameManager when the default hench selection fails.
	/// </summary>
	public UIMessagebox.OnMessageboxButtonClicked OnRetry;

	/// <summary>
	/// The reply names the lowest client version the server takes and its own clock. An older client
	/// gets FAIL, which leads to the update prompt.
	/// </summary>
	protected virtual void ReceiveGameVersion(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		// The clock is set before the version check, so a client then turned away as too old still
		// keeps the server's time. With a serverTime of 5000 and a running time of 40,
		// ServerStartTime is 4960.
		if (result == RESULT_CODE.SUCCESS)
		{
			// GetCurServerTime counts on from here: the running time is taken off so that it gives
			// serverTime now.
			SystemConfig.ServerStartTime = (long)jsonData["serverTime"] - SystemConfig.GetClientRunningTime();

			string requiredVersion = (string)jsonData["clientVersion"];
			// System.Version compares each part as a number, so "1.10.0" is newer than "1.9.2",
			// which a plain string comparison would get wrong. A version string without at least a
			// major and a minor part makes the constructor throw.
			if (new System.Version(SystemConfig.Version) < new System.Version(requiredVersion))
			{
				ZENTATROLogger.Log("Client version " + SystemConfig.Version + " is older than " + requiredVersion, ZENTATROLogger.LEVEL.WARNING);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_VERSION, RESULT_CODE.FAIL);
				// Without this return the caller would hear of success as well as failure.
				return;
			}

			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_VERSION);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_VERSION, result);
		}
	}

	protected virtual string MakeJsonDataForLogin(NCaller input)
	{
		// devicePlatform is sent as the enum's name, for example "ANDROID", not its number 1,
		// while servicePlatform is sent as an int. The two EndObject calls close "request" and
		// then the outer object.
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_LOGIN_USER).StartObject("request")
			.SetString("userId", input.GetParam<string>("userId"), false)
			.SetString("servicePlatformId", input.GetParam<string>("servicePlatformId"), false)
			.SetInt("servicePlatform", input.GetParam<int>("servicePlatform"), false)
			.StartArray("appFriendId").SetStringArray(input.GetParam<string[]>("appFriendId"), true)
			.SetString("devicePlatform", input.GetParam<DevicePlatform>("devicePlatform").ToString(), false)
			.SetString("deviceModel", input.GetParam<string>("deviceModel"), false)
			.SetString("deviceToken", input.GetParam<string>("deviceToken"), false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// The reply is the player's user row. The result code says what kind of login it was, and the
	/// caller gets it as param: null for a player who is ready, the player's ID (a string) for one
	/// who still has to choose a default hench, or OtherAccountInfo, read from "otherAccount", when
	/// the service platform ID already belongs to an account.
	/// </summary>
	protected virtual void ReceiveLoginUser(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		// Any code other than these five success codes, including every FAIL code, goes to
		// OnFailedCall unchanged.
		if (result == RESULT_CODE.SUCCESS || result == RESULT_CODE.SUCCESS_WITHOUT_SERVICEPLATFORMID
			|| result == RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH
			|| result == RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT || result == RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT_WITHOUT_DEFAULTHENCH)
		{
			// LoadData fills the table from the whole reply, so Player is read from the table only
			// after that call.
			var userTable = UserDataTable.Singleton != null ? UserDataTable.Singleton : new UserDataTable();
			userTable.LoadData(jsonData);
			UserData player = userTable.Player;

			object param = null;
			// SUCCESS and SUCCESS_WITHOUT_SERVICEPLATFORMID leave param null.
			if (result == RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH)
			{
				param = player.ID;
			}
			else if (result == RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT || result == RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT_WITHOUT_DEFAULTHENCH)
			{
				OtherAccountInfo otherAccount = new OtherAccountInfo();
				otherAccount.ID = (string)jsonData["otherAccount"]["userId"];
				otherAccount.Name = (string)jsonData["otherAccount"]["name"];
				otherAccount.Level = (int)jsonData["otherAccount"]["level"];
				// WithHench is true only for SUCCESS_WITH_OTHERACCOUNT. The _WITHOUT_DEFAULTHENCH
				// variant gives false.
				otherAccount.WithHench = (result == RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT);
				param = otherAccount;
			}

			ZENTATROLogger.Log("Success to login with userID: " + player.ID + " result: " + result, null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_LOGIN_USER, param);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_LOGIN_USER, result);
		}
	}

	protected virtual void ReceiveLogoutUser(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		// Nothing local is cleared here; the caller only hears the outcome.
		if (result == RESULT_CODE.SUCCESS)
		{
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_LOGOUT_USER);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_LOGOUT_USER, result);
		}
	}

	protected virtual string MakeJsonDataForChangeUserName(NCaller input)
	{
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_CHANGE_NAME).StartObject("request")
			.SetString("userId", input.GetParam<string>("userId"), false)
			.SetString("userName", input.GetParam<string>("userName"), false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// The name the server stored becomes the player's and the device's, and goes to the caller.
	/// </summary>
	protected virtual void ReceiveChangeUserName(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			// The name is taken from the reply rather than from the request's userName, so the
			// caller gets what the server kept.
			string userName = (string)jsonData["userName"];
			UserData player = UserDataTable.Singleton.Player;
			player.Name = userName;
			SystemConfig.StoredUserName = userName;

			// Listeners are told only after both the player and the device hold the new name. The
			// null check covers a player with no listener.
			if (player.OnUpateUserData != null) player.OnUpateUserData(player);

			ZENTATROLogger.Log("Success to change the user name to " + userName, null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_CHANGE_NAME, userName);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_CHANGE_NAME, result);
		}
	}

	protected virtual string MakeJsonDataForTryConversion(NCaller input)
	{
		// Unlike the login request, this request carries the user name and no device fields.
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_TRY_CONVERSION).StartObject("request")
			.SetString("userId", input.GetParam<string>("userId"), false)
			.SetString("userName", input.GetParam<string>("userName"), false)
			.SetString("servicePlatformId", input.GetParam<string>("servicePlatformId"), false)
			.SetInt("servicePlatform", input.GetParam<int>("servicePlatform"), false)
			.StartArray("appFriendId").SetStringArray(input.GetParam<string[]>("appFriendId"), true)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// The player's account now carries the service platform ID. The reply gives the account's ID;
	/// the caller gets it as param when that account still has to choose a default hench, else null.
	/// </summary>
	protected virtual void ReceiveTryConversion(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		// SUCCESS_WITHOUT_DEFAULTHENCH is accepted here too. Every other code is a failure.
		if (result == RESULT_CODE.SUCCESS || result == RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH)
		{
			UserData player = UserDataTable.Singleton.Player;
			// The reply's userId replaces the local one, so the player can end up as a different
			// account than before the call.
			player.ID = (string)jsonData["userId"];
			// The service platform values come from the request's params, not from the reply. The
			// int param is cast back to ServicePlatform.
			player.ServicePlatformID = input.GetParam<string>("servicePlatformId");
			player.ServicePlatformKind = (ServicePlatform)input.GetParam<int>("servicePlatform");

			ZENTATROLogger.Log("Success to convert the account with userID: " + player.ID, null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_TRY_CONVERSION, result == RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH ? player.ID : null);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_TRY_CONVERSION, result);
		}
	}

	protected virtual string MakeJsonDataForSelectDefaultHench(NCaller input)
	{
		// Only the chosen hench's id is added to the common object.
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_SELECT_DEFAULTHENCH).StartObject("request")
			.SetString("henchId", input.GetParam<string>("henchId"), false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// The server gives the new player the chosen hench and a team. All data is then loaded again,
	/// so the caller hears of the full load too.
	/// </summary>
	protected virtual void ReceiveSelectDefaultHench(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			ZENTATROLogger.Log("Success to select the default hench: " + input.GetParam<string>("henchId"), null, ZENTATROLogger.LEVEL.NORMAL, 1);
			// The full reload is started before the caller is told of success, so the same caller
			// gets the reload's callbacks after this one.
			ClientNetwork.UPDATE_ALLDATA(input.Caller);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_SELECT_DEFAULTHENCH);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_SELECT_DEFAULTHENCH, result);
		}
	}

	protected virtual string MakeJsonDataForSetSystemInfo(NCaller input)
	{
		// usePush goes as a JSON bool beside the device token.
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_SET_SYSTEMINFO).StartObject("request")
			.SetString("deviceToken", input.GetParam<string>("deviceToken"), false)
			.SetBool("usePush", input.GetParam<bool>("usePush"), false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	protected virtual void ReceiveSetSystemInfo(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_SET_SYSTEMINFO);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_SET_SYSTEMINFO, result);
		}
	}

	/// <summary>
	/// Update has already added the point locally; the server is told the stamina that gives.
	/// </summary>
	protected virtual string MakeJsonDataForUpdateStamina(NCaller input)
	{
		// The stamina is read from Player when the body is built, not from the request's params,
		// so Player must already be loaded.
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_UPDATE_STAMINA).StartObject("request")
			.SetInt("stamina", UserDataTable.Singleton.Player.Stamina, false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// The server's stamina replaces the local one.
	/// </summary>
	protected virtual void ReceiveUpdateStamina(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			UserData player = UserDataTable.Singleton.Player;
			// The server's value replaces the local one even when the two differ, so local changes
			// made after the request can be lost.
			player.Stamina = (int)jsonData["stamina"];

			if (player.OnUpateUserData != null) player.OnUpateUserData(player);

			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_UPDATE_STAMINA);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_UPDATE_STAMINA, result);
		}
	}

	protected virtual string MakeJsonDataForUpdatePVPStamina(NCaller input)
	{
		// As with stamina, the PVP stamina comes from Player at build time.
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_UPDATE_PVPSTAMINA).StartObject("request")
			.SetInt("pvpStamina", UserDataTable.Singleton.Player.PVPStamina, false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	protected virtual void ReceiveUpdatePVPStamina(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			UserData player = UserDataTable.Singleton.Player;
			// The server's PVP stamina overwrites the local value before listeners are told.
			player.PVPStamina = (int)jsonData["pvpStamina"];

			if (player.OnUpateUserData != null) player.OnUpateUserData(player);

			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_UPDATE_PVPSTAMINA);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_UPDATE_PVPSTAMINA, result);
		}
	}

	/// <summary>
	/// Gems and the slot capacity are replaced by the server's totals.
	/// </summary>
	protected virtual void ReceivePurchaseHenchSlot(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			UserData player = UserDataTable.Singleton.Player;
			// Both values are totals from the server, not amounts to add to the local ones.
			player.Gems = (int)jsonData["gem"];
			player.HenchSlotCapacity = (int)jsonData["henchSlotCapacity"];

			if (player.OnUpateUserData != null) player.OnUpateUserData(player);

			ZENTATROLogger.Log("Success to purchase hench slots");
			// The caller gets the updated player as param.
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_PURCHASE_HENCHSLOT, player);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_PURCHASE_HENCHSLOT, result);
		}
	}

	/// <summary>
	/// The versions normally come with the full data rows; the bundled ASSETVERSION file fills the
	/// table only when it is still empty. Loading ends here.
	/// </summary>
	protected virtual IEnumerator GetAssetVersion(NCaller input)
	{
		// The file is read only when there is no table yet or the table has no rows, so versions
		// already loaded are never replaced from the bundle.
		if (AssetVersionDataTable.Singleton == null || AssetVersionDataTable.Singleton.GetAll().Count == 0)
		{
			var assetVersionTable = AssetVersionDataTable.Singleton != null ? AssetVersionDataTable.Singleton : new AssetVersionDataTable();
			// ParamID.NONE means no copy kept on the device is matched against the file's rows.
			LoadTableFromLocal("ASSETVERSION", assetVersionTable, SystemConfig.ParamID.NONE);
		}

		LoadProgress = 1f;
		// The coroutine ends after a single step and never waits.
		yield break;
	}

	/// <summary>
	/// Loads the bundled Resources/Json file into table. storedParamID names a copy kept on the
	/// device whose rows are matched with the file's, as LoadEachTable does with the server's.
	/// A missing or empty file only logs an error.
	/// </summary>
	private void LoadTableFromLocal(string theFileName, ILoadDataForJson table, SystemConfig.ParamID storedParamID)
	{
		string jsonString = string.Empty;
		// Resources.Load with typeof(TextAsset) returns null when no such asset exists, and the
		// null check below handles that.
		TextAsset txtObj = (TextAsset)Resources.Load("Json/" + theFileName, typeof(TextAsset));
		if (txtObj != null)
		{
			jsonString = txtObj.text;
		}

		// The start message is kept for on-screen debugging and is overwritten by the error
		// message when the file cannot be read.
		myDebugOnGUIString = GetType().ToString() + "::LoadTables: start loading " + theFileName;
		if (string.IsNullOrEmpty(jsonString))
		{
			myDebugOnGUIString = GetType().ToString() + "::LoadTables: Can't load data with file name:" + theFileName;
			ZENTATROLogger.Log(myDebugOnGUIString, ZENTATROLogger.LEVEL.ERROR);
			return;
		}

		string storedDataString = null;
		// With NONE, storedDataString stays null and no device copy is read from PlayerPrefs.
		if (storedParamID != SystemConfig.ParamID.NONE)
		{
			storedDataString = PlayerPrefs.GetString(SystemConfig.GetParamName(storedParamID));
		}
		LoadEachTableFromJsonString(jsonString, table, storedDataString);
	}

	/// <summary>
	/// As GetUserFromLocal does, a loader reports the read function of its table to the caller.
	/// Tables the server has no read function for (hench, aid, zone reward, hench price, invite
	/// reward, PVP ranking reward) report nothing.
	/// </summary>
	protected virtual void GetHenchFromLocal(NCaller input)
	{
		// HenchUserDataTable.ReadHench copies each kind's base values from HenchDataTable, so this
		// table has to be loaded before HENCHUSER.
		LoadTableFromLocal("HENCH", HenchDataTable.Singleton != null ? HenchDataTable.Singleton : new HenchDataTable(), SystemConfig.ParamID.NONE);
	}

	protected virtual void GetSkillFromLocal(NCaller input)
	{
		LoadTableFromLocal("SKILL", SkillDataTable.Singleton != null ? SkillDataTable.Singleton : new SkillDataTable(), SystemConfig.ParamID.NONE);
		// The success is reported after the load has returned, even when the file could not be
		// read and only an error was logged.
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_SKILL);
	}

	protected virtual void GetEvolveFromLocal(NCaller input)
	{
		LoadTableFromLocal("EVOLUTION", HenchEvolutionDataTable.Singleton != null ? HenchEvolutionDataTable.Singleton : new HenchEvolutionDataTable(), SystemConfig.ParamID.NONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_EVOLVE);
	}

	protected virtual void GetMixFromLocal(NCaller input)
	{
		LoadTableFromLocal("MIXING", HenchMixingDataTable.Singleton != null ? HenchMixingDataTable.Singleton : new HenchMixingDataTable(), SystemConfig.ParamID.NONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_MIX);
	}

	protected virtual void GetMixingRateFromLocal(NCaller input)
	{
		LoadTableFromLocal("MIXINGRATE", HenchMixingRateDataTable.Singleton != null ? HenchMixingRateDataTable.Singleton : new HenchMixingRateDataTable(), SystemConfig.ParamID.NONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_MIXINGRATE);
	}

	protected virtual void GetAidFromLocal(NCaller input)
	{
		LoadTableFromLocal("AID", AidDataTable.Singleton != null ? AidDataTable.Singleton : new AidDataTable(), SystemConfig.ParamID.NONE);
	}

	protected virtual void GetUserHenchFromLocal(NCaller input)
	{
		// Each row's LoadData checks recipes only in the evolution and mixing tables that already
		// exist, so loading EVOLUTION and MIXING first lets owned henches discover and ready
		// recipes.
		LoadTableFromLocal("HENCHUSER", HenchUserDataTable.Singleton != null ? HenchUserDataTable.Singleton : new HenchUserDataTable(), SystemConfig.ParamID.NONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_USERHENCH);
	}

	protected virtual void GetTeamFromLocal(NCaller input)
	{
		LoadTableFromLocal("HENCHTEAM", HenchTeamDataTable.Singleton != null ? HenchTeamDataTable.Singleton : new HenchTeamDataTable(), SystemConfig.ParamID.NONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_TEAM);
	}

	protected virtual void GetZoneRewardFromLocal(NCaller input)
	{
		// The ENCOUNTERREWARD file fills SubZoneRewardDataTable.
		LoadTableFromLocal("ENCOUNTERREWARD", SubZoneRewardDataTable.Singleton != null ? SubZoneRewardDataTable.Singleton : new SubZoneRewardDataTable(), SystemConfig.ParamID.NONE);
	}

	protected virtual void GetQuestFromLocal(NCaller input)
	{
		// DATA_QUEST names the copy kept on the device whose rows are matched with the file's
		// quest rows.
		LoadTableFromLocal("QUEST", QuestDataTable.Singleton != null ? QuestDataTable.Singleton : new QuestDataTable(), SystemConfig.ParamID.DATA_QUEST);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_QUEST);
	}

	protected virtual void GetEQuestFromLocal(NCaller input)
	{
		LoadTableFromLocal("ENCOUNTERQUEST", EncounterQuestDataTable.Singleton != null ? EncounterQuestDataTable.Singleton : new EncounterQuestDataTable(), SystemConfig.ParamID.DATA_EQUEST);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_ENCOUNTERQUEST);
	}

	protected virtual void GetEncounterFromLocal(NCaller input)
	{
		// The ENCOUNTER file is matched against the DATA_SUBZONE copy, not a copy named after
		// encounters.
		LoadTableFromLocal("ENCOUNTER", EncounterDataTable.Singleton != null ? EncounterDataTable.Singleton : new EncounterDataTable(), SystemConfig.ParamID.DATA_SUBZONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_ENCOUNTER);
	}

	protected virtual void GetFriendFromLocal(NCaller input)
	{
		LoadTableFromLocal("FRIEND", FriendDataTable.Singleton != null ? FriendDataTable.Singleton : new FriendDataTable(), SystemConfig.ParamID.NONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_FRIEND);
	}

	protected virtual void GetRetryPuzzleFromLocal(NCaller input)
	{
		LoadTableFromLocal("RETRYPUZZLE", RetryDataTable.Singleton != null ? RetryDataTable.Singleton : new RetryDataTable(), SystemConfig.ParamID.NONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_RETRYPUZZLE);
	}

	protected virtual void GetStoreItemFromLocal(NCaller input)
	{
		LoadTableFromLocal("ITEM", StoreDataTable.Singleton != null ? StoreDataTable.Singleton : new StoreDataTable(), SystemConfig.ParamID.NONE);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_ITEM);
	}

	protected virtual void GetHenchPriceFromLocal(NCaller input)
	{
		LoadTableFromLocal("HENCHPRICE", HenchPriceDataTable.Singleton != null ? HenchPriceDataTable.Singleton : new HenchPriceDataTable(), SystemConfig.ParamID.NONE);
	}

	protected virtual void GetSocialInviteRewardFromLocal(NCaller input)
	{
		LoadTableFromLocal("SNINVITEREWARD", SocialInviteRewardDataTable.Singleton != null ? SocialInviteRewardDataTable.Singleton : new SocialInviteRewardDataTable(), SystemConfig.ParamID.NONE);
	}

	protected virtual void GetMailFromLocal(NCaller input)
	{
		// A stored copy is matched here. MailData.SetData reads isNew from a stored row when one
		// is given, and a mail without one stays new.
		LoadTableFromLocal("MAIL", MailDataTable.Singleton != null ? MailDataTable.Singleton : new MailDataTable(), SystemConfig.ParamID.DATA_MAIL);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_MAIL);
	}

	protected virtual void GetNotificationFromLocal(NCaller input)
	{
		// Notifications are matched with their own stored copy, DATA_NOTIFICATION.
		LoadTableFromLocal("NOTIFICATION", NotificationDataTable.Singleton != null ? NotificationDataTable.Singleton : new NotificationDataTable(), SystemConfig.ParamID.DATA_NOTIFICATION);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_NOTIFICATION);
	}

	protected virtual void GetPVPRankingRewardFromLocal(NCaller input)
	{
		LoadTableFromLocal("PVPRANKINGREWARD", PVPRankingRewardDataTable.Singleton != null ? PVPRankingRewardDataTable.Singleton : new PVPRankingRewardDataTable(), SystemConfig.ParamID.NONE);
	}

	protected virtual void GetWorldBossFromLocal(NCaller input)
	{
		// World boss rows are matched with the DATA_WORLDBOSS copy, and success is reported under
		// FN_ID_GET_USREWORLDBOSS.
		LoadTableFromLocal("WORLDBOSS", WorldBossDataTable.Singleton != null ? WorldBossDataTable.Singleton : new WorldBossDataTable(), SystemConfig.ParamID.DATA_WORLDBOSS);
		input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_USREWORLDBOSS);
	}
}
