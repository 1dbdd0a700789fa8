/*
 * Holds the daily login rewards, keyed by the login day written as text and filled from server
 * rows by LoadData, which reuses the record already stored under that key and overwrites its
 * fields. Each new table becomes the Singleton, and the finalizer clears it only while it still
 * points here.
 */
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// The daily login rewards by login day.
/// </summary>
public class DailyRewardDataTable : DataTable<string, DailyRewardData>, ILoadDataForJson
{
    private static DailyRewardDataTable mySingleton;

    public DailyRewardDataTable()
    {
        mySingleton = this;
    }

    public static DailyRewardDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~DailyRewardDataTable()
    {
        Clear();
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    // The last day of the cycle, and the number of days shown.
    public int MaxDailyRewardLoginDay
    {
        get
        {
            // 0 when the table is empty; otherwise the largest LoginDay in any order of keys, e.g.
            // days 1, 7, 3 give 7.
            int maxDay = 0;
            List<DailyRewardData> allData = GetAll();
            for (int i = 0; i < allData.Count; i++)
            {
                if (allData[i].LoginDay > maxDay) maxDay = allData[i].LoginDay;
            }
            return maxDay;
        }
    }

    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        return false;
    }

    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        DailyRewardData data = null;
        int loginDay = (int)jsonData["loginDay"];
        string id = loginDay.ToString();

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new DailyRewardData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.LoginDay = loginDay;
        data.RewardCoins = (int)jsonData["rewardCoin"];
        data.RewardGems = (int)jsonData["rewardGem"];

        // A reloaded day keeps its first place in the key list, and nothing here sorts the keys,
        // so GetAll returns the days in the order they were first loaded.
        this.Add(id, data);
        return data;
    }

    public DailyRewardData GetDailyRewardForLoginDay(int loginDay)
    {
        // Null for a day with no row, e.g. one past MaxDailyRewardLoginDay.
        return Find(loginDay.ToString());
    }
}
