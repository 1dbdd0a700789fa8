using System;
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// Today's daily missions. A reply replaces the whole table, but OnUpdateData listeners stay
/// registered across the reload.
/// </summary>
public class DailyMissionDataTable : DataTable<string, DailyMissionData>, ILoadDataForJson
{
    public delegate void UpdateDailyMissionDataDelegate(DailyMissionData data);

    private static DailyMissionDataTable mySingleton;

    // Told when a mission is cleared or its reward is taken.
    public UpdateDailyMissionDataDelegate OnUpdateData;

    public DailyMissionDataTable()
    {
        mySingleton = this;
    }

    public static DailyMissionDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~DailyMissionDataTable()
    {
        Clear();
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        return false;
    }

    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        DailyMissionData data = null;
        // The id starts with the six-character date the mission is valid for.
        string id = (string)jsonData["id"];

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new DailyMissionData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.TargetIcon = (string)jsonData["targetIcon"];
        data.DescriptionID = (string)jsonData["description"];
        data.CountConditionKind = (DailyMissionData.CountCondKind)Enum.Parse(typeof(DailyMissionData.CountCondKind), ((string)jsonData["countCondKind"]).ToUpper());
        data.MaxCountCondition = (int)jsonData["maxCount"];
        // The count still needed; it goes down as the player makes progress.
        data.CountCondition = (int)jsonData["count"];
        data.HenchKind = (HenchData.HenchRace)Enum.Parse(typeof(HenchData.HenchRace), ((string)jsonData["henchKind"]).ToUpper());
        data.HenchRarity = (HenchData.HenchRarity)Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["henchRarity"]).ToUpper());

        data.RewardCoins = (int)jsonData["rewardCoin"];
        data.RewardGems = (int)jsonData["rewardGem"];
        data.RewardBonusPoints = (int)jsonData["rewardBonusPoint"];
        data.Goal1BonusPoints = (int)jsonData["goal1BonusPoint"];
        data.Goal1RewardGems = (int)jsonData["goal1RewardGem"];
        data.Goal2BonusPoints = (int)jsonData["goal2BonusPoint"];
        data.Goal2RewardGems = (int)jsonData["goal2RewardGem"];
        // Sent as text, like every server time.
        data.TimeLimit = long.Parse((string)jsonData["timeLimit"]);

        // A mission loaded as cleared tells the listeners, as clearing it would.
        data.IsCleared = (bool)jsonData["isCleared"];
        data.GetReward = (bool)jsonData["getReward"];

        this.Add(id, data);
        this.SortKeyList();
        return data;
    }

    // Cleared missions whose reward has not been taken yet.
    public List<DailyMissionData> GetReadyRewardDailyMissions()
    {
        List<DailyMissionData> result = GetAll();
        result.RemoveAll(mission => !mission.IsCleared || mission.GetReward);
        return result;
    }

    // DataTable.SortKeyList
    public override List<string> SortKeyList()
    {
        this.myKeyList.Sort(Comparer);
        return this.myKeyList;
    }

    private static int Comparer(string first, string second)
    {
        return string.Compare(first, second);
    }
}
