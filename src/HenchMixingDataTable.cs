/*
 * Loads fusion recipes, in which two creatures combine into a result creature, from JSON into a
 * keyed table whose key list is kept sorted, and answers queries over them. The constructor
 * registers the newest instance as the static Singleton, which the static level and cost helpers
 * rely on. LoadData reuses the stored object for a known ID, overwrites its fields, then adds it
 * and resorts the keys. The query methods walk keys in sorted order and filter on IsDiscovered and
 * IsReady, and ExamReadyMixingRecipe uses those filters to flip IsReady on one recipe.
 */
using System.Collections.Generic;
using JaltaTo;

using LitJson;

public class HenchMixingDataTable : DataTable<string, HenchMixingData>, ILoadDataForJson
{
    public delegate void UpdateMixingDataDelegate(HenchMixingData data);

    private static HenchMixingDataTable mySingleton;

    /// <summary>
    /// Public delegate field, so any caller can replace or invoke it directly; Clear resets it to
    /// null.
    /// </summary>
    public UpdateMixingDataDelegate OnUpdateData;

    /// <summary>
    /// Each construction overwrites the Singleton, so the static helpers use whichever table was
    /// built last.
    /// </summary>
    public HenchMixingDataTable()
    {
        HenchMixingDataTable.mySingleton = this;
    }

    public static HenchMixingDataTable Singleton
    {
        get
        {
            return HenchMixingDataTable.mySingleton;
        }
    }

    /// <summary>
    /// The finalizer runs only at garbage collection. It clears the Singleton only if it still
    /// points at this instance, so a newer table stays registered.
    /// </summary>
    ~HenchMixingDataTable()
    {
        this.Clear();
        if (HenchMixingDataTable.mySingleton == this)
        {
            HenchMixingDataTable.mySingleton = null;
        }
    }

    /// <summary>
    /// Drops listeners too, so subscribers must register again after a reload.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        this.OnUpdateData = null;
    }

    /// <summary>
    /// Always returns false, whatever the two JSON values hold.
    /// </summary>
    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        return false;
    }

    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        // A known ID returns the same stored object, so references to it held elsewhere see the
        // new field values.
        string id = (string) jsonData["id"];
        HenchMixingData data = null;

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new HenchMixingData();
        }
        else
        {
            data = this.myDataTable[id];
        }

        // The ID is assigned on both paths. For a stored record this writes back the value it
        // already had.
        data.ID = id;
        data.TargetHenchID = (string)jsonData["hench1"];
        data.MixedHenchID = (string)jsonData["hench2"];
        data.CostCoins = (int) jsonData["costCoin"];
        data.CostGems = (int) jsonData["costGem"];
        data.ResultHenchID = (string) jsonData["result"];
        // Fusion has no discovery index like evolution, so a recipe only becomes discovered when
        // something sets IsDiscovered.
        data.myIsDiscovered = (bool) jsonData["isUnlocked"];

        // Each kind and rarity text is upper-cased before Enum.Parse, which throws on a name the
        // enum lacks. A throw here leaves an existing record partly overwritten.
        data.TargetHenchKind = (HenchData.HenchRace)System.Enum.Parse(typeof(HenchData.HenchRace), ((string)jsonData["hench1Kind"]).ToUpper());
        data.TargetHenchRarity = (HenchData.HenchRarity)System.Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["hench1Rarity"]).ToUpper());

        data.MixedHenchKind = (HenchData.HenchRace)System.Enum.Parse(typeof(HenchData.HenchRace), ((string)jsonData["hench2Kind"]).ToUpper());
        data.MixedHenchRarity = (HenchData.HenchRarity)System.Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["hench2Rarity"]).ToUpper());

        data.ResultHenchKind = (HenchData.HenchRace)System.Enum.Parse(typeof(HenchData.HenchRace), ((string)jsonData["resultKind"]).ToUpper());
        data.ResultHenchRarity = (HenchData.HenchRarity)System.Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["resultRarity"]).ToUpper());

        // For example, "2|0|1|0|0|3" has no comma and is split on pipes into six entries. "1,2"
        // splits on commas into two entries, so it is logged and rejected below.
        data.GameTurn = (int)jsonData["turns"];

        // Comma or pipe separated; exactly six counts, one per rune color.
        string[] conditionSplitData = ((string)jsonData["condConnectRune"]).Contains(",") ? ((string)jsonData["condConnectRune"]).Split(',') : ((string)jsonData["condConnectRune"]).Split('|');

        if (conditionSplitData.Length != 6)
        {
            ZENTATROLogger.Log("Connect Rune Condition array has invalid length", ZENTATROLogger.LEVEL.ERROR);
            // The record was already changed but is not added; a fresh ID is dropped.
            return null;
        }

        for (int evolutionConditionIndex = 0; evolutionConditionIndex < 6; evolutionConditionIndex++)
        {
            // int.Parse throws on an empty or non-numeric entry such as the middle one in
            // "1,,2,0,0,0". Counts at earlier indexes are already stored by then.
            data.ConditionForConnectRune[evolutionConditionIndex] = int.Parse(conditionSplitData[evolutionConditionIndex]);
        }

        // Reached only after all six counts parsed, so a rejected new record never enters the
        // table.
        this.Add(id, data);
        // The whole key list is resorted after each record, so load cost grows with the table
        // size.
        this.SortKeyList();
		return data;
    }

    /// <summary>
    /// Undiscovered recipes are skipped. The result follows sorted key order and is an empty array
    /// when none are discovered.
    /// </summary>
    public HenchMixingData[] GetDiscoveredMixingData()
    {
        List<HenchMixingData> returnList = new List<HenchMixingData>();

        List<string> keyList = this.GetAllKeys();

        for (int index = 0; index < keyList.Count; index++)
        {
            if (!this.myDataTable[keyList[index]].IsDiscovered)
            {
                continue;
            }

            returnList.Add(this.myDataTable[keyList[index]]);
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// Discovered recipes come first and undiscovered ones after. Each group keeps sorted key order
    /// because both lists are filled in one pass over the keys.
    /// </summary>
    public HenchMixingData[] GetAllWithOpenedFirst()
    {
        List<HenchMixingData> discoveredMixingData = new List<HenchMixingData>();
        List<HenchMixingData> undiscoveredMixingData = new List<HenchMixingData>();

        List<string> keyList = this.GetAllKeys();
        for (int index = 0; index < keyList.Count; index++)
        {
            if (this.myDataTable[keyList[index]].IsDiscovered)
            {
                discoveredMixingData.Add(this.myDataTable[keyList[index]]);
            }
            else
            {
                undiscoveredMixingData.Add(this.myDataTable[keyList[index]]);
            }
        }

        discoveredMixingData.AddRange(undiscoveredMixingData);

        return discoveredMixingData.ToArray();
    }

    /// <summary>
    /// Undiscovered recipes are never returned. beReady true keeps the ready ones, and false keeps
    /// the ones not yet ready.
    /// </summary>
    public HenchMixingData[] GetDiscoveredAndReadyMixingData(bool beReady)
    {
        List<HenchMixingData> returnList = new List<HenchMixingData>();
        List<string> keyList = this.GetAllKeys();
        
        for (int index = 0; index < keyList.Count; index++)
        {
            if (!this.myDataTable[keyList[index]].IsDiscovered)
            {
                continue;
            }

            if (beReady && !this.myDataTable[keyList[index]].IsReady)
            {
                continue;
            }

            if (!beReady && this.myDataTable[keyList[index]].IsReady)
            {
                continue;
            }

            returnList.Add(this.myDataTable[keyList[index]]);
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// Matches the ID on either side of the recipe.
    /// </summary>
    public HenchMixingData[] GetMixingData(string firstHenchID)
    {
        List<HenchMixingData> mixingDataList = new List<HenchMixingData>();
        List<HenchMixingData> allHenchList = this.GetAll();
        
        for (int index = 0; index < allHenchList.Count; index++)
        {
            // Uses String.Equals, which is case-sensitive. A recipe listing the ID on both sides
            // is added once, because the || stops at the first match.
            if (allHenchList[index].TargetHenchID.Equals(firstHenchID) || allHenchList[index].MixedHenchID.Equals(firstHenchID))
            {
                mixingDataList.Add(allHenchList[index]);    
            }
        }

        return mixingDataList.ToArray();
    }

    /// <summary>
    /// Order of the two IDs does not matter; the first match in table order is returned.
    /// </summary>
    public HenchMixingData GetMixingData(string firstHenchID, string secondHechID)
    {
        List<HenchMixingData> allHenchList = this.GetAll();
        
        for (int index = 0; index < allHenchList.Count; index++)
        {
            // For example, asking for ("A","B") also matches a recipe stored with hench1 "B" and
            // hench2 "A".
            if ((allHenchList[index].TargetHenchID.Equals(firstHenchID) && allHenchList[index].MixedHenchID.Equals(secondHechID) )
                  || (allHenchList[index].TargetHenchID.Equals(secondHechID) && allHenchList[index].MixedHenchID.Equals(firstHenchID)))
            {
                return allHenchList[index];
            }
        }

        return null;
    }

    /// <summary>
    /// Same level formula as evolution: StartLevel + bonus per turn left * turns left, plus the
    /// one-row bonus.
    /// </summary>
    public static int CalculateHenchLevel(string id, int gameResultLeftTurns, bool gameResultMadeOneRow)
    {
        // Returns -1 for an unknown recipe ID or negative turns. For example, StartLevel 3 with
        // bonus 1 and 4 turns left gives 7, and a made row adds BonusLevelForOneRow.
        HenchMixingData mixingData = HenchMixingDataTable.Singleton.Find(id);

        if (mixingData == null)
        {
            return -1;
        }

        // The result creature is looked up before the turn check, so a missing result ID throws on
        // the StartLevel read rather than returning -1.
        HenchData resultHenchData = HenchDataTable.Singleton.Find(mixingData.ResultHenchID);
        if (gameResultLeftTurns < 0)
        {
            return -1;
        }

		int fmLevel = resultHenchData.StartLevel + (mixingData.BonusLevelForLeftTurn * gameResultLeftTurns);
		if (gameResultMadeOneRow)
		{
			fmLevel += mixingData.BonusLevelForOneRow;
		}
			
        return fmLevel;
    }
    
    public static int GetMixingCost(string id)
    {
        // Returns coins only; CostGems is not included. -1 marks an unknown ID.
        HenchMixingData mixingData = HenchMixingDataTable.Singleton.Find(id);

        if (mixingData == null )
        {
            return -1;
        }
        
        return mixingData.CostCoins;
    }

    /// <summary>
    /// Marks at most one recipe ready per call: the first one whose two creatures are both owned.
    /// </summary>
    public void ExamReadyMixingRecipe(HenchUserData addedHench)
    {
        // Only discovered recipes are examined; the parameter is not read by the body.
        HenchMixingData[] discoveredData = this.GetDiscoveredMixingData();
		List<HenchUserData> foundHechList = new List<HenchUserData>();

		for (int recipeIndex=0; recipeIndex < discoveredData.Length; recipeIndex++)

        {            
            // GetDiscoveredMixingData already filters undiscovered ones, so only the IsReady check
            // skips entries here.
            if (!discoveredData[recipeIndex].IsDiscovered || discoveredData[recipeIndex].IsReady)
            {
                continue;
            }

            foundHechList.Clear();
            foundHechList.AddRange(HenchUserDataTable.Singleton.GetHenchUserDataWithID(discoveredData[recipeIndex].TargetHenchID, true));

            // Only one owned copy of each creature is needed. Unlike evolution, there is no level
            // requirement.
            if (foundHechList.Count == 0)
            {
                continue;
            }

            foundHechList.Clear();
			foundHechList.AddRange(HenchUserDataTable.Singleton.GetHenchUserDataWithID(discoveredData[recipeIndex].MixedHenchID, true)); 

            if (foundHechList.Count == 0)
            {
                continue;
            }
            // The break means later qualifying recipes wait for another call before they become
            // ready.
            discoveredData[recipeIndex].IsReady = true;
            break;
		}
    }


    // DataTable.SortKeyList
    public override List<string> SortKeyList()
    {
        this.myKeyList.Sort(Comparer);
        return this.myKeyList;
    }

    private static int Comparer(string first, string second)
    {
        // string.Compare is culture-sensitive, so the key order can differ from a plain ordinal
        // order, for example in how upper and lower case are placed.
        return string.Compare(first, second);
    }

}
