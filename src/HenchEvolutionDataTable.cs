/*
 * Loads evolution recipes from JSON, answers queries over them and promotes them as the player
 * gains henches. LoadData fills or updates a recipe and, when the recipe is not yet discovered,
 * records it under its base hench ID. When a hench is added, ExamDiscoverAndReadyEvolutionRecipe
 * either discovers the recipe waiting on that base ID or re-checks each discovered, not-ready
 * recipe against the owned henches in HenchUserDataTable.Singleton. Both paths go through the
 * recipe's property setters, which call OnUpdateData. CalculateHenchLevel and GetEvolveCost read
 * recipes through the static Singleton, which is the most recently constructed table.
 */
using System.Collections.Generic;
using JaltaTo;

using LitJson;

public class HenchEvolutionDataTable : DataTable<string, HenchEvolutionData>, ILoadDataForJson
{
    public delegate void UpdateEvolutionDataDelegate(HenchEvolutionData data);

    private static HenchEvolutionDataTable mySingleton;

    /// <summary>
    /// Subscribers to discovery and readiness changes. Clear resets this to null, so handlers must
    /// be added again after a clear.
    /// </summary>
    public UpdateEvolutionDataDelegate OnUpdateData;

    /// <summary>
    /// Maps a base hench ID to the ID of an undiscovered recipe built on it. There is one entry per
    /// base, so a later undiscovered recipe with the same base replaces the earlier one.
    /// </summary>
    private Dictionary<string, string> BaseHenchIDToUndiscoveredEvolutionDataID = new Dictionary<string, string>();
    public HenchEvolutionDataTable()
	{
		HenchEvolutionDataTable.mySingleton = this;
	}

    public static HenchEvolutionDataTable Singleton
	{
		get
		{
			return HenchEvolutionDataTable.mySingleton;
		}
	}

    ~HenchEvolutionDataTable()
	{
        this.BaseHenchIDToUndiscoveredEvolutionDataID.Clear();
        this.Clear();
		if (HenchEvolutionDataTable.mySingleton == this)
		{
			HenchEvolutionDataTable.mySingleton = null;
		}
	}

    public override void Clear()
    {
        this.BaseHenchIDToUndiscoveredEvolutionDataID.Clear();
        this.OnUpdateData = null;
        base.Clear();
    }

    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        return false;
    }

    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        HenchEvolutionData data = null;
        string id = (string)jsonData["id"];

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new HenchEvolutionData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.TargetHenchID = (string) jsonData["base"];
        // Materials with matNum 0 are skipped and the kept ones are packed from index 0, so
        // loops that walk 0..NumberOfMaterials-1 see every kept material.
        data.NumberOfMaterials = 0;
        for (int dataIndex = 0; dataIndex < jsonData["material"].Count; dataIndex++)
        {
            if ((int)jsonData["material"][dataIndex]["matNum"] == 0)
            {
                continue;
            }

            data.MaterialHenchID[data.NumberOfMaterials] = (string) jsonData["material"][dataIndex]["matId"];
            data.MaterialHenchIDNum[data.NumberOfMaterials] = (int) jsonData["material"][dataIndex]["matNum"];

            data.MaterialHenchKind[data.NumberOfMaterials] = (HenchData.HenchRace)System.Enum.Parse(typeof(HenchData.HenchRace), ((string)jsonData["material"][dataIndex]["matKind"]).ToUpper());
            data.MaterialHenchRarity[data.NumberOfMaterials] = (HenchData.HenchRarity)System.Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["material"][dataIndex]["matRarity"]).ToUpper());

            data.NumberOfMaterials++;
        }
        data.CostCoins = (int)jsonData["costCoin"];
        data.CostGems = (int)jsonData["costGem"];
        data.ResultHenchID = (string)jsonData["result"];
        data.myIsDiscovered = (bool)jsonData["isUnlocked"];
        data.GameTurn = (int)jsonData["turns"];

        // Accepts either commas or pipes as the separator: "1,0,2,0,0,3" and "1|0|2|0|0|3" both
        // give six parts. Each part must be an integer, or int.Parse throws.
        string[] conditionSplitData = ((string)jsonData["condConnectRune"]).Contains(",") ? ((string)jsonData["condConnectRune"]).Split(',') : ((string)jsonData["condConnectRune"]).Split('|');

        // On a wrong count the record is not added and null is returned. A record already in the
        // table has by this point had its materials, costs and flags overwritten.
        if (conditionSplitData.Length != 6)
        {
            ZENTATROLogger.Log("Connect Rune Condition array has invalid length", ZENTATROLogger.LEVEL.ERROR);
            return null;
        }

        for (int evolutionConditionIndex = 0; evolutionConditionIndex < 6; evolutionConditionIndex++)
        {
            data.ConditionForConnectRune[evolutionConditionIndex] = int.Parse(conditionSplitData[evolutionConditionIndex]);
        }

        // Only undiscovered recipes are indexed, because ExamDiscoverAndReadyEvolutionRecipe uses
        // the map to discover each of them once.
        if (!data.myIsDiscovered)
        {
            this.BaseHenchIDToUndiscoveredEvolutionDataID[data.TargetHenchID] = data.ID;
        }

        this.Add(id, data);
        this.SortKeyList();
		return data;
    }

    /// <summary>
    /// Keeps the order of GetAllKeys and skips recipes that are not discovered.
    /// </summary>
    public HenchEvolutionData[] GetDiscoveredEvolveData()
    {
        List<HenchEvolutionData> returnList = new List<HenchEvolutionData>();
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

    public List<HenchEvolutionData> GetAllWithOpenedFirst()
    {
        List<HenchEvolutionData> discoveredEvolveData = new List<HenchEvolutionData>();
        List<HenchEvolutionData> undiscoveredEvolveData = new List<HenchEvolutionData>();

        List<string> keyList = this.GetAllKeys();
        for (int index = 0; index < keyList.Count; index++)
        {
            if (this.myDataTable[keyList[index]].IsDiscovered)
            {
                discoveredEvolveData.Add(this.myDataTable[keyList[index]]);
            }
            else
            {
                undiscoveredEvolveData.Add(this.myDataTable[keyList[index]]);
            }
        }

        // Puts discovered recipes first and undiscovered ones after, each group in key order. For
        // example, keys A (undiscovered), B (discovered) and C (undiscovered) give B, A, C.
        discoveredEvolveData.AddRange(undiscoveredEvolveData);

        return discoveredEvolveData;
    }

    /// <summary>
    /// Always limited to discovered recipes: beReady true returns the ready ones, and false returns
    /// those not yet ready.
    /// </summary>
    public HenchEvolutionData[] GetDiscoveredAndReadyEvolveData(bool beReady)
    {
        List<HenchEvolutionData> returnList = new List<HenchEvolutionData>();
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
    /// Returns -1 for an unknown recipe ID or for negative turns. Otherwise it returns the result
    /// hench's StartLevel, plus BonusLevelForLeftTurn for each turn left, plus BonusLevelForOneRow
    /// when a row was made. For example, StartLevel 5, a bonus of 1 per turn, 3 turns left and a
    /// row bonus of 2 give 5 + 3 + 2 = 10.
    /// </summary>
    public static int CalculateHenchLevel(string id, int gameResultLeftTurns, bool gameResultMadeOneRow)
    {
        HenchEvolutionData evolutionData = HenchEvolutionDataTable.Singleton.Find(id);

        if (evolutionData == null)
        {
            return -1;
        }

        // The turn check comes after this lookup, so the lookup in HenchDataTable.Singleton runs
        // even when the call then returns -1.
        HenchData resultHenchData = HenchDataTable.Singleton.Find(evolutionData.ResultHenchID);
        if (gameResultLeftTurns < 0)
        {
            return -1;
        }

        int fmLevel = resultHenchData.StartLevel + (evolutionData.BonusLevelForLeftTurn * gameResultLeftTurns);
        if (gameResultMadeOneRow)
        {
            fmLevel += evolutionData.BonusLevelForOneRow;
        }

        return fmLevel;
    }

    /// <summary>
    /// Returns the coin cost only; CostGems is not part of the result. A result of -1 means the
    /// recipe ID is unknown.
    /// </summary>
    public static int GetEvolveCost(string id)
    {
        HenchEvolutionData evolutionData = HenchEvolutionDataTable.Singleton.Find(id);

        if (evolutionData == null)
        {
            return -1;
        }

        return evolutionData.CostCoins;
    }

    /// <summary>
    /// Call this after a hench is added. If the hench's ID is the base of an undiscovered recipe,
    /// that recipe is discovered and nothing else is checked in this call. Otherwise each
    /// discovered, not-ready recipe is tested for readiness.
    /// </summary>
    public void ExamDiscoverAndReadyEvolutionRecipe(HenchUserData addedHench)
    {
        if (!this.BaseHenchIDToUndiscoveredEvolutionDataID.ContainsKey(addedHench.HenchID))
        {
			HenchEvolutionData[] discoveredAndReadyData = this.GetDiscoveredAndReadyEvolveData(false);

            List<HenchUserData> foundHechList = new List<HenchUserData>();
			
			bool isConditionMeet = true;

			for (int recipeIndex=0; recipeIndex < discoveredAndReadyData.Length; recipeIndex++)
			{

                foundHechList.Clear();
                foundHechList.AddRange(HenchUserDataTable.Singleton.GetHenchUserDataWithID(discoveredAndReadyData[recipeIndex].TargetHenchID, true));

                // First condition: at least one owned hench with the base ID has reached its
                // MaxLevel.
                isConditionMeet = false;
                for (int foundHenchIndex = 0; foundHenchIndex < foundHechList.Count; foundHenchIndex++)
                {
                    if (foundHechList[foundHenchIndex].Level >= foundHechList[foundHenchIndex].MaxLevel)
                    {
                        isConditionMeet = true;
                        break;
                    }
                }

                if (!isConditionMeet)
                {
                    continue;
                }

                isConditionMeet = true;

                // Second condition: for each kept material, the number of owned henches with that
                // ID must be at least the required count. For example, a recipe that needs 2 of
                // one material while the player owns 1 stays not ready.
                for (int materialIndex = 0; materialIndex < discoveredAndReadyData[recipeIndex].NumberOfMaterials; materialIndex++)
                {
                    foundHechList.Clear();
                    foundHechList.AddRange(HenchUserDataTable.Singleton.GetHenchUserDataWithID(discoveredAndReadyData[recipeIndex].MaterialHenchID[materialIndex], true));

                    if (foundHechList.Count < discoveredAndReadyData[recipeIndex].MaterialHenchIDNum[materialIndex])
                    {
                        isConditionMeet = false;
                        break;
                    }
                }

                // This method only ever sets IsReady to true, which fires OnUpdateData; a recipe
                // whose conditions later fail is not reset here.
                if (isConditionMeet)
                {
                    discoveredAndReadyData[recipeIndex].IsReady = isConditionMeet;
                }
			}
        }
        else
        {
            // Setting IsDiscovered fires OnUpdateData, and removing the map entry makes this
            // happen only once per base ID.
            this.Find(this.BaseHenchIDToUndiscoveredEvolutionDataID[addedHench.HenchID]).IsDiscovered = true;
            this.BaseHenchIDToUndiscoveredEvolutionDataID.Remove(addedHench.HenchID);
        }
    }

    // DataTable.SortKeyList
    public override List<string> SortKeyList()
    {
        // Uses the same culture-sensitive string.Compare ordering as HenchDataTable and re-runs it
        // after each load.
        this.myKeyList.Sort(Comparer);
        return this.myKeyList;
    }

    private static int Comparer(string first, string second)
    {
        return string.Compare(first, second);
    }
}
