/*
 * Loads random-mix terms from JSON rows into a table keyed by row id, and finds the row that
 * covers a pair of henches. Each constructor call replaces the static Singleton, so the table
 * built last is the one the rest of the game reaches. LoadData overwrites a known id's record in
 * place and then re-sorts the keys, which sets the order GetMixingRateData scans in.
 */
using System;
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// Random-mix terms, one row per pair of rarities.
/// </summary>
public class HenchMixingRateDataTable : DataTable<string, HenchMixingRateData>, ILoadDataForJson
{
    private static HenchMixingRateDataTable mySingleton;

    public HenchMixingRateDataTable()
    {
        mySingleton = this;
    }

    public static HenchMixingRateDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    /// <summary>
    /// The singleton is cleared only if it still points here, so a newer table stays reachable.
    /// </summary>
    ~HenchMixingRateDataTable()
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
        HenchMixingRateData data = null;
        string id = (string)jsonData["id"];

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new HenchMixingRateData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        // The name is upper-cased before parsing, and a name not in HenchRarity makes Enum.Parse
        // throw.
        data.FirstRarity = (HenchData.HenchRarity)Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["hench1Rarity"]).ToUpper());
        data.SecondRarity = (HenchData.HenchRarity)Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["hench2Rarity"]).ToUpper());
        data.CostCoins = (int)jsonData["costCoin"];
        data.FirstGoalRuneNumber = (int)jsonData["firstGoalRune"];
        data.SecondGoalRuneNumber = (int)jsonData["secondGoalRune"];

        this.Add(id, data);
        this.SortKeyList();
        return data;
    }

    /// <summary>
    /// The terms for mixing these two henches, by their rarities; null when no row covers the pair.
    /// </summary>
    public HenchMixingRateData GetMixingRateData(HenchUserData first, HenchUserData second)
    {
        List<HenchMixingRateData> allData = GetAll();
        for (int i = 0; i < allData.Count; i++)
        {
            // When two rows cover the same pair, the first in key order wins.
            if (allData[i].IsFor(first.Rarity, second.Rarity))
            {
                return allData[i];
            }
        }
        return null;
    }

    // DataTable.SortKeyList
    public override List<string> SortKeyList()
    {
        this.myKeyList.Sort(Comparer);
        return this.myKeyList;
    }

    /// <summary>
    /// This compares whole strings as text, not as numbers, so "10" sorts before "9".
    /// </summary>
    private static int Comparer(string first, string second)
    {
        return string.Compare(first, second);
    }
}
