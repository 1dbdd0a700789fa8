/*
 * Builds request bodies and handles server responses for daily missions, bonus rewards, PVP
 * matches, friend management, user search, mail, notifications, social rewards and the world boss
 * start. Each MakeJsonDataFor method opens a root object, lets PutCommonObject add the shared
 * fields for its FUNC_ID, then nests the call-specific values under "request". Each Receive
 * handler reads the same NCaller parameters the builder used, checks the echoed server values
 * against them, updates the shared singletons (UserDataTable, FriendDataTable, MailDataTable,
 * NotificationDataTable), and ends with one OnSuccessfulCall or OnFailedCall on input.Caller.
 * Handlers that change the player's balances or state invoke OnUpateUserData before reporting
 * success.
 */
using UnityEngine;
using System;

using JaltaTo;
using System.Collections.Generic;

using LitJson;

public partial class NetworkComm : MonoBehaviour, NetworkCaller {

	#region Check daily mission

	/// <summary>
	/// The "targetMission" and "count" parameters must be the ones the check request was made with.
	/// A validDate mismatch means the mission's day has changed on the server. In that case the
	/// daily missions are fetched again and success is reported with null, without touching the
	/// stale mission.
	/// </summary>
	protected virtual void ReceiveCheckDailyMission(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			DailyMissionData targetMission = input.GetParam<DailyMissionData>("targetMission");
			string validDateString = (string)jsonData["validDate"];
			if (targetMission.ValidDateString.Equals(validDateString) == false) {
				ClientNetwork.GET_DAILYMISSION(input.Caller);
				input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_CHECK_DAILYMISSION, null);
				return;
			}

			int count = input.GetParam<int>("count");
			// Missions with a count condition count down. For example, CountCondition 5 with a
			// "count" of 2 becomes 3. Missions whose kind is NONE keep their value.
			if (targetMission.CountConditionKind != DailyMissionData.CountCondKind.NONE) {
				targetMission.CountCondition -= count;
			}

			string id = (string)jsonData["id"];
			// The mission is marked cleared only when the server echoes this mission's id. Any
			// other id leaves IsCleared as it was.
			if (id.Equals(targetMission.ID) == true) {
				targetMission.IsCleared = true;
			}

			ZENTATROLogger.Log("Success to check daily mission with id: " + targetMission.ID, ZENTATROLogger.LEVEL.NORMAL);

			// The caller gets the mission object only when it is cleared. A null result means
			// progress was recorded but the mission is not yet complete.
			if(targetMission.IsCleared == false) {
				targetMission = null;
			}

			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_CHECK_DAILYMISSION, targetMission);
		}
		else {
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_CHECK_DAILYMISSION, result);
		}
	}

	#endregion

	#region Get daily mission reward
	protected virtual string MakeJsonDataForGetDailyMissionReward(NCaller input) {
		DailyMissionData targetMission = input.GetParam<DailyMissionData>("targetMission");
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD).StartObject("request").SetString("id", targetMission.ID).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// Snapshots the player's coins and gems before applying the reward, so the caller can show the
	/// before and after amounts. A null success result means the mission's day had already changed,
	/// and a daily mission refetch has been started.
	/// </summary>
	protected virtual void ReceiveGetDailyMissionReward(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			DailyMissionData targetMission = input.GetParam<DailyMissionData>("targetMission");
			UserData myPlayer = UserDataTable.Singleton.Player;

			QuestReward rewardData = new QuestReward();
			
			string validDateString = (string)jsonData["validDate"];
			// The day is compared first, then the id. Both checks run before any balance is
			// changed, so an id mismatch fails the call with the player's coins, gems and bonus
			// points untouched.
			if (validDateString.Equals(targetMission.ValidDateString) == true) {
				rewardData.ID = targetMission.ID;
				rewardData.CoinBeforeReward = myPlayer.Coins;
				rewardData.GemBeforeReward = myPlayer.Gems;
				
				string id = (string)jsonData["id"];
				if (targetMission.ID.Equals(id) == false) {
					ZENTATROLogger.Log("Client request to get reward for daily mission ID: " + targetMission.ID + " , but the server sent rewarded daily mission ID: " + id, ZENTATROLogger.LEVEL.ERROR);
					input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD, RESULT_CODE.FAIL);
					return;
				}

				rewardData.RewardCoin = (int)jsonData["rewardCoin"];
				rewardData.RewardGem = (int)jsonData["rewardGem"];
				rewardData.RewardBonusPoint = (int)jsonData["rewardBonusPoint"];

				// Rewards are added as amounts on top of the current totals. For example, 100
				// coins plus a rewardCoin of 50 gives 150.
				myPlayer.Coins += rewardData.RewardCoin;
				myPlayer.Gems += rewardData.RewardGem;
				myPlayer.DailyBonusPoints += rewardData.RewardBonusPoint;
			}
			else {
				rewardData = null;
				ClientNetwork.GET_DAILYMISSION(input.Caller);
			}
			
			// GetReward is set on both branches, including a day mismatch, so the old mission
			// cannot be claimed again before the refetch replaces it.
			if (targetMission != null) {
				targetMission.GetReward = true;
			}
			
			if (rewardData != null && myPlayer.OnUpateUserData != null) {
				myPlayer.OnUpateUserData(myPlayer);
			}
			
			ZENTATROLogger.Log("Success to get daily mission reward", ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD, rewardData);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD, result);
		}
	}
	#endregion

	#region Get bonus reward
	/// <summary>
	/// bonusId is an int parameter but is sent as its decimal string, alongside the validDate
	/// string that the response must echo.
	/// </summary>
	protected virtual string MakeJsonDataForGetBonusReward(NCaller input) {
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_GET_BONUS_REWARD).StartObject("request").SetString("validDate", input.GetParam<string>("validDate")).SetString("bonusId", input.GetParam<int>("bonusId").ToString()).EndObject().EndObject();
		return builder.ToString();
	}

	/// <summary>
	/// Works like the daily mission reward, but it matches only the validDate. The reward ID is the
	/// bonusId turned into a string.
	/// </summary>
	protected virtual void ReceiveGetBonusReward(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			string requestedValidDateString = input.GetParam<string>("validDate");
			UserData myPlayer = UserDataTable.Singleton.Player;
			
			QuestReward rewardData = new QuestReward();
			
			string validDateString = (string)jsonData["validDate"];
			if (requestedValidDateString.Equals(validDateString) == true) {
				rewardData.ID = input.GetParam<int>("bonusId").ToString();
				rewardData.CoinBeforeReward = myPlayer.Coins;
				rewardData.GemBeforeReward = myPlayer.Gems;
				
				rewardData.RewardCoin = (int)jsonData["rewardCoin"];
				rewardData.RewardGem = (int)jsonData["rewardGem"];

				myPlayer.Coins += rewardData.RewardCoin;
				myPlayer.Gems += rewardData.RewardGem;

				// The ID is parsed back to an int to choose a flag. A bonusId of 1 sets
				// GotBonusReward1 and 2 sets GotBonusReward2; any other value grants the coins and
				// gems but sets neither flag.
				if (int.Parse(rewardData.ID) == 1) {
					myPlayer.GotBonusReward1 = true;
				}
				else if (int.Parse(rewardData.ID) == 2) {
					myPlayer.GotBonusReward2 = true;
				}
			}
			else {
				rewardData = null;
				ClientNetwork.GET_DAILYMISSION(input.Caller);
			}
			
			if (rewardData != null && myPlayer.OnUpateUserData != null) {
				myPlayer.OnUpateUserData(myPlayer);
			}
			
			ZENTATROLogger.Log("Success to get bonus reward", ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_GET_BONUS_REWARD, rewardData);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_GET_BONUS_REWARD, result);
		}
	}
	#endregion

	#region Get PVP opponent
	/// <summary>
	/// The response body is a JSON array with one entry per opponent. The opponent list is cleared
	/// before loading, so it holds only this response's opponents.
	/// </summary>
	protected virtual void ReceivePVPOpponent(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			// Uses the FriendDataTable singleton when there is one, and otherwise creates a new
			// table.
			FriendDataTable friendTable = (FriendDataTable.Singleton != null)? FriendDataTable.Singleton : new FriendDataTable();
			friendTable.ClearOpponentList();

			int count = jsonData.Count;
			if (count > 0) {
				for (int i = 0; i < count; ++i) {
					friendTable.LoadOpponentData(jsonData[i]);
				}
			}
			else {
				// An empty array still clears the old opponents, but it is reported as a null
				// table, so callers can tell "no opponents" apart from a loaded list.
				friendTable = null;
			}
			ZENTATROLogger.Log("Success to get pvp opponent", ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_GET_PVPOPPONENT, friendTable);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_GET_PVPOPPONENT, result);
		}
	}
	#endregion

	#region Request to start PVP
	protected virtual string MakeJsonDataForStartPVP(NCaller input) {
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_START_PVP).StartObject("request").SetString("userId", input.GetParam<string>("userId")).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// The requested userId must already be in the opponent list that ReceivePVPOpponent loaded,
	/// and the server must echo the same userId. Otherwise the call fails and the player is not
	/// changed.
	/// </summary>
	protected virtual void ReceiveStartPVP(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			string userId = (string)input.GetParam<string>("userId");
			
			FriendData opponent = FriendDataTable.Singleton.FindOpponent(userId);
			UserData myPlayer = UserDataTable.Singleton.Player;
			
			if (opponent == null || opponent.UserID.Equals((string)jsonData["userId"]) == false) {
				ZENTATROLogger.Log("Client request to get the opponent userID:: " + userId + " , but the server sent the opponent userID: " + (string)jsonData["userId"], ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_START_PVP, RESULT_CODE.FAIL);
				return;
			}

			// pvpStamina is the server's new total and replaces the local value; it is not a
			// delta.
			myPlayer.PVPStamina = (int)jsonData["pvpStamina"];

			if (myPlayer.OnUpateUserData != null) {
				myPlayer.OnUpateUserData(myPlayer);
			}

			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_START_PVP, opponent);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_START_PVP, result);
		}
	}
	#endregion

	#region Request the result of the PVP
	protected virtual string MakeJsonDataForRequestPVPResult(NCaller input) {
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_REQUEST_PVPRESULT).StartObject("request").SetString("userId", input.GetParam<string>("userId")).SetBool("isCleared", input.GetParam<bool>("isCleared")).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// The "userId" and "isCleared" parameters must match those sent by
	/// MakeJsonDataForRequestPVPResult. The opponent must still be in the opponent list, and both
	/// the echoed userId and the echoed isCleared must agree. Any mismatch fails the call before
	/// player state changes.
	/// </summary>
	protected virtual void ReceiveRequestPVPResult(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			string userID = input.GetParam<string>("userId");
			FriendData opponent = null;

			opponent = FriendDataTable.Singleton.FindOpponent(userID);

			bool isCleared = input.GetParam<bool>("isCleared");

			UserData myPlayer = UserDataTable.Singleton.Player;

			PVPReward rewardData = new PVPReward();
			if (opponent == null || opponent.UserID.Equals((string)jsonData["userId"]) == false) {
				rewardData = null;
				ZENTATROLogger.Log("Client request to get the opponent userID:: " + userID + " , but the server sent the opponent userID: " + (string)jsonData["userId"], ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_REQUEST_PVPRESULT, RESULT_CODE.FAIL);
				return;
			}

			rewardData.IsCleared = (bool)jsonData["isCleared"];
			if (isCleared != rewardData.IsCleared) {
				ZENTATROLogger.Log("Client request as Cleared: " + isCleared + " , but the server sent Cleared: " + rewardData.IsCleared, ZENTATROLogger.LEVEL.ERROR);
				rewardData = null;
				input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_REQUEST_PVPRESULT, RESULT_CODE.FAIL);
				return;
			}

			// Records every value this result may change before any change is applied, so the
			// caller can compare before and after.
			rewardData.PVPLevelBeforeReward = myPlayer.PVPLevel;
			rewardData.CPBeforeReward = myPlayer.ChallengePoint;
			rewardData.SFZCPBeforeReward = myPlayer.ChallengePointStartFromZero;
			rewardData.SFZEndCPBeforeReward = myPlayer.EndChallengePointStartFromZero;
			rewardData.CoinBeforeReward = myPlayer.Coins;
			rewardData.GemBeforeReward = myPlayer.Gems;
			rewardData.SocialPointBeforeReward = myPlayer.SocialPoints;
			rewardData.PVPRankingBeforeReward = myPlayer.PVPRanking;
			rewardData.PVPTitleBeforeReward = myPlayer.PVPTitle;
			rewardData.Opponenet = opponent;

			// Only a cleared match reads level, challenge points, ranking, title and the coin, gem
			// and cp rewards from the response. Level, cp, ranking and title are absolute values
			// from the server, not deltas.
			if (rewardData.IsCleared == true) {
				myPlayer.PVPLevel = (int)jsonData["pvpLevel"];
				myPlayer.ChallengePoint = (int)jsonData["cp"];
				// Both "start from zero" values are measured from cpStart. For example, cp 1250,
				// cpStart 1000 and cpEnd 1500 give 250 and 500.
				myPlayer.ChallengePointStartFromZero = myPlayer.ChallengePoint - (int)jsonData["cpStart"];
				myPlayer.EndChallengePointStartFromZero = (int)jsonData["cpEnd"] - (int)jsonData["cpStart"];
				rewardData.RewardCoin = (int)jsonData["rewardCoin"];
				rewardData.RewardGem = (int)jsonData["rewardGem"];
				rewardData.RewardCP = (int)jsonData["rewardCp"];
				myPlayer.PVPRanking = (int)jsonData["pvpRanking"];
				myPlayer.PVPTitle = (string)jsonData["pvpTitle"];

				// Level-up rewards are read only when the new PVP level is higher than the
				// snapshot taken above.
				if (myPlayer.PVPLevel > rewardData.PVPLevelBeforeReward) {
					rewardData.LevelupRewardCoin = (int)jsonData["levelupRewardCoin"];
					rewardData.LevelupRewardGem = (int)jsonData["levelupRewardGem"];
				}
			}
			// The social point reward is read for both a win and a loss.
			rewardData.RewardSocialPoint = (int)jsonData["rewardSocialPoint"];

			// The opponent leaves the opponent list after any result is processed, so the same
			// entry cannot be used for another result.
			FriendDataTable.Singleton.Remove(FriendData.FriendKind.OPPONENT, opponent.UserID);
			// Coins and gems are added as deltas, the level-up part included. The fields not read
			// from the response for this outcome keep whatever values PVPReward starts with.
			myPlayer.Coins += rewardData.RewardCoin + rewardData.LevelupRewardCoin;
			myPlayer.Gems += rewardData.RewardGem + rewardData.LevelupRewardGem;
			myPlayer.SocialPoints += rewardData.RewardSocialPoint;

			if (myPlayer.OnUpateUserData != null) {
				myPlayer.OnUpateUserData(myPlayer);
			}

			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_REQUEST_PVPRESULT, rewardData);

			// UPDATE_USERINFO is started only on a level-up, and only after the caller has
			// received the reward data.
			if (rewardData.IsPVPLevelup() == true) {
				ClientNetwork.UPDATE_USERINFO(input.Caller, true);
			}
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_REQUEST_PVPRESULT, result);
		}
	}
	#endregion

	#region Invite friend
	/// <summary>
	/// Sends only the UserID of the "userToInvite" FriendData.
	/// </summary>
	public virtual string MakeJsonDataForInviteFriend(NCaller input) {
		FriendData userToInvite = input.GetParam<FriendData>("userToInvite");
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_INVITE_FRIEND).StartObject("request").SetString("userId", userToInvite.UserID).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// The response body is not read. The same FriendData that was sent is returned to the caller.
	/// </summary>
	protected virtual void ReceiveInviteFriend(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			FriendData userInvited = input.GetParam<FriendData>("userToInvite");

			ZENTATROLogger.Log("Success to invite friendID:" + userInvited.UserID, ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_INVITE_FRIEND, userInvited);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_INVITE_FRIEND, result);
		}
	}
	#endregion

	#region Delete friend
	public virtual string MakeJsonDataForDeleteFriend(NCaller input) {
		FriendData friendToDelete = input.GetParam<FriendData>("friendToDelete");
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_DELETE_FRIEND).StartObject("request").SetString("userId", friendToDelete.UserID).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// For a friend on a different platform kind from the player, or one the player is not a
	/// platform friend with, InvitableFriendNumber rises by one. Platform friends on the same
	/// platform leave it unchanged.
	/// </summary>
	protected virtual void ReceiveDeleteFriend(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			FriendData userDeleted = input.GetParam<FriendData>("friendToDelete");
			if (userDeleted.ServicePlatformKind != UserDataTable.Singleton.Player.ServicePlatformKind ||
			    UserDataTable.Singleton.Player.IsServicePlatformFriend(userDeleted.ServicePlatformID) == false) {
				++UserDataTable.Singleton.Player.InvitableFriendNumber;
			}
			
			// The friend is removed by its ID, while the request and the log use UserID.
			FriendDataTable.Singleton.Remove(userDeleted.ID);

			ZENTATROLogger.Log("Success to delete friendID:" + userDeleted.UserID, ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_DELETE_FRIEND, userDeleted);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_DELETE_FRIEND, result);
		}
	}
	#endregion

	#region Set favorite friend
	public virtual string MakeJsonDataForSetFavoriteFriend(NCaller input) {
		FriendData favoriteFriend = input.GetParam<FriendData>("favoriteFriend");
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_SET_FAVORITEFRIEND).StartObject("request").SetString("userId", favoriteFriend.UserID).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// The server echoes the userId, and a mismatch fails without changing the flag.
	/// </summary>
	protected virtual void ReceiveSetFavoriteFriend(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			FriendData favoriteFriend = input.GetParam<FriendData>("favoriteFriend");
			string userId = (string)jsonData["userId"];
			if (userId.Equals(favoriteFriend.UserID) == false) {
				ZENTATROLogger.Log("Received user id is " + userId + " and requested user id is " + favoriteFriend.UserID, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_SET_FAVORITEFRIEND, RESULT_CODE.FAIL);
				return;
			}
			
			// The flag is flipped locally and is not read from the response. The same request
			// therefore both sets and clears a favorite, depending on the friend's current state.
			favoriteFriend.IsFavorite = !favoriteFriend.IsFavorite;
			
			ZENTATROLogger.Log("Success to set Favorite:" + favoriteFriend.IsFavorite + " friendID:" + favoriteFriend.UserID, ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_SET_FAVORITEFRIEND, favoriteFriend);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_SET_FAVORITEFRIEND, result);
		}
	}
	#endregion

	#region Request to friend
	/// <summary>
	/// The UserIDs are collected in array order, and the request type is sent as its integer enum
	/// value.
	/// </summary>
	public virtual string MakeJsonDataForRequestToFriend(NCaller input) {
		FriendData[] friendsToRequest = input.GetParam<FriendData[]>("friendsToRequest");
		FriendData.FriendRequestType reqType = input.GetParam<FriendData.FriendRequestType>("friendRequestType");
		List<string> userIdList = new List<string>();
		for (int i = 0; i < friendsToRequest.Length; ++i) {
			userIdList.Add(friendsToRequest[i].UserID);
		}
		
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_REQUEST_TOFRIEND).StartObject("request").StartArray("userId").SetStringArray(userIdList.ToArray(), true).SetInt("friendRequestType", (int)reqType).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// Only GIVE_STAMINA changes local state, by marking every requested friend as unable to
	/// receive stamina again. Other request types pass the array back unchanged.
	/// </summary>
	protected virtual void ReceiveRequestToFriend(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			FriendData[] requestedFriends = input.GetParam<FriendData[]>("friendsToRequest");
			FriendData.FriendRequestType reqType = input.GetParam<FriendData.FriendRequestType>("friendRequestType");
			for (int i = 0; i < requestedFriends.Length; ++i) {
				if (reqType == FriendData.FriendRequestType.GIVE_STAMINA) {
					requestedFriends[i].IsOkToGiveStamina = false;
				}
			}
			ZENTATROLogger.Log("Success to request:" + reqType.ToString() + " and requested friendNumber::" + requestedFriends.Length, ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_REQUEST_TOFRIEND, requestedFriends);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_REQUEST_TOFRIEND, result);
		}
	}
	#endregion

	#region Search user
	public virtual string MakeJsonDataForSearchUser(NCaller input) {
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_SEARCH_USER).StartObject("request").SetString("name", input.GetParam<string>("name")).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// The response is an array of user entries. An empty array gives an empty FriendData array,
	/// not null.
	/// </summary>
	protected virtual void ReceiveSearchUser(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			string name = input.GetParam<string>("name");
			List<FriendData> foundList = new List<FriendData>();
			FriendData found = null;
			for (int i = 0; i < jsonData.Count; ++i) {
				found = new FriendData();
				found.UserID = (string)jsonData[i]["userId"];
				found.Name = (string)jsonData[i]["name"];
				found.ProfileImageURL = (string)jsonData[i]["profileImage"];
				// A search result carries only one hench, and only its HenchID is filled in.
				found.HenchList = new HenchUserData[1];
				found.HenchList[0] = new HenchUserData();
				found.HenchList[0].HenchID = (string)jsonData[i]["henchId"];
				found.Level = (int)jsonData[i]["level"];
				// lastPlayedTime arrives as a string and is parsed with long.Parse, which throws
				// on non-numeric text.
				found.LastPlayedTime = long.Parse((string)jsonData[i]["lastPlayedTime"]);
				found.Guild = (string)jsonData[i]["guild"];
				
				foundList.Add(found);
			}
			ZENTATROLogger.Log("Success to search user with name:" + name + " and found number:" + foundList.Count, ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_SEARCH_USER, foundList.ToArray());
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_SEARCH_USER, result);
		}
	}
	#endregion

	#region Confirm mail
	public virtual string MakeJsonDataForConfirmMail(NCaller input) {
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_CONFIRM_MAIL).StartObject("request").SetString("customId", input.GetParam<string>("customId")).SetBool("accepted", input.GetParam<bool>("accepted")).EndObject().EndObject();
		return builder.ToString();
	}
	
	/// <summary>
	/// The mail is looked up by the "customId" that was sent, and the server must echo the same id
	/// before anything changes.
	/// </summary>
	protected virtual void ReceiveConfirmMail(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			MailData mail = MailDataTable.Singleton.Find(input.GetParam<string>("customId"));
			bool isAccepted = input.GetParam<bool>("accepted");
			UserData myPlayer = UserDataTable.Singleton.Player;
			
			string customId = (string)jsonData["customId"];
			
			if (customId.Equals(mail.ID) == false) {
				ZENTATROLogger.Log("Received confirmed mail id: " + customId + " but requested mail id: " + mail.ID, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_CONFIRM_MAIL, RESULT_CODE.FAIL);
				return;
			}
			
			// Accepting a friend-request mail also issues an FN_ID_GET_FRIEND call with the same
			// input.
			if (isAccepted == true && mail.Type == MailData.MailType.REQUEST_FRIEND) {
				Call(FUNC_ID.FN_ID_GET_FRIEND, input, true);
			}
			// The mail leaves MailDataTable whether it was accepted or declined.
			MailDataTable.Singleton.Remove(mail.ID);
			
			if (myPlayer.OnUpateUserData != null) {
				myPlayer.OnUpateUserData(myPlayer);
			}
			ZENTATROLogger.Log("Success to confirm mail for type:" + mail.Type + " and CustomID:" + mail.ID, ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_CONFIRM_MAIL, mail);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_CONFIRM_MAIL, result);
		}
	}
	#endregion

	#region Confirm notification
	public virtual string MakeJsonDataForConfirmNotification(NCaller input) {
		List<string> customIdList = new List<string>();
		// The string[] parameter is copied into a list and then back into an array for the
		// request. Several notifications can be confirmed in one call, all with the same
		// "accepted" value.
		customIdList.AddRange(input.GetParam<string[]>("customId"));		
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_CONFIRM_NOTIFICATION).StartObject("request").StartArray("customId").SetStringArray(customIdList.ToArray(), true).SetBool("accepted", input.GetParam<bool>("accepted")).EndObject().EndObject();
		return builder.ToString();
	}

	/// <summary>
	/// Looks up every requested notification. Only the first one's Type decides whether rewards are
	/// read, so the "customId" array must hold at least one id.
	/// </summary>
	protected virtual void ReceiveConfirmNotification(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			List<string> customIdList = new List<string>();
			customIdList.AddRange(input.GetParam<string[]>("customId"));

			List<NotificationData> notificationDataList = new List<NotificationData>();
			for (int i = 0; i < customIdList.Count; ++i) {
				notificationDataList.Add(NotificationDataTable.Singleton.Find(customIdList[i]));
			}

			NotificationData noti = notificationDataList[0];
			bool isAccepted = input.GetParam<bool>("accepted");
			UserData myPlayer = UserDataTable.Singleton.Player;

			NotificationReward rewardData = new NotificationReward();
			rewardData.Notification = notificationDataList.ToArray();

			List<string> customIds = new List<string>();
			int confirmedCustomIdNumber = (int)jsonData["customId"].Count;
			for (int i = 0; i < confirmedCustomIdNumber; ++i) {
				customIds.Add((string)jsonData["customId"][i]);
			}
			
			// Only the count of confirmed ids is compared with the request. The ids themselves are
			// not matched.
			if (customIds.Count != customIdList.Count) {
				ZENTATROLogger.Log("Received confirmed notification id number: " + customIds.Count + " but requested notification id number: " + customIdList.Count, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_CONFIRM_NOTIFICATION, RESULT_CODE.FAIL);
				return;
			}
			
			List<HenchUserData> rewardHenchList = new List<HenchUserData>();
			if (isAccepted == true) {
				if (noti.Type == NotificationData.NotificationType.REWARD ||
					noti.Type == NotificationData.NotificationType.DAILYREWARD ||
					noti.Type == NotificationData.NotificationType.GIFT) {
					// coin and gem replace the player's totals with the server's values.
					// rewardCoin and rewardGem are only the amounts stored for the caller to show.
					myPlayer.Coins = (int)jsonData["coin"];
					myPlayer.Gems = (int)jsonData["gem"];
					rewardData.RewardCoin = (int)jsonData["rewardCoin"];
					rewardData.RewardGem = (int)jsonData["rewardGem"];
					int rewardHenchNu = (int)jsonData["rewardHenchNumber"];
					// rewardHenchNumber gives how many entries of the rewardHench array are loaded
					// into HenchUserDataTable.
					for (int i = 0; i < rewardHenchNu; ++i) {
						rewardHenchList.Add((HenchUserData)HenchUserDataTable.Singleton.LoadData(jsonData["rewardHench"][i], null));
					}
					rewardData.RewardHenchs = rewardHenchList.ToArray();
				}
			}
			else {
				rewardData = null;
			}
			
			// Every requested notification is removed locally, whether it was accepted or
			// declined.
			for (int i = 0; i < customIdList.Count; ++i) {
				NotificationDataTable.Singleton.Remove(customIdList[i]);
			}
			
			if (myPlayer.OnUpateUserData != null) {
				myPlayer.OnUpateUserData(myPlayer);
			}

			// Quests and daily missions are checked for gathered henches only when the response
			// granted at least one hench.
			if (rewardHenchList.Count > 0) {
				QuestManager.CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, QuestData.BoolCondKind.NONE, string.Empty, rewardHenchList.ToArray());
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, rewardHenchList.ToArray());
			}
			
			ZENTATROLogger.Log("Success to confirm notification for type:" + noti.Type + " and CustomID:" + noti.ID, ZENTATROLogger.LEVEL.NORMAL);
			noti = null;
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_CONFIRM_NOTIFICATION, rewardData);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_CONFIRM_NOTIFICATION, result);
		}
	}
	#endregion

	#region Get social reward
	public virtual string MakeJsonDataForGetSocialReward(NCaller input) {
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_GET_SOCIAL_REWARD).StartObject("request")
			.SetString("rewardType", input.GetParam<string>("rewardType"))
				.SetDouble("amount", input.GetParam<double>("amount"))
				.SetString("rewardName", input.GetParam<string>("rewardName"))
				.SetString("rewardID", input.GetParam<string>("rewardID"))
				.EndObject().EndObject();
		
		return builder.ToString();
	}
	
	protected virtual void ReceiveGetSocialReward(RESULT_CODE result, NCaller input, JsonData jsonData) {
		if (result == RESULT_CODE.SUCCESS) {
			UserData myPlayer = UserDataTable.Singleton.Player;
			// The rewardType string must name a SocialRewardKind member, or Enum.Parse throws. The
			// parsed value is used only in the log line.
			SocialRewardKind rewardType = (SocialRewardKind)Enum.Parse(typeof(SocialRewardKind), input.GetParam<string>("rewardType"));
			SocialRewardData rewardData = new SocialRewardData();
			rewardData.RewardCoin = (int)jsonData["rewardCoin"];
			rewardData.RewardGem = (int)jsonData["rewardGem"];
			rewardData.RewardSocialPoint = (int)jsonData["rewardSocialPoint"];
			// The coin, gem and social point rewards are added on top of the current totals.
			myPlayer.Coins += rewardData.RewardCoin;
			myPlayer.Gems += rewardData.RewardGem;
			myPlayer.SocialPoints += rewardData.RewardSocialPoint;
			
			if (myPlayer.OnUpateUserData != null) {
				myPlayer.OnUpateUserData(myPlayer);
			}
			ZENTATROLogger.Log("Success to get social reward type:" + rewardType + " and rewardCoin: " + rewardData.RewardCoin + " , rewardGem: " + rewardData.RewardGem + " , rewardSocialPoint: " + rewardData.RewardSocialPoint, ZENTATROLogger.LEVEL.NORMAL);
			input.Caller.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_GET_SOCIAL_REWARD, rewardData);
		}
		else {
			input.Caller.OnFailedCall(JaltaTo.FUNC_ID.FN_ID_GET_SOCIAL_REWARD, result);
		}
	}
	#endregion

	#region World boss battle

	/// <summary>
	/// Sends only the "customId" parameter for starting a world boss battle.
	/// </summary>
	public virtual string MakeJsonDataForStartWorldBossBattle(NCaller input) {
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE).StartObject("request")
			.SetString("customId", input.GetParam<string>("customId")).EndObject().EndObject();
		
		return builder.ToString();
	}

	#endregion


}
