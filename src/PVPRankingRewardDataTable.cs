/*
 * Holds the arena league reward tiers, keyed by id and kept in string order of id. Each server row
 * creates or refreshes one PVPRankingReward, overwriting every field from the row. The key list is
 * re-sorted after every load, and stored copies play no part.
 */
using System;
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// The arena league rewards, in id order.
/// </summary>
public class PVPRankingRewardDataTable : DataTable<string, PVPRankingReward>, ILoadDataForJson
{
    private static PVPRankingRewardDataTable mySingleton;

    public PVPRankingRewardDataTable()
    {
        mySingleton = this;
    }

    public static PVPRankingRewardDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~PVPRankingRewardDataTable()
    {
        Clear();
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        // Every pair compares unequal, so no server row is paired with a stored copy.
        return false;
    }

    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        PVPRankingReward data = null;
        string id = (string)jsonData["id"];

        // An id already loaded reuses its object, so holders of that object see the new values.
        if (!this.myDataTable.ContainsKey(id))
        {
            data = new PVPRankingReward();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        // Must spell a RankType member exactly, or Enum.Parse throws.
        data.Type = (PVPRankingReward.RankType)Enum.Parse(typeof(PVPRankingReward.RankType), (string)jsonData["rankType"]);
        data.RankingMin = (int)jsonData["rankingMin"];
        data.RankingMax = (int)jsonData["rankingMax"];
        data.RewardCoin = (int)jsonData["rewardCoin"];
        data.RewardGem = (int)jsonData["rewardGem"];
        // A HENCHBOX product id; the count is 0 when no box is given.
        data.RewardHenchBoxID = (string)jsonData["rewardHenchBox"];
        data.RewardHenchBoxNumber = (int)jsonData["rewardHenchBoxNumber"];

        this.Add(id, data);
        // Sorting after each row keeps the key list ordered even while a load is only partly done.
        this.SortKeyList();
        return data;
    }

    // DataTable.SortKeyList
    public override List<string> SortKeyList()
    {
        this.myKeyList.Sort(Comparer);
        return this.myKeyList;
    }

    private static int Comparer(string first, string second)
    {
        // This is a culture-aware string comparison, not a numeric one: ids "9" and "10" sort as
        // "10", "9", since '1' comes before '9'.
        return string.Compare(first, second);
    }
}
