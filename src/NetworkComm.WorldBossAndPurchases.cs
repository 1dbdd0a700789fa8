/*
 * Builds request JSON bodies and applies server replies for world boss actions (start, result,
 * reward, discovery reward, retry), for store purchases (items, aid, stamina, PVP stamina, hench
 * slots) and for selling a hench. Each MakeJsonDataFor method puts a "request" object next to the
 * common block added by PutCommonObject. On SUCCESS, each Receive handler reads its NCaller params
 * again to find the local record. It then checks that record's state and that the server echoed
 * the same id before it writes server values into the shared player record from UserDataTable.
 * After that it fires OnUpateUserData and reports through input.Caller with its FUNC_ID.
 * Non-SUCCESS results are forwarded unchanged, so the params a request was built from must still
 * be on the NCaller when its reply arrives.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LitJson;

using JaltaTo;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;




public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// Handles the start-battle reply. Three checks run in order before any state changes: the boss
	/// must exist locally under the requested customId, it must be open, not finished and not yet
	/// rewarded, and the server's echoed customId must match. Only then is stamina replaced with
	/// the server's value, listeners are told, and the boss record itself is handed to the caller
	/// as the result.
	/// </summary>
	protected virtual void ReceiveStartWorldBossBattle(RESULT_CODE result, NCaller input, JsonData jsonData) 
	{
		if(result == RESULT_CODE.SUCCESS)
		{
			var boss = WorldBossDataTable.Singleton.Find(input.GetParam<string>("customId"));
			var target = UserDataTable.Singleton.Player;
			
			if(boss == null)
			{
				ZENTATROLogger.Log("Can't find the WorldBossData with CustomID: " + input.GetParam<string>("customId"), ZENTATROLogger.LEVEL.ERROR);
				
				// A missing boss is reported as FAIL_NOTEXISTED_ID, while the state and id checks
				// below use plain FAIL, so the caller can tell an unknown boss from one that is no
				// longer playable.
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE, RESULT_CODE.FAIL_NOTEXISTED_ID);
				return;
			}
			
			// Any one flag blocks the start; for example, an open, unfinished boss whose reward
			// was already collected still fails here.
			if(!boss.IsOpened || boss.IsFinished || boss.GetReward)
			{
				ZENTATROLogger.Log("Target WorldBossData has invalid status. IsOpened: " + boss.IsOpened + 
				              " IsFnished: " + boss.IsFinished + " GetReward: " + boss.GetReward, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE, RESULT_CODE.FAIL);
				return;
			}
			
			// The echoed id is compared with boss.ID, not with the request param, so the server
			// has to return exactly the id of the record found above.
			var customId = (string)jsonData["customId"];
			
			if(!boss.ID.Equals(customId))
			{
				ZENTATROLogger.Log("Received CustomID: " + customId + ", but the passed CustomID: " + boss.ID);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE, RESULT_CODE.FAIL);
				return;
			}

			// Stamina is the server's absolute value, not a local decrement; it is assigned before
			// OnUpateUserData fires so listeners see the new amount.
			target.Stamina = (int)jsonData["stamina"];

			if(target.OnUpateUserData != null) target.OnUpateUserData(target);

			ZENTATROLogger.Log("Success to start the Boss Battle with Boss CustomID:" + boss.ID);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE, boss);
		} 
		else
		{
			// Transport or server failure codes are forwarded as they are, with no local state
			// touched.
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE, result);
		}
	}
	
	/// <summary>
	/// Serializes a finished attempt as the boss customId, the damage dealt and whether the player
	/// cleared it; the reply handler reads customId from the same params to find the boss again.
	/// </summary>
	public virtual string MakeJsonDataForRequestWorldBossBattleResult(NCaller input)
	{
		var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT).StartObject("request")
			.SetString("customId", input.GetParam<string>("customId")).SetInt("damage", input.GetParam<int>("damage")).SetBool("isCleared", input.GetParam<bool>("isCleared")).EndObject().EndObject();
		/*
			{
				"common":
				{ 
					...
				},
				"request":
				{
					"customId": "W_27f78169-6c25-41b9-9758-duenos5",
					"damage": 0,
					"isCleared": false
				},
			}
		 */
		return stringBuilder.ToString();
	}
	
	/// <summary>
	/// Applies a battle result. It runs the same existence, state and id checks as the start
	/// handler, then stores the server's cleared flag, writes the player's name as VictorUserName
	/// and copies the boss's remaining HP into index 0 of its wave's TeamMember. IsFinished is then
	/// derived from that HP and the remaining time.
	/// </summary>
	protected virtual void ReceiveRequestWorldBossBattleResult(RESULT_CODE result, NCaller input, JsonData jsonData) 
	{
		if(result == RESULT_CODE.SUCCESS)
		{
			var boss = WorldBossDataTable.Singleton.Find(input.GetParam<string>("customId"));
			var target = UserDataTable.Singleton.Player;
			
			if(boss == null)
			{
				ZENTATROLogger.Log("Can't find the WorldBossData with CustomID: " + input.GetParam<string>("customId"), ZENTATROLogger.LEVEL.ERROR);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT, RESULT_CODE.FAIL_NOTEXISTED_ID);
				return;
			}
			
			if(!boss.IsOpened || boss.IsFinished || boss.GetReward)
			{
				ZENTATROLogger.Log("Target WorldBossData has invalid status. IsOpened: " + boss.IsOpened + 
				              " IsFnished: " + boss.IsFinished + " GetReward: " + boss.GetReward, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT, RESULT_CODE.FAIL);
				return;
			}
			
			var customId = (string)jsonData["customId"];
			
			if(!boss.ID.Equals(customId))
			{
				ZENTATROLogger.Log("Received CustomID: " + customId + ", but the passed CustomID: " + boss.ID);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT, RESULT_CODE.FAIL);
				return;
			}
			
			// The server's isCleared replaces the local flag; a false value is logged as an error
			// below but does not stop the update.
			boss.IsCleared = (bool)jsonData["isCleared"];
			
			if(!boss.IsCleared)
			{
				ZENTATROLogger.Log("Attending the WorldBossEvent at least once must receive cleared status, but it doesn't, now. Please query to the SeverTeam", ZENTATROLogger.LEVEL.ERROR);
			}
			
			boss.VictorUserName = target.Name;
			// Index 0 of Wave.TeamMember is the slot where both this handler and the retry handler
			// keep the boss HP sent by the server.
			boss.Wave.TeamMember[0].HP = (int)jsonData["hp"];
			
			// Finishing rule: the fight ends at zero or less HP, otherwise only when LeftTime has
			// run out. For example, hp 0 gives IsFinished true whatever the time; hp 1200 with
			// LeftTime 30 gives false, and with LeftTime 0 gives true.
			if(boss.Wave.TeamMember[0].HP <= 0)
			{
				boss.IsFinished = true;
			}
			else
			{
				boss.IsFinished = boss.LeftTime <= 0;
			}

			ZENTATROLogger.Log("Success to get the Boss Battle Result with Boss CustomID: ");
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT, boss);
		} 
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT, result);
		}
	}
	
	/// <summary>
	/// The reward claim request carries only the boss customId.
	/// </summary>
	public virtual string MakeJsonDataForGetWorldBossReward(NCaller input)
	{
		var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD).StartObject("request")
				.SetString("customId", input.GetParam<string>("customId")).EndObject().EndObject();
		/*
			{
				"common":
				{ 
					...
				},
				"request":
				{
					"customId": "W_27f78169-6c25-41b9-9758-duenos5"
				}
			}
		 */
		return stringBuilder.ToString();
	}
	
	/// <summary>
	/// Claims the boss reward. Its state check needs IsOpened and an unclaimed reward but does not
	/// look at IsFinished. It snapshots the player's level, experience, coins and gems into an
	/// EncounterReward, overwrites level and experience with server values and adds the coin
	/// reward. It then loads the reward henches and removes the boss from the table before it
	/// reports the reward.
	/// </summary>
	protected virtual void ReceiveGetWorldBossReward(RESULT_CODE result, NCaller input, JsonData jsonData) 
	{
		if(result == RESULT_CODE.SUCCESS)
		{
			var boss = WorldBossDataTable.Singleton.Find(input.GetParam<string>("customId"));
			var target = UserDataTable.Singleton.Player;
			
			if(boss == null)
			{
				ZENTATROLogger.Log("Can't find the WorldBossData with CustomID: " + input.GetParam<string>("customId"), ZENTATROLogger.LEVEL.ERROR);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD, RESULT_CODE.FAIL_NOTEXISTED_ID);
				return;
			}
			
			// Unlike the battle handlers, IsFinished is not part of this check.
			if(!boss.IsOpened || boss.GetReward)
			{
				ZENTATROLogger.Log("Target WorldBossData has invalid status. IsOpened: " + boss.IsOpened + " GetReward: " + boss.GetReward, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD, RESULT_CODE.FAIL);
				return;
			}
			
			var customId = (string)jsonData["customId"];
			
			if(!boss.ID.Equals(customId))
			{
				ZENTATROLogger.Log("Received CustomID: " + customId + ", but the passed CustomID: " + boss.ID);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD, RESULT_CODE.FAIL);
				return;
			}
			
			var reward = new EncounterReward();
			
			// The Before fields are filled before the assignments below overwrite the same player
			// fields; moving them later would record post-reward values in the snapshot.
			reward.LevelBeforeReward = target.Level;
			reward.ExpBeforeReward = target.Experience;
			reward.SFZExpBeforeReward = target.ExperienceStartFromZero;
			reward.SFZEndExpBeforeReward = target.EndExperienceStartFromZero;
			reward.CoinBeforeReward = target.Coins;
			reward.GemBeforeReward = target.Gems;

			reward.ID = customId;
			
			// Level and the experience fields take absolute server values, while coins grow by the
			// reward amount; gems are only snapshotted and not changed here. For example, 500
			// coins with rewardCoin 120 ends at 620.
			target.Level = (int)jsonData["level"];
			target.Experience = (int)jsonData["xp"];
			target.ExperienceStartFromZero = (int)jsonData["xpStart"];
			target.EndExperienceStartFromZero = (int)jsonData["xpEnd"];


			// rewardExp is kept on the reward object only; player experience comes from "xp"
			// above, not from adding this amount.
			reward.StageRewardExp = (int)jsonData["rewardExp"];
			reward.StageRewardCoin = (int)jsonData["rewardCoin"];
			target.Coins += reward.StageRewardCoin;


            // Each entry of winRewardHench is passed to HenchUserDataTable.LoadData and the result
            // is cast to HenchUserData; an empty array gives StageRewardHenchs an empty array
            // rather than leaving it unset.
            int henchCount = jsonData["winRewardHench"].Count;
            List<HenchUserData> henchs = new List<HenchUserData>();
			
			for(int i = 0; i < henchCount; i++)
			{
                henchs.Add((HenchUserData)HenchUserDataTable.Singleton.LoadData(jsonData["winRewardHench"][i]));
			}
			
			reward.StageRewardHenchs = henchs.ToArray();

			// StageRewardHenchBoxId is assigned only when at least one box id arrives; with zero
			// it keeps whatever EncounterReward starts with.
			if(jsonData["rewardHenchBox"].Count > 0)
			{
				reward.StageRewardHenchBoxId = new string[jsonData["rewardHenchBox"].Count];
				
				for(int i = 0; i < jsonData["rewardHenchBox"].Count; i++)
				{
					reward.StageRewardHenchBoxId[i] = (string)jsonData["rewardHenchBox"][i];
				}
			}
			
			// After the claim the boss is taken out of WorldBossDataTable, and the local reference
			// is cleared so nothing below reads it.
			WorldBossDataTable.Singleton.Remove(boss.ID);
			boss = null;

			if(target.OnUpateUserData != null) target.OnUpateUserData(target);

            // Quest and daily-mission counters for gathering henches are checked only when at
            // least one hench was won, and they receive the newly loaded records.
            if (henchs.Count > 0)
            {
                // Quest
                QuestManager.CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, 
                    QuestData.BoolCondKind.NONE, string.Empty, henchs.ToArray());

                // Daily
                DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, henchs.ToArray());
            }

			ZENTATROLogger.Log("Success to get the Boss Reward with Boss CustomID: ");
			// The caller gets the reward first; the user info refresh follows only when IsLevelup
			// reports a level-up, and it uses the same caller.
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD, reward);

            if (reward.IsLevelup() == true)
                ClientNetwork.UPDATE_USERINFO(input.Caller, true);
		} 
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD, result);
		}
	}
	
	/// <summary>
	/// The discovery reward request carries only the boss customId, as the reward claim does.
	/// </summary>
	public virtual string MakeJsonDataForGetWorldBossDiscoverReward(NCaller input)
	{
		var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD).StartObject("request")
				.SetString("customId", input.GetParam<string>("customId")).EndObject().EndObject();
		/*
			{
				"common":
				{ 
					...
				},
				"request":
				{
					"customId": "W_27f78169-6c25-41b9-9758-duenos5"
				}
			}
		 */
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Claims the one-time discovery reward. The check uses IsOpened and GetDiscoverReward, so
	/// neither IsFinished nor GetReward affects it. Player fields are updated as in
	/// ReceiveGetWorldBossReward, but the boss stays in the table and GetDiscoverReward is set so a
	/// second claim fails the state check.
	/// </summary>
	protected virtual void ReceiveGetWorldBossDiscoverReward(RESULT_CODE result, NCaller input, JsonData jsonData) 
	{
		if(result == RESULT_CODE.SUCCESS)
		{
			var boss = WorldBossDataTable.Singleton.Find(input.GetParam<string>("customId"));
			var target = UserDataTable.Singleton.Player;
			
			if(boss == null)
			{
				ZENTATROLogger.Log("Can't find the WorldBossData with CustomID: " + input.GetParam<string>("customId"), ZENTATROLogger.LEVEL.ERROR);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD, RESULT_CODE.FAIL_NOTEXISTED_ID);
				return;
			}
			
			if(!boss.IsOpened || boss.GetDiscoverReward)
			{
				ZENTATROLogger.Log("Target WorldBossData has invalid status. IsOpened: " + boss.IsOpened + " GetReward: " + boss.GetReward, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD, RESULT_CODE.FAIL);
				return;
			}
			
			// The snapshot is taken before the id check, but no player field changes until after
			// that check, so a mismatch leaves the player untouched.
			var reward = new EncounterReward();
			
			reward.LevelBeforeReward = target.Level;
			reward.ExpBeforeReward = target.Experience;
			reward.SFZExpBeforeReward = target.ExperienceStartFromZero;
			reward.SFZEndExpBeforeReward = target.EndExperienceStartFromZero;
			reward.CoinBeforeReward = target.Coins;
			reward.GemBeforeReward = target.Gems;

			var customId = (string)jsonData["customId"];
			
			if(!boss.ID.Equals(customId))
			{
				ZENTATROLogger.Log("Received CustomID: " + customId + ", but the passed CustomID: " + boss.ID);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD, RESULT_CODE.FAIL);
				return;
			}
			
			reward.ID = customId;
			
			target.Level = (int)jsonData["level"];
			target.Experience = (int)jsonData["xp"];
			target.ExperienceStartFromZero = (int)jsonData["xpStart"];
			target.EndExperienceStartFromZero = (int)jsonData["xpEnd"];
			
			reward.StageRewardExp = (int)jsonData["rewardExp"];
			reward.StageRewardCoin = (int)jsonData["rewardCoin"];
			target.Coins += reward.StageRewardCoin;
			// Here rewardHenchBox is read as one string and wrapped in a one-element array, while
			// the reward claim reads the same key as a list.
			reward.StageRewardHenchBoxId = new string[]{(string)jsonData["rewardHenchBox"]};
			
			// Set only after all server values are applied; a failed id check above leaves the
			// flag false.
			boss.GetDiscoverReward = true;

			if(target.OnUpateUserData != null) target.OnUpateUserData(target);

			ZENTATROLogger.Log("Success to get the Boss Discover Reward with Boss CustomID: ");
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD, reward);

            if (reward.IsLevelup() == true)
                ClientNetwork.UPDATE_USERINFO(input.Caller, true);
        }
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD, result);
		}
	}

	/// <summary>
	/// Builds the retry request with the same three fields as the result request: customId, damage
	/// and isCleared.
	/// </summary>
	public virtual string MakeJsonDataForRetryWorldBossBattle(NCaller input)
	{
		var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE).StartObject("request")
			.SetString("customId", input.GetParam<string>("customId")).SetInt("damage", input.GetParam<int>("damage")).SetBool("isCleared", input.GetParam<bool>("isCleared")).EndObject().EndObject();
		/*
			{
				"common":
				{ 
					...
				},
				"request":
				{
					"customId": "W_27f78169-6c25-41b9-9758-duenos5",
					"damage": 0,
					"isCleared": false
				},
			}
		 */
		return stringBuilder.ToString();
	}
	
	/// <summary>
	/// Applies a retry reply. After the shared existence and state checks it stops when the
	/// request's isCleared param is true. It then checks the echoed id, writes the server HP into
	/// the boss and the new stamina into the player. IsFinished and IsCleared are left as they
	/// were, unlike in the result handler.
	/// </summary>
	protected virtual void ReceiveRetryWorldBossBattle(RESULT_CODE result, NCaller input, JsonData jsonData) 
	{
		if(result == RESULT_CODE.SUCCESS)
		{
			var boss = WorldBossDataTable.Singleton.Find(input.GetParam<string>("customId"));
			var target = UserDataTable.Singleton.Player;
			
			if(boss == null)
			{
				ZENTATROLogger.Log("Can't find the WorldBossData with CustomID: " + input.GetParam<string>("customId"), ZENTATROLogger.LEVEL.ERROR);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE, RESULT_CODE.FAIL_NOTEXISTED_ID);
				return;
			}
			
			if(!boss.IsOpened || boss.IsFinished || boss.GetReward)
			{
				ZENTATROLogger.Log("Target WorldBossData has invalid status. IsOpened: " + boss.IsOpened + 
				              " IsFnished: " + boss.IsFinished + " GetReward: " + boss.GetReward, ZENTATROLogger.LEVEL.ERROR);
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE, RESULT_CODE.FAIL);
				return;
			}
			
			// isCleared comes from the request params, not the reply; when it is true the method
			// logs and returns before any state change and without calling OnSuccessfulCall or
			// OnFailedCall.
			var isCleared = input.GetParam<bool>("isCleared");
			
			if(isCleared)
			{
				ZENTATROLogger.Log("Can't call this function when player cleared WorldBoss", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			var customId = (string)jsonData["customId"];
			
			if(!boss.ID.Equals(customId))
			{
				ZENTATROLogger.Log("Received CustomID: " + customId + ", but the passed CustomID: " + boss.ID);
				
				input.Caller.OnFailedCall(FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE, RESULT_CODE.FAIL);
				return;
			}
			
			boss.VictorUserName = target.Name;
			boss.Wave.TeamMember[0].HP = (int)jsonData["hp"];
			
			target.Stamina = (int)jsonData["stamina"];
			
			if(target.OnUpateUserData != null)
				target.OnUpateUserData(target);

			ZENTATROLogger.Log("Success to get the Boss Battle Retry with Boss CustomID: ");
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE, boss);
		} 
		else
		{
			input.Caller.OnFailedCall(FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE, result);
		}
	}

    /// <summary>
    /// Sets IsCheatingDetected, which MakeJsonDataForPurchaseItem sends as "extra"; this method
    /// only ever sets the flag to true.
    /// </summary>
    void OnObscuredTypeCheatingDetected()
    {
        IsCheatingDetected = true;
    }

    /// <summary>
    /// Builds a purchase request from the StoreData in the "product" param and the numberToBuy
    /// count. Costs and rewards come from the product's Encrypted fields cast to int, and the
    /// real-money price is sent as the localized price string. recipeData is passed through as
    /// given, and "extra" carries IsCheatingDetected.
    /// </summary>
    public virtual string MakeJsonDataForPurchaseItem(NCaller input)
    {
        var product = input.GetParam<StoreData>("product");
        var numberToBuy = input.GetParam<int>("numberToBuy");

        var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE).StartObject("request")
            .SetString("productId", product.ID).SetInt("numberToBuy", numberToBuy)
            .SetInt("costCoin", (int)product.EncryptedCostCoin).SetInt("costGem", (int)product.EncryptedCostGem).SetInt("costSocialPoint", (int)product.EncryptedCostSocialPoint).SetString("costRealMoney", product.localizationPrice)
            .SetInt("rewardCoin", (int)product.EncryptedRewardCoin).SetInt("rewardGem", (int)product.EncryptedRewardGem)
            .SetString("recipeData", input.GetParam<string>("recipeData"))
            .SetBool("extra", IsCheatingDetected).EndObject().EndObject();
        /*
            {
                "common":
                { 
                    ...
                },
                "request":
                {
                    "productId": "V1",
                    "numberToBuy": 1,
                    "costCoin": 0,
                    "costGem": 0,
                    "costSocialPoint": 0,
                    "costRealMoney": 0,
                    "rewardCoin": 300,
                    "rewardGem": 300,
                    "recipeData": null,
                    "extra": false
                }
            }
         */
		return stringBuilder.ToString();
    }

    /// <summary>
    /// Applies a purchase. The product's sale state picks which cost set is consulted, and the
    /// first nonzero cost in the order coin, gem, social point decides the single balance that
    /// takes the server value. Real-money, GEM and BONUSPACK products only log a warning, and a
    /// product with no cost logs an error but continues. Reward coins and gems are added
    /// afterwards, an optional formula is marked discovered, and reward henches are loaded before a
    /// PurchasedStoreItem is reported.
    /// </summary>
    protected virtual void ReceivePurchaseItem(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var product = input.GetParam<StoreData>("product");
            var target = UserDataTable.Singleton.Player;

			// Coins and gems are snapshotted before any balance is overwritten below.
			var storeData = new PurchasedStoreItem();
			storeData.CoinBeforeReward = target.Coins;
			storeData.GemBeforeReward = target.Gems;

            if (product.IsOnSale)
            {
                // Only one balance changes per purchase: a sale item with SaleCostCoin 0 and
                // SaleCostGem 50 updates gems from "gem" and leaves coins as they were, even if
                // the reply also carries a coin value.
                if (product.SaleCostCoin > 0)
                {
                    target.Coins = (int)jsonData["coin"];
                }
                else if (product.SaleCostGem > 0)
                {
                    target.Gems = (int)jsonData["gem"];
                }
                else if (product.SaleCostSocialPoint > 0)
                {
                    target.SocialPoints = (int)jsonData["socialPoint"];
                }
                else if (product.SaleCostRealMoney > 0.0f || product.Type == StoreData.ProductType.GEM || product.Type == StoreData.ProductType.BONUSPACK)
                {
                    // InAppPurchase...
                    Debug.LogWarning("Discounted InAppPurchase item has been purchased");
                }
                else
                {
                    ZENTATROLogger.Log("No cost for this product id: " + product.ID + " and Type: " + product.Type.ToString(), ZENTATROLogger.LEVEL.ERROR);
                }
            }
            else
            {
                if (product.CostCoin > 0)
                {
                    target.Coins = (int)jsonData["coin"];
                }
                else if (product.CostGem > 0)
                {
                    target.Gems = (int)jsonData["gem"];
                }
                else if (product.CostSocialPoint > 0)
                {
                    target.SocialPoints = (int)jsonData["socialPoint"];
                }
                else if (product.CostRealMoney > 0.0f || product.Type == StoreData.ProductType.GEM || product.Type == StoreData.ProductType.BONUSPACK)
                {
                    // InAppPurchase...
                    Debug.LogWarning("InAppPurchase item has been purchased");
                }
                else
                {
                    ZENTATROLogger.Log("No cost for this product id: " + product.ID + " and Type: " + product.Type.ToString(), ZENTATROLogger.LEVEL.ERROR);
                }
            }

			// The chained assignment stores the reward on storeData and adds that same value to
			// the balance. For example, a server coin balance of 900 plus rewardCoin 300 gives
			// 1200.
			target.Coins += storeData.RewardCoin = (int)jsonData["rewardCoin"];
			target.Gems += storeData.RewardGem = (int)jsonData["rewardGem"];

            // Enum.Parse maps the server's kind name to FormulaKind and throws for a name that is
            // not in the enum.
            FormulaKind castedKind = (FormulaKind)Enum.Parse(typeof(FormulaKind), (string)jsonData["rewardFormulaKind"]);

            if(castedKind != FormulaKind.FORMULA_NONE)
            {
                // The formula id must exist locally and must not already be discovered. Both
                // failure returns come after the balance updates above, which stay applied.
                var formula = HenchMixingDataTable.Singleton.Find((string)jsonData["rewardFormulaId"]);

                if(formula == null)
                {
                    input.Caller.OnFailedCall(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE, RESULT_CODE.FAIL_NOTEXISTED_ITEM);
                    return;
                }

                if(formula.IsDiscovered == true)
                {
                    input.Caller.OnFailedCall(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE, RESULT_CODE.FAIL_SOLDOUT_ITEM);
                    return;
                }

                formula.IsDiscovered = true;

				// Whatever non-NONE kind the server sent, the stored kind is FORMULA_MIX.
				storeData.RewardFormulaKind = FormulaKind.FORMULA_MIX;
				storeData.RewardFormulaId = formula.ID;
            }

            var hench = new List<HenchUserData>();
            // Reward henches are loaded through HenchUserDataTable.LoadData, and the quest and
            // daily checks run only when at least one arrived.
            for(int i = 0; i < jsonData["rewardHench"].Count; i++)
            {
                hench.Add((HenchUserData)HenchUserDataTable.Singleton.LoadData(jsonData["rewardHench"][i]));
            }

            if (hench.Count > 0)
            {
                // Quest
                QuestManager.CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH,
                    QuestData.BoolCondKind.NONE, string.Empty, hench.ToArray());

                // Daily
                DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, hench.ToArray());
            }

			storeData.RewardHenchs = hench.ToArray();
			storeData.ID = product.ID;

            if (target.OnUpateUserData != null) target.OnUpateUserData(target);

            ZENTATROLogger.Log("Success to purchase item with ID:" + storeData.ID);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE, storeData);
			
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE, result);
        }
    }

    /// <summary>
    /// Builds the sell request with only the customId of the hench in the "henchToSell" param.
    /// </summary>
    public virtual string MakeJsonDataForSellHench(NCaller input)
    {
        var target = input.GetParam<HenchUserData>("henchToSell");
        
        var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_SELL_HENCH).StartObject("request")
                .SetString("customId", target.ID).EndObject().EndObject();
        /*
            {
                "common":
                { 
                    ...
                },
                "request":
                {
                    "customId": "H_56626fda: 48ab: 49db: 82e1: b1c4e94b21a0"
                }
            }
         */
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Applies a sale. The echoed customId must match the hench being sold. Then the coin balance
    /// is replaced by the server value and the hench is removed from HenchUserDataTable before
    /// listeners and the caller are notified. The removed record is still passed to
    /// OnSuccessfulCall.
    /// </summary>
    public virtual void ReceiveSellHench(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var hench = input.GetParam<HenchUserData>("henchToSell");
            var user = UserDataTable.Singleton.Player;

            var customID = (string)jsonData["customId"];

            if(!hench.ID.Equals(customID))
            {
                ZENTATROLogger.Log("Received custom id: " + customID + " doesn't match with the hench custom id: " + hench.ID + " to sell", ZENTATROLogger.LEVEL.WARNING);

                input.Caller.OnFailedCall(FUNC_ID.FN_ID_SELL_HENCH, RESULT_CODE.FAIL);
                return;
            }

            user.Coins = (int)jsonData["coin"];

            HenchUserDataTable.Singleton.Remove(hench.ID);

            if (user.OnUpateUserData != null) user.OnUpateUserData(user);

            ZENTATROLogger.Log("Success to sell a hench with ID: " + hench.ID);
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_SELL_HENCH, hench);
            // Clears only the local variable; the object already handed to OnSuccessfulCall is
            // unaffected.
            hench = null;
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_SELL_HENCH, result);
        }
    }

    /// <summary>
    /// Sends the aid kind as its enum name, for example AID_DAMAGE.
    /// </summary>
    public virtual string MakeJsonDataForPurchaseAid(NCaller input)
    {
        var aidKind = input.GetParam<AidData.AidFor>("aidKind");

        var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_PURCHASE_AID).StartObject("request")
			.SetString("aidKind", aidKind.ToString()).EndObject().EndObject();
        /*
            {
                "common":
                { 
                    ...
                },
                "request":
                {
                    "aidKind": "AID_DAMAGE"
                }
            }
         */
		return stringBuilder.ToString();
    }

    /// <summary>
    /// Applies an aid purchase. The server's aidKind name is parsed back to AidData.AidFor and must
    /// equal the requested kind. The bombType string is then turned into a BombData stored under
    /// that kind, and both coins and gems are overwritten.
    /// </summary>
    protected virtual void ReceivePurchaseAid(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var checkAidKind = input.GetParam<AidData.AidFor>("aidKind");
            var target = UserDataTable.Singleton.Player;
			
			var castedAidKind = (AidData.AidFor)Enum.Parse(typeof(AidData.AidFor), (string)jsonData["aidKind"]);

            if(castedAidKind != checkAidKind)
            {
                ZENTATROLogger.Log("Server response doesn't match with the client side purchased aid kind: " + checkAidKind, ZENTATROLogger.LEVEL.ERROR);
                input.Caller.OnFailedCall(FUNC_ID.FN_ID_PURCHASE_AID, RESULT_CODE.FAIL);
                return;
            }

			// bombType is split on '_': the first segment must name a BOMB value and the second a
			// BOMB_LEVEL value; later segments are ignored, and fewer than two segments make the
			// index throw.
			var splitedString = ((string)jsonData["bombType"]).Split('_');
			var bomb = new BombData((BOMB)Enum.Parse(typeof(BOMB), splitedString[0]), (BOMB_LEVEL)Enum.Parse(typeof(BOMB_LEVEL), splitedString[1]), (int)jsonData["runeCond"]);

            // The indexer assignment replaces any earlier aid of the same kind, and the success
            // call reads it back from the same slot.
            target.AidData[checkAidKind] = bomb;

            target.Coins = (int)jsonData["coin"];
            target.Gems = (int)jsonData["gem"];

            if (target.OnUpateUserData != null) target.OnUpateUserData(target);

            ZENTATROLogger.Log("Success to purchase aid" + checkAidKind);
			input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_PURCHASE_AID, target.AidData[checkAidKind]);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_PURCHASE_AID, result);
        }
    }

    public virtual string MakeJsonDataForPurchaseStamina(NCaller input)
    {
        // The gem cost is taken from the first STAMINA entry returned by GetStoreData, read at
        // index 0 without a count check.
        var targetData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);

        var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_PURCHASE_STAMINA).StartObject("request")
                .SetInt("costGem", (int)targetData[0].EncryptedCostGem).EndObject().EndObject();
        /*
            {
                "common":
                { 
                    ...
                },
                "request":
                {
                    "costGem": 10
                }
            }
         */
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Stamina and gems both take the server's absolute values, and the player record itself is
    /// passed to the caller.
    /// </summary>
    protected virtual void ReceivePurchaseStamina(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var target = UserDataTable.Singleton.Player;

            target.Stamina = (int)jsonData["stamina"];
            target.Gems = (int)jsonData["gem"];

            if (target.OnUpateUserData != null) target.OnUpateUserData(target);

            ZENTATROLogger.Log("Success to purchase stamina");
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_PURCHASE_STAMINA, target);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_PURCHASE_STAMINA, result);
        }
    }

    /// <summary>
    /// Same shape as the stamina request, using the gem cost of the first PVPSTAMINA store entry.
    /// </summary>
    public virtual string MakeJsonDataForPurchasePVPStamina(NCaller input)
    {
        var targetData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.PVPSTAMINA);

        var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA).StartObject("request")
                .SetInt("costGem", (int)targetData[0].EncryptedCostGem).EndObject().EndObject();
        /*
            {
                "common":
                { 
                    ...
                },
                "request":
                {
                    "costGem": 10
                }
            }
         */
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Same as ReceivePurchaseStamina, except that it writes PVPStamina from "pvpStamina".
    /// </summary>
    protected virtual void ReceivePurchasePVPStamina(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
        if (result == RESULT_CODE.SUCCESS)
        {
            var target = UserDataTable.Singleton.Player;

            target.PVPStamina = (int)jsonData["pvpStamina"];
            target.Gems = (int)jsonData["gem"];
            
            if (target.OnUpateUserData != null) target.OnUpateUserData(target);

            ZENTATROLogger.Log("Success to purchase pvp stamina");
            input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA, target);
        }
        else
        {
            input.Caller.OnFailedCall(FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA, result);
        }
    }

    /// <summary>
    /// Same shape as the stamina requests, using the gem cost of the first HENCHCAPACITY store
    /// entry.
    /// </summary>
    public virtual string MakeJsonDataForPurchaseHenchSlot(NCaller input)
    {
        var targetData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHCAPACITY);

        var stringBuilder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_PURCHASE_HENCHSLOT).StartObject("request")
                .SetInt("costGem", (int)targetData[0].EncryptedCostGem).EndObject().EndObject();
        /*
            {
                "common":
                { 
                    ...
                },
                "request":
                {
                    "costGem": 5
                }
            }
         */
        return stringBuilder.ToString();
    }
}
