/*
 * Builds the JSON bodies for battle, quest, tutorial and daily-mission server calls, and applies
 * the server's replies to the local game tables. Each MakeJsonDataFor method reads its parameters
 * from an NCaller and wraps a "request" object in the common envelope from PutCommonObject. The
 * matching Receive method gets the same NCaller together with the result code and the reply. On
 * success, a receiver copies server values into the player's UserData and the data tables, fires
 * the player's update callback, sends any gained henchs to quest and daily-mission tracking, and
 * reports to input.Caller. On failure it reports the result code instead. Starting a special
 * battle stores the reward counts and the renting friend; the special result request sends those
 * counts back, and the result reply reads the friend and resets both.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// Turns a battle-result reply into an EncounterReward for the caller. The player's level,
	/// experience, coins and gems are snapshotted before any server value is written, so the reward
	/// carries both the before and after state. The reply is rejected with FAIL when the client's
	/// "isCleared" parameter disagrees with the server's, or when the stage was not cleared.
	/// Otherwise stage rewards, any first-time equest rewards and world-boss discovery are applied,
	/// and follow-up refresh calls are issued.
	/// </summary>
	protected virtual void ReceiveRequestBattleResult(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			// init
			EncounterDataTable.Singleton.RewardHenchNum = EncounterDataTable.Singleton.RewardFormulaNum = 0;
			EncounterData encounter = EncounterDataTable.Singleton.Find(input.GetParam<string>("id"));
			EncounterQuestData equestData = EncounterQuestDataTable.Singleton.Find(encounter.ID);
			bool isStageClear = input.GetParam<bool>("isCleared");
			bool isEQClear = false;
			UserData userData = UserDataTable.Singleton.Player;
			EncounterReward rewardOrj = new EncounterReward();
			// Moving the renting friend into the reward and clearing the table slot ties the
			// rented hench owner to this one result only. The step is skipped when the friend
			// table does not exist.
			if (FriendDataTable.Singleton != null)
			{
				rewardOrj.RentedHenchOwner = FriendDataTable.Singleton.FriendForRentingHench;
				FriendDataTable.Singleton.FriendForRentingHench = null;
			}

			// These snapshot fields must be filled before userData is overwritten below; after
			// that point the before-values are gone.
			rewardOrj.ID = encounter.ID;
			rewardOrj.LevelBeforeReward = userData.Level;
			rewardOrj.ExpBeforeReward = userData.Experience;
			rewardOrj.SFZExpBeforeReward = userData.ExperienceStartFromZero;
			rewardOrj.SFZEndExpBeforeReward = userData.EndExperienceStartFromZero;
			rewardOrj.CoinBeforeReward = userData.Coins;
			rewardOrj.GemBeforeReward = userData.Gems;

			rewardOrj.IsStageCleared = (bool)jsonData["isCleared"];
			// A disagreement between client and server counts as a failure but, unlike a real
			// loss, does not set HasFailedToClear.
			if (isStageClear != rewardOrj.IsStageCleared)
			{
				ZENTATROLogger.Log("Client sent cleared stage status: " + isStageClear + " , but the server sent cleared status: " + rewardOrj.IsStageCleared, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_BATTLERESULT, RESULT_CODE.FAIL);
				return;
			}
			else if(rewardOrj.IsStageCleared == false)
			{
				// HasFailedToClear is set only when the player lost, not when the player quit the
				// game.
				if (input.GetParam<bool>("isQuitGame") == false)
				{
					EncounterDataTable.Singleton.HasFailedToClear = true;
				}
				rewardOrj = null;

				input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_BATTLERESULT, RESULT_CODE.FAIL);
				return;
			}

			// The server's equest flag is honoured only for an equest that exists and is not yet
			// cleared locally. For example, if the server sends true but equestData.IsCleared is
			// already true, isEQClear becomes false and the equest rewards are not applied a
			// second time.
			isEQClear = (bool)jsonData["isEquestCleared"];
			if(equestData != null)
			{
				if (equestData.IsCleared == true)
				{
					isEQClear = rewardOrj.IsEQCleared = false;
				}
				else
				{
					rewardOrj.IsEQCleared = isEQClear;
				}
			}
			else
			{
				isEQClear = rewardOrj.IsEQCleared = false;
			}

			List<HenchUserData> gotHenchs = new List<HenchUserData>();

			// isStageClear is always true here, because both a mismatched reply and a not-cleared
			// reply have already returned.
			if (isStageClear)
			{
				// calc reward
				userData.Level = (int)jsonData["level"];
				userData.Experience = (int)jsonData["xp"];
				userData.ExperienceStartFromZero = (int)jsonData["xpStart"];
				userData.EndExperienceStartFromZero = (int)jsonData["xpEnd"];

				rewardOrj.RewardCoin = (int)jsonData["rewardCoin"];
				rewardOrj.StageRewardExp = (int)jsonData["stageRewardExp"];
				rewardOrj.StageRewardCoin = (int)jsonData["stageRewardCoin"];
				rewardOrj.StageRewardGem = (int)jsonData["stageRewardGem"];

				// Both coin rewards are added together. For example, 100 coins plus a
				// stageRewardCoin of 20 and a rewardCoin of 5 gives 125.
				userData.Coins += rewardOrj.StageRewardCoin + rewardOrj.RewardCoin;
				userData.Gems += rewardOrj.StageRewardGem;

				// Enum.Parse throws if the reply string is not a FormulaKind name, so the reply
				// must carry a valid kind even when no formula is given.
				rewardOrj.StageRewardFormulaKind = (FormulaKind)System.Enum.Parse(typeof(FormulaKind), (string)jsonData["stageRewardFormulaKind"]);
				rewardOrj.StageRewardFormulaId = (string)jsonData["stageRewardFormulaId"];
				// A formula the player already has is blanked to FORMULA_NONE so the reward does
				// not present it again. A new one is marked discovered here. Find's result is used
				// directly, so the id must exist in the mixing table.
				if (rewardOrj.StageRewardFormulaKind == FormulaKind.FORMULA_MIX)
				{
					HenchMixingData hmData = HenchMixingDataTable.Singleton.Find(rewardOrj.StageRewardFormulaId);
					if (hmData.IsDiscovered)
					{
						rewardOrj.StageRewardFormulaId = string.Empty;
						rewardOrj.StageRewardFormulaKind = FormulaKind.FORMULA_NONE;
					}
					else
					{
						hmData.IsDiscovered = true;
					}
				}

				// If the mix branch above reset the kind to FORMULA_NONE, this branch is skipped.
				// Otherwise the same rules apply to evolution formulas.
				if (rewardOrj.StageRewardFormulaKind == FormulaKind.FORMULA_EVOLVE)
				{
					HenchEvolutionData heData = HenchEvolutionDataTable.Singleton.Find(rewardOrj.StageRewardFormulaId);
					if (heData.IsDiscovered)
					{
						rewardOrj.StageRewardFormulaId = string.Empty;
						rewardOrj.StageRewardFormulaKind = FormulaKind.FORMULA_NONE;
					}
					else
					{
						heData.IsDiscovered = true;
					}
				}

				// Each element of the "stageReward" array is loaded through
				// HenchUserDataTable.LoadData. The results go into the reward and also into
				// gotHenchs for quest tracking.
				int henchCount = jsonData["stageReward"].Count;
				List<HenchUserData> henchs = new List<HenchUserData>();
				for (int i = 0; i < henchCount; ++i)
				{
					henchs.Add((HenchUserData)HenchUserDataTable.Singleton.LoadData(jsonData["stageReward"][i]));
				}
				rewardOrj.StageRewardHenchs = henchs.ToArray();
				gotHenchs.AddRange(henchs);

				if (isEQClear)
				{
					equestData.IsCleared = true;

					rewardOrj.EQRewardCoin = (int)jsonData["equestRewardCoin"];
					rewardOrj.EQRewardGem = (int)jsonData["equestRewardGem"];
					rewardOrj.EQRewardExp = (int)jsonData["equestRewardExp"];

					userData.Coins += rewardOrj.EQRewardCoin;
					userData.Gems += rewardOrj.EQRewardGem;

					rewardOrj.EQRewardFormulaKind = (FormulaKind)System.Enum.Parse(typeof(FormulaKind), (string)jsonData["equestRewardFormulaKind"]);
					rewardOrj.EQRewardFormulaId = (string)jsonData["equestRewardFormulaId"];
					if (rewardOrj.EQRewardFormulaKind == FormulaKind.FORMULA_MIX)
					{
						HenchMixingData hmData = HenchMixingDataTable.Singleton.Find(rewardOrj.EQRewardFormulaId);
						// Here a mix formula id missing from the table is logged and dropped
						// instead of being dereferenced.
						if (hmData == null || hmData.IsDiscovered)
						{
							if (hmData == null)
							{
								ZENTATROLogger.Log("Received unexited formula with ID: " + rewardOrj.EQRewardFormulaId, ZENTATROLogger.LEVEL.WARNING);
							}
							rewardOrj.EQRewardFormulaId = string.Empty;
							rewardOrj.EQRewardFormulaKind = FormulaKind.FORMULA_NONE;
						}
						else
						{
							hmData.IsDiscovered = true;
						}
					}

					if (rewardOrj.EQRewardFormulaKind == FormulaKind.FORMULA_EVOLVE)
					{
						HenchEvolutionData heData = HenchEvolutionDataTable.Singleton.Find(rewardOrj.EQRewardFormulaId);
						if (heData.IsDiscovered)
						{
							rewardOrj.EQRewardFormulaId = string.Empty;
							rewardOrj.EQRewardFormulaKind = FormulaKind.FORMULA_NONE;
						}
						else
						{
							heData.IsDiscovered = true;
						}
					}

					// Equest henchs are collected into a fresh list and appended to gotHenchs
					// after the stage henchs.
					henchCount = jsonData["equestReward"].Count;
					henchs = new List<HenchUserData>();
					for (int i = 0; i < henchCount; ++i)
					{
						henchs.Add((HenchUserData)HenchUserDataTable.Singleton.LoadData(jsonData["equestReward"][i]));
					}
					rewardOrj.EQRewardHenchs = henchs.ToArray();
					gotHenchs.AddRange(henchs);
				}
							

				// Only the first clear of an encounter triggers an encounter refresh. The local
				// flag is set right after, so later clears skip the call.
				if (encounter.IsCleared == false)
				{
					Call(FUNC_ID.FN_ID_GET_ENCOUNTER, new NCaller(input.Caller), true);
					encounter.IsCleared = true;
				}

				// A newly cleared equest triggers a quest-list refresh.
				if (isEQClear)
				{
					Call(FUNC_ID.FN_ID_GET_QUEST, new NCaller(input.Caller), true);
				}

				// The world-boss id is read only when the flag is true, so the reply needs
				// "discoveredWorldBossId" only in that case.
				bool discoverWorldBoss = (bool)jsonData["discoveredWorldBoss"];
				if(discoverWorldBoss)
				{
					rewardOrj.DiscoverWorldBoss = discoverWorldBoss;
					rewardOrj.DiscoveredWorldBossID = (string)jsonData["discoveredWorldBossId"];
				}
			}
			// The player's update callback runs only if something has subscribed to it.
			if (rewardOrj.IsStageCleared && userData.OnUpateUserData != null)
			{
				userData.OnUpateUserData(userData);
			}

			// gotHenchs holds the stage henchs and, when an equest was cleared, the equest henchs
			// too. All of them count toward GATHER_HENCH quests and daily missions.
			if (gotHenchs.Count > 0)
			{
				QuestManager.CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, QuestData.BoolCondKind.NONE, string.Empty, gotHenchs.ToArray());
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, gotHenchs.ToArray());
			}

			ZENTATROLogger.Log("Success to get battle result", null, ZENTATROLogger.LEVEL.NORMAL, 1);
			// The caller gets the reward before the follow-up calls below are issued.
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_REQUEST_BATTLERESULT, rewardOrj);

			// UPDATE_USERINFO 은 결과 받은 직후 call, Reward result 뿐만 아니라 레벨 업 했을 시 기능 잠금 해제에 대한 보상도 받을 수 있도록 하기 위함
			if (rewardOrj.IsLevelup())
			{
				ClientNetwork.UPDATE_USERINFO(input.Caller, true);
			}

			// discovered world boss 에 대한 세부 정보 바로 받아오기
			if(rewardOrj.DiscoverWorldBoss == true)
			{
				// The details of a newly discovered world boss are requested only after the caller
				// has been notified.
				Call(FUNC_ID.FN_ID_GET_USREWORLDBOSS, new NCaller(input.Caller), true);
			}
		}
		else
		{
			// A failed request follows the same quit rule as a lost battle before passing the
			// server's result code on.
			if (input.GetParam<bool>("isQuitGame") == false)
			{
				EncounterDataTable.Singleton.HasFailedToClear = true;
			}
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_BATTLERESULT, result);
		}
	}

	/// <summary>
	/// Sends the retry kind as its enum name inside the request object.
	/// </summary>
	protected virtual string MakeJsonDataForRetryBattle(NCaller input)
	{
		RetryData.RetryKind retryKind = input.GetParam<RetryData.RetryKind>("retryKind");

		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(), FUNC_ID.FN_ID_RETRY_BATTLE).StartObject("request")
			.SetString("retryKind", retryKind.ToString(), false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// Applies a retry reply. Coins and gems are overwritten with the server's totals rather than
	/// adjusted. The remaining retry count from "value" is handed to the caller as an int.
	/// </summary>
	protected virtual void ReceiveRetryBattle(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			RetryData.RetryKind retryKind = input.GetParam<RetryData.RetryKind>("retryKind");
			RetryData retryData = RetryDataTable.Singleton.Find(retryKind.ToString());

			int beforeRetryValue = retryData.Value;
			UserData userData = UserDataTable.Singleton.Player;

			// 사용된 재화 정산
			userData.Coins = (int)jsonData["coin"];
			userData.Gems = (int)jsonData["gem"];

			// retry 횟수 정산
			int retryCount = (int)jsonData["value"];

			// update user data
			if (userData.OnUpateUserData != null)
			{
				userData.OnUpateUserData(userData);
			}
			

			ZENTATROLogger.Log("Success to retry battle", null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_RETRY_BATTLE, retryCount);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_RETRY_BATTLE, result);
		}
	}

	/// <summary>
	/// Sends the quest id and the progress being reported: destination, count, bool condition and
	/// cleared equest id.
	/// </summary>
	protected virtual string MakeJsonDataForCheckQuest(NCaller input)
	{
		QuestData quest = input.GetParam<QuestData>("targetQuest");

		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(), FUNC_ID.FN_ID_CHECK_QUEST).StartObject("request")
			.SetString("id", quest.ID, false)
			.SetString("destCond", input.GetParam<string>("dest"), false)
			.SetInt("countCond", input.GetParam<int>("count"), false)
			.SetBool("boolCond", input.GetParam<bool>("boolValue"), false)
			.SetString("clearedEquestId", input.GetParam<string>("clearedEQ"), false)
			.EndObject().EndObject();


		return builder.ToString();
	}

	/// <summary>
	/// Applies a quest-check reply to the quest object passed in the request.
	/// </summary>
	protected virtual void ReceiveCheckQuest(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			// checked quest
			QuestData quest = input.GetParam<QuestData>("targetQuest");
			int countCond = input.GetParam<int>("count");
			bool boolCond = input.GetParam<bool>("boolValue");
			// CountCondition is reduced by the reported count. For example, a quest needing 5 that
			// reports 2 is left at 3.
			if (quest.CountConditionKind != QuestData.CountCondKind.NONE)
			{
				quest.CountCondition -= countCond;
			}
				
			// The bool condition is overwritten only for quests that have a bool condition kind.
			if (quest.BoolConditionKind != QuestData.BoolCondKind.NONE)
			{
				quest.BoolCondition = boolCond;
			}

			string updatedQuestID = (string)jsonData["id"];
			// The quest counts as cleared only when the server echoes back its id.
			if(updatedQuestID.Equals(quest.ID) == true)
			{
				quest.IsCleared = true;
			}
			// IsNew is cleared whether or not the quest was cleared.
			quest.IsNew = false;

			ZENTATROLogger.Log("Success to check quest with id: " + quest.ID, null, ZENTATROLogger.LEVEL.NORMAL, 1);
			// The caller receives the quest only when it is cleared, and null otherwise.
			if(quest.IsCleared == false)
			{
				quest = null;
			}
	        input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_CHECK_QUEST, quest);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_CHECK_QUEST, result);
		}
	}

	/// <summary>
	/// Sends only the id of the quest whose reward is being claimed.
	/// </summary>
	protected virtual string MakeJsonDataForGetQuestReward(NCaller input)
	{
		QuestData quest = input.GetParam<QuestData>("targetQuest");
		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(), FUNC_ID.FN_ID_GET_QUESTREWARD).StartObject("request")
			.SetString("id", quest.ID, false)
			.EndObject().EndObject();


		return builder.ToString();
	}

	/// <summary>
	/// Builds a QuestReward with a before-snapshot, the same way the battle result does. The reply
	/// is rejected with FAIL if the server rewarded a different quest id.
	/// </summary>
	protected virtual void ReceiveGetQuestReward(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			// init
			QuestData quest = input.GetParam<QuestData>("targetQuest");
			UserData userData = UserDataTable.Singleton.Player;

			QuestReward rewardOrj = new QuestReward();

			rewardOrj.ID = quest.ID;
			rewardOrj.LevelBeforeReward = userData.Level;
			rewardOrj.ExpBeforeReward = userData.Experience;
			rewardOrj.SFZExpBeforeReward = userData.ExperienceStartFromZero;
			rewardOrj.SFZEndExpBeforeReward = userData.EndExperienceStartFromZero;
			rewardOrj.CoinBeforeReward = userData.Coins;
			rewardOrj.GemBeforeReward = userData.Gems;

			// check rewraded quest validation
			string rewardedQuestID = (string)jsonData["id"];
			if (quest.ID.Equals(rewardedQuestID) == false)
			{
				ZENTATROLogger.Log("Client request to get reward for quest ID: " + quest.ID + " , but the server sent rewarded quest ID: " + rewardedQuestID, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_QUESTREWARD, RESULT_CODE.FAIL);
				return;
			}

			// calc reward
			userData.Level = (int)jsonData["level"];
			userData.Experience = (int)jsonData["xp"];
			userData.ExperienceStartFromZero = (int)jsonData["xpStart"];
			userData.EndExperienceStartFromZero = (int)jsonData["xpEnd"];

			rewardOrj.RewardExp = (int)jsonData["rewardExp"];
			rewardOrj.RewardCoin = (int)jsonData["rewardCoin"];
			rewardOrj.RewardGem = (int)jsonData["rewardGem"];

			userData.Coins += rewardOrj.RewardCoin;
			userData.Gems += rewardOrj.RewardGem;

			// A "rewardFormulaKind" of "0" is replaced with "NONE" before the string is parsed.
			string formulaKind = (string)jsonData["rewardFormulaKind"];
			if (formulaKind.Equals("0"))
			{
				formulaKind = "NONE";
			}
			rewardOrj.RewardFormulaKind = (FormulaKind)System.Enum.Parse(typeof(FormulaKind), formulaKind);
			rewardOrj.RewardFormulaId = (string)jsonData["rewardFormulaId"];
			// Same rules as in the battle result: an already-discovered formula is blanked, and a
			// new one is marked discovered. The id must exist in the table.
			if (rewardOrj.RewardFormulaKind == FormulaKind.FORMULA_MIX)
			{
				HenchMixingData hmData = HenchMixingDataTable.Singleton.Find(rewardOrj.RewardFormulaId);
				if (hmData.IsDiscovered)
				{
					rewardOrj.RewardFormulaId = string.Empty;
					rewardOrj.RewardFormulaKind = FormulaKind.FORMULA_NONE;
				}
				else
				{
					hmData.IsDiscovered = true;
				}
			}

			if (rewardOrj.RewardFormulaKind == FormulaKind.FORMULA_EVOLVE)
			{
				HenchEvolutionData heData = HenchEvolutionDataTable.Singleton.Find(rewardOrj.RewardFormulaId);
				if (heData.IsDiscovered)
				{
					rewardOrj.RewardFormulaId = string.Empty;
					rewardOrj.RewardFormulaKind = FormulaKind.FORMULA_NONE;
				}
				else
				{
					heData.IsDiscovered = true;
				}
			}

			// The "questReward" array is loaded into henchs, which are used both for the reward
			// and for hench tracking.
			int henchCount = jsonData["questReward"].Count;
			List<HenchUserData> henchs = new List<HenchUserData>();
			for (int i = 0; i < henchCount; ++i)
			{
				henchs.Add((HenchUserData)HenchUserDataTable.Singleton.LoadData(jsonData["questReward"][i]));
			}
			rewardOrj.RewardHenchs = henchs.ToArray();

			// The quest list is refreshed after every claimed reward.
			Call(FUNC_ID.FN_ID_GET_QUEST, new NCaller(input.Caller), true);


			// Claiming quest "1004" also marks mixing formula "1000" discovered locally. That
			// formula must exist in the table.
			if (quest.ID.Equals("1004"))
			{
				HenchMixingData hmData = HenchMixingDataTable.Singleton.Find("1000");
				hmData.IsDiscovered = true;
			}

			if (quest != null)
			{
				// GetReward set to true and IsOpened set to false record the quest as claimed.
				quest.GetReward = true;
				quest.IsOpened = false;
			}

			if (rewardOrj != null && userData.OnUpateUserData != null)
			{
				userData.OnUpateUserData(userData);
			}

			// Only the henchs from this quest reward count toward GATHER_HENCH tracking.
			if(henchs.Count > 0)
			{
				QuestManager.CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, QuestData.BoolCondKind.NONE, string.Empty, henchs.ToArray());
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, henchs.ToArray());
			}

			ZENTATROLogger.Log("Success to get quest reward", null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_QUESTREWARD, rewardOrj);

			// UPDATE_USERINFO 은 결과 받은 직후 call, Reward result 뿐만 아니라 레벨 업 했을 시 기능 잠금 해제에 대한 보상도 받을 수 있도록 하기 위함
			if (rewardOrj.IsLevelup())
			{
				ClientNetwork.UPDATE_USERINFO(input.Caller, true);
			}
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_QUESTREWARD, result);
		}
	}

	/// <summary>
	/// Sends the tutorial quest id together with an integer "param" from the caller.
	/// </summary>
	protected virtual string MakeJsonDataForCheckTutorial(NCaller input)
	{
		QuestData quest = input.GetParam<QuestData>("targetQuest");

		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(), FUNC_ID.FN_ID_CHECK_TUTORIAL).StartObject("request")
			.SetString("id", quest.ID, false)
			.SetInt("param", input.GetParam<int>("param"), false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// Applies a tutorial-check reply. When "customId" is non-empty, the whole reply object, not an
	/// array element, is loaded as the reward hench. The hench is returned only when the server
	/// echoes the quest id; otherwise the caller gets null.
	/// </summary>
	protected virtual void ReceiveCheckTutorial(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			// checked quest
			QuestData quest = input.GetParam<QuestData>("targetQuest");
			HenchUserData rewardHench = null;

			string customId = (string)jsonData["customId"];
			if (!string.IsNullOrEmpty(customId))
			{
				rewardHench = (HenchUserData)HenchUserDataTable.Singleton.LoadData(jsonData);
			}

			string updatedQuestID = (string)jsonData["id"];
			if (updatedQuestID.Equals(quest.ID) == true)
			{
				quest.IsCleared = true;
			}
			else
			{
				rewardHench = null;
			}

			ZENTATROLogger.Log("Success to check tutorial with id: " + quest.ID, null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_CHECK_TUTORIAL, rewardHench);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_CHECK_TUTORIAL, result);
		}
	}

	/// <summary>
	/// Starts a special battle. "henchOwnerID" is empty when no friend table exists or the friend
	/// is not found. "teamId" falls back to "0" when the team table is missing or the id is not
	/// found.
	/// </summary>
	protected virtual string MakeJsonDataForStartSpecialBattle(NCaller input)
	{
		SpecialEncounterData encounter = SpecialEncounterDataTable.Singleton.Find(input.GetParam<string>("id"));

		FriendData henchOner = null;
		if (FriendDataTable.Singleton != null)
		{
			henchOner = FriendDataTable.Singleton.Find(input.GetParam<string>("henchOwnerID"));
		}

		HenchTeamData teamData = null;
		if (HenchTeamDataTable.Singleton != null)
		{
			teamData = HenchTeamDataTable.Singleton.Find(input.GetParam<string>("teamId"));
		}

		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(), FUNC_ID.FN_ID_START_SPECIALBATTLE).StartObject("request")
			.SetString("id", encounter.ID, false)
			.SetString("henchOwnerID", henchOner != null ? henchOner.UserID : string.Empty, false)
			.SetString("teamId", teamData == null ? "0" : teamData.ID, false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// Applies the start-special-battle reply. Stamina is overwritten and social points are added.
	/// The encounter's waves are loaded with the reply's boss kind, which is NONE when the reply
	/// string is empty. The reward counts are kept for the later result request.
	/// </summary>
	protected virtual void ReceiveStartSpecialBattle(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			SpecialEncounterData encounter = SpecialEncounterDataTable.Singleton.Find(input.GetParam<string>("id"));

			FriendData henchOwner = null;
			if (FriendDataTable.Singleton != null)
			{
				henchOwner = FriendDataTable.Singleton.Find(input.GetParam<string>("henchOwnerID"));
			}

			UserData userData = UserDataTable.Singleton.Player;

			int rewardHenchCount = 0;
			int rewardFormulaCount = 0;
			userData.Stamina = (int)jsonData["stamina"];
			rewardHenchCount = (int)jsonData["rewardHenchNum"];
			rewardFormulaCount = (int)jsonData["rewardFormNum"];
			userData.SocialPoints += (int)jsonData["rewardSocialPoint"];

			string kind = (string)jsonData["bossKind"];
			EncounterData.BossKind bossKind = string.IsNullOrEmpty(kind) ? EncounterData.BossKind.NONE : (EncounterData.BossKind)System.Enum.Parse(typeof(EncounterData.BossKind), kind);

			encounter.LoadWaveData(jsonData["wave"], (int)jsonData["waveSize"], bossKind);

			// A found friend becomes the renting friend and is marked unavailable to rent.
			// Otherwise the slot is cleared so an earlier friend is not credited in this battle's
			// result.
			if (henchOwner != null)
			{
				FriendDataTable.Singleton.FriendForRentingHench = henchOwner;
				henchOwner.IsOkToRent = false;
			}
			else if (FriendDataTable.Singleton != null)
			{
				FriendDataTable.Singleton.FriendForRentingHench = null;
			}

			SpecialEncounterDataTable.Singleton.RewardHenchNum = rewardHenchCount;
			SpecialEncounterDataTable.Singleton.RewardFormulaNum = rewardFormulaCount;

			// update user data
			if (userData.OnUpateUserData != null)
			{
				userData.OnUpateUserData(userData);
			}

			ZENTATROLogger.Log("Success to start special battle for EncounterID: " + encounter.ID, null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_START_SPECIALBATTLE, encounter);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_START_SPECIALBATTLE, result);
		}
	}

	/// <summary>
	/// Sends the clear flag, the "runeForBonus" value and the reward counts stored by the start
	/// reply back to the server.
	/// </summary>
	protected virtual string MakeJsonDataForRequestSpecialBattleResult(NCaller input)
	{
		SpecialEncounterData encounter = SpecialEncounterDataTable.Singleton.Find(input.GetParam<string>("id"));

		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(), FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT).StartObject("request")
			.SetString("id", encounter.ID, false)
			.SetBool("isCleared", input.GetParam<bool>("isCleared"), false)
			.SetInt("runeForBonus", input.GetParam<int>("runeForBonus"), false)
			.SetInt("rewardHenchNum", SpecialEncounterDataTable.Singleton.RewardHenchNum, false)
			.SetInt("rewardFormNum", SpecialEncounterDataTable.Singleton.RewardFormulaNum, false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// Works like the regular battle result, without the equest and world-boss steps. The loss flag
	/// is still set on EncounterDataTable, not on the special table.
	/// </summary>
	protected virtual void ReceiveRequestSpecialBattleResult(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			// init
			SpecialEncounterDataTable.Singleton.RewardHenchNum = SpecialEncounterDataTable.Singleton.RewardFormulaNum = 0;
			SpecialEncounterData encounter = SpecialEncounterDataTable.Singleton.Find(input.GetParam<string>("id"));
			bool isStageClear = input.GetParam<bool>("isCleared");
			UserData userData = UserDataTable.Singleton.Player;
			EncounterReward rewardOrj = new EncounterReward();
			if (FriendDataTable.Singleton != null)
			{
				rewardOrj.RentedHenchOwner = FriendDataTable.Singleton.FriendForRentingHench;
				FriendDataTable.Singleton.FriendForRentingHench = null;
			}

			rewardOrj.ID = encounter.ID;
			rewardOrj.LevelBeforeReward = userData.Level;
			rewardOrj.ExpBeforeReward = userData.Experience;
			rewardOrj.SFZExpBeforeReward = userData.ExperienceStartFromZero;
			rewardOrj.SFZEndExpBeforeReward = userData.EndExperienceStartFromZero;
			rewardOrj.CoinBeforeReward = userData.Coins;
			rewardOrj.GemBeforeReward = userData.Gems;

			rewardOrj.IsStageCleared = (bool)jsonData["isCleared"];
			if (isStageClear != rewardOrj.IsStageCleared)
			{
				ZENTATROLogger.Log("Client sent cleared stage status: " + isStageClear + " , but the server sent cleared status: " + rewardOrj.IsStageCleared, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT, RESULT_CODE.FAIL);
				return;
			}
			else if (rewardOrj.IsStageCleared == false)
			{
				if (input.GetParam<bool>("isQuitGame") == false)
				{
					EncounterDataTable.Singleton.HasFailedToClear = true;
				}
				rewardOrj = null;

				input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT, RESULT_CODE.FAIL);
				return;
			}

			List<HenchUserData> gotHenchs = new List<HenchUserData>();

			// isStageClear is always true here, because mismatched and not-cleared replies have
			// already returned.
			if (isStageClear)
			{
				// calc reward
				userData.Level = (int)jsonData["level"];
				userData.Experience = (int)jsonData["xp"];
				userData.ExperienceStartFromZero = (int)jsonData["xpStart"];
				userData.EndExperienceStartFromZero = (int)jsonData["xpEnd"];

				rewardOrj.RewardCoin = (int)jsonData["rewardCoin"];
				rewardOrj.StageRewardExp = (int)jsonData["stageRewardExp"];
				rewardOrj.StageRewardCoin = (int)jsonData["stageRewardCoin"];
				rewardOrj.StageRewardGem = (int)jsonData["stageRewardGem"];

				// Coins are increased by both coin rewards and gems by the stage gem reward, as in
				// the regular result.
				userData.Coins += rewardOrj.StageRewardCoin + rewardOrj.RewardCoin;
				userData.Gems += rewardOrj.StageRewardGem;

				rewardOrj.StageRewardFormulaKind = (FormulaKind)System.Enum.Parse(typeof(FormulaKind), (string)jsonData["stageRewardFormulaKind"]);
				rewardOrj.StageRewardFormulaId = (string)jsonData["stageRewardFormulaId"];
				if (rewardOrj.StageRewardFormulaKind == FormulaKind.FORMULA_MIX)
				{
					HenchMixingData hmData = HenchMixingDataTable.Singleton.Find(rewardOrj.StageRewardFormulaId);
					if (hmData.IsDiscovered)
					{
						rewardOrj.StageRewardFormulaId = string.Empty;
						rewardOrj.StageRewardFormulaKind = FormulaKind.FORMULA_NONE;
					}
					else
					{
						hmData.IsDiscovered = true;
					}
				}

				if (rewardOrj.StageRewardFormulaKind == FormulaKind.FORMULA_EVOLVE)
				{
					HenchEvolutionData heData = HenchEvolutionDataTable.Singleton.Find(rewardOrj.StageRewardFormulaId);
					if (heData.IsDiscovered)
					{
						rewardOrj.StageRewardFormulaId = string.Empty;
						rewardOrj.StageRewardFormulaKind = FormulaKind.FORMULA_NONE;
					}
					else
					{
						heData.IsDiscovered = true;
					}
				}

				int henchCount = jsonData["stageReward"].Count;
				List<HenchUserData> henchs = new List<HenchUserData>();
				for (int i = 0; i < henchCount; ++i)
				{
					henchs.Add((HenchUserData)HenchUserDataTable.Singleton.LoadData(jsonData["stageReward"][i]));
				}
				rewardOrj.StageRewardHenchs = henchs.ToArray();
				gotHenchs.AddRange(henchs);

				// Only the first clear triggers a refresh of the special encounter list.
				if (encounter.IsCleared == false)
				{
					Call(FUNC_ID.FN_ID_GET_SPECIALENCOUNTER, new NCaller(input.Caller), true);
					encounter.IsCleared = true;
				}
			}
			if (rewardOrj.IsStageCleared && userData.OnUpateUserData != null)
			{
				userData.OnUpateUserData(userData);
			}

			if (gotHenchs.Count > 0)
			{
				QuestManager.CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, QuestData.BoolCondKind.NONE, string.Empty, gotHenchs.ToArray());
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, gotHenchs.ToArray());
			}

			ZENTATROLogger.Log("Success to get special battle result", null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT, rewardOrj);

			// UPDATE_USERINFO 은 결과 받은 직후 call, Reward result 뿐만 아니라 레벨 업 했을 시 기능 잠금 해제에 대한 보상도 받을 수 있도록 하기 위함
			if (rewardOrj.IsLevelup())
			{
				ClientNetwork.UPDATE_USERINFO(input.Caller, true);
			}
		}
		else
		{
			if (input.GetParam<bool>("isQuitGame") == false)
			{
				EncounterDataTable.Singleton.HasFailedToClear = true;
			}
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT, result);
		}
	}

	/// <summary>
	/// Find's result is used directly, so "teamId" must name an existing team.
	/// </summary>
	protected virtual string MakeJsonDataForContinueSpecialBattle(NCaller input)
	{
		//로컬에서 team 이 변경되었을 경우 변경된 팀을 넘겨준다.
		HenchTeamData teamData = HenchTeamDataTable.Singleton.Find(input.GetParam<string>("teamId"));

		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(), FUNC_ID.FN_ID_CONTINUE_SPECIALBATTLE).StartObject("request")
			.SetString("id", input.GetParam<string>("id"), false)
			.SetString("teamId", teamData.ID, false)
			.SetInt("waveNumber", input.GetParam<int>("waveNumber"), false)
			.EndObject().EndObject();

		return builder.ToString();
	}

	/// <summary>
	/// No reply fields are read. On success the caller gets the team looked up from the request's
	/// "teamId".
	/// </summary>
	protected virtual void ReceiveContinueSpecialBattle(RESULT_CODE result, NCaller input, JsonData jsonData)
	{
		if (result == RESULT_CODE.SUCCESS)
		{
			HenchTeamData teamData = HenchTeamDataTable.Singleton.Find(input.GetParam<string>("teamId"));

			ZENTATROLogger.Log("Success to continue special battle", null, ZENTATROLogger.LEVEL.NORMAL, 1);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_CONTINUE_SPECIALBATTLE, teamData);
		}
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_CONTINUE_SPECIALBATTLE, result);
		}
	}

	/// <summary>
	/// Sends the mission id and the count being reported for it.
	/// </summary>
	protected virtual string MakeJsonDataForCheckDailyMission(NCaller input)
	{
		DailyMissionData dailyMission = input.GetParam<DailyMissionData>("targetMission");

		JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(), FUNC_ID.FN_ID_CHECK_DAILYMISSION).StartObject("request")
			.SetString("id", dailyMission.ID, false)
			.SetInt("countCond", input.GetParam<int>("count"), false)
			.EndObject().EndObject();

		return builder.ToString();
	}
}
