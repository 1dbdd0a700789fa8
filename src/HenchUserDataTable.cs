using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// The henches the player owns, by custom id. Rows from the server are the player's henches; a
/// record put in with Add alone (the tutorials' stand-in copies) is listed only when a query does
/// not ask for player henches only.
/// </summary>
public class HenchUserDataTable : DataTable<string, HenchUserData>, ILoadDataForJson
{
    private static HenchUserDataTable mySingleton;

    private HashSet<string> myPlayerHenchIDs = new HashSet<string>();

    public HenchUserDataTable()
    {
        mySingleton = this;
    }

    public static HenchUserDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~HenchUserDataTable()
    {
        Clear();
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    public override void Clear()
    {
        myPlayerHenchIDs.Clear();
        base.Clear();
    }

    public override HenchUserData Remove(string key)
    {
        myPlayerHenchIDs.Remove(key);
        return base.Remove(key);
    }

    public int HenchTotalNumber
    {
        get { return myPlayerHenchIDs.Count; }
    }

    // More henches than slots; a full stable is not yet overflowed.
    public bool IsOverflowed
    {
        get { return UserDataTable.Singleton != null && UserDataTable.Singleton.Player != null && HenchTotalNumber > UserDataTable.Singleton.Player.HenchSlotCapacity; }
    }

    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        return false;
    }

    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        HenchUserData data = null;
        // A reloaded custom id keeps its record, so teams and windows holding it see the new level.
        string id = (string)jsonData["customId"];

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new HenchUserData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        ReadHench(jsonData, data);

        myPlayerHenchIDs.Add(id);
        this.Add(id, data);
        this.SortKeyList();

        // A newly owned kind may discover or ready a recipe.
        if (HenchEvolutionDataTable.Singleton != null)
        {
            HenchEvolutionDataTable.Singleton.ExamDiscoverAndReadyEvolutionRecipe(data);
        }
        if (HenchMixingDataTable.Singleton != null)
        {
            HenchMixingDataTable.Singleton.ExamReadyMixingRecipe(data);
        }

        return data;
    }

    /// <summary>
    /// Fills a record from a hench row: the kind's base values from HenchDataTable, then the owned
    /// level, experience and stats. Also used for other players' henches, which stay out of this
    /// table. The kind must already be loaded.
    /// </summary>
    public static HenchUserData ReadHench(JsonData jsonData, HenchUserData data)
    {
        data.ID = (string)jsonData["customId"];
        HenchDataTable.Singleton.Find((string)jsonData["henchId"]).Copy(data);

        data.Level = (int)jsonData["level"];
        data.Exp = (int)jsonData["xp"];
        data.ExpStartFromZero = (int)jsonData["xpStart"];
        data.EndExpStartFromZero = (int)jsonData["xpEnd"];

        data.HP = (int)jsonData["hp"];
        data.Attack = (int)jsonData["att"];
        data.Speed = (int)jsonData["speed"];
        data.Special = (int)jsonData["special"];

        data.IsFavorite = (bool)jsonData["isFavorite"];
        return data;
    }

    public List<HenchUserData> GetHenchUserDataWithID(string henchID, bool onlyPlayerHench = false)
    {
        List<HenchUserData> result = new List<HenchUserData>();
        List<HenchUserData> allHench = GetAllHench(onlyPlayerHench);
        for (int i = 0; i < allHench.Count; i++)
        {
            if (allHench[i].HenchID.Equals(henchID))
            {
                result.Add(allHench[i]);
            }
        }
        return result;
    }

    // HenchRace.ALL lists every race.
    public List<HenchUserData> GetAllHenchWithRace(HenchData.HenchRace race, bool onlyPlayerHench = false)
    {
        List<HenchUserData> result = new List<HenchUserData>();
        List<HenchUserData> allHench = GetAllHench(onlyPlayerHench);
        for (int i = 0; i < allHench.Count; i++)
        {
            if (race == HenchData.HenchRace.ALL || allHench[i].Race == race)
            {
                result.Add(allHench[i]);
            }
        }
        return result;
    }

    public List<HenchUserData> GetAllHenchWithRaceSortByLevel(HenchData.HenchRace race, bool isAscending)
    {
        return SortHench(GetAllHenchWithRace(race), isAscending, (first, second) => first.Level.CompareTo(second.Level));
    }

    public List<HenchUserData> GetAllHenchWithRaceSortByHP(HenchData.HenchRace race, bool isAscending)
    {
        return SortHench(GetAllHenchWithRace(race), isAscending, (first, second) => first.HP.CompareTo(second.HP));
    }

    public List<HenchUserData> GetAllHenchWithRaceSortByAttack(HenchData.HenchRace race, bool isAscending)
    {
        return SortHench(GetAllHenchWithRace(race), isAscending, (first, second) => first.Attack.CompareTo(second.Attack));
    }

    public List<HenchUserData> GetAllHenchWithRaceSortBySpeed(HenchData.HenchRace race, bool isAscending)
    {
        return SortHench(GetAllHenchWithRace(race), isAscending, (first, second) => first.Speed.CompareTo(second.Speed));
    }

    public List<HenchUserData> GetAllHenchWithRaceSortBySpecial(HenchData.HenchRace race, bool isAscending)
    {
        return SortHench(GetAllHenchWithRace(race), isAscending, (first, second) => first.Special.CompareTo(second.Special));
    }

    public List<HenchUserData> GetAllHenchWithRaceSortByRarity(HenchData.HenchRace race, bool isAscending)
    {
        return SortHench(GetAllHenchWithRace(race), isAscending, (first, second) => first.Rarity.CompareTo(second.Rarity));
    }

    private List<HenchUserData> GetAllHench(bool onlyPlayerHench)
    {
        List<HenchUserData> allHench = GetAll();
        if (onlyPlayerHench)
        {
            allHench.RemoveAll(hench => !myPlayerHenchIDs.Contains(hench.ID));
        }
        return allHench;
    }

    // Equal values keep no particular order.
    private static List<HenchUserData> SortHench(List<HenchUserData> henchList, bool isAscending, System.Comparison<HenchUserData> comparison)
    {
        henchList.Sort(comparison);
        if (!isAscending)
        {
            henchList.Reverse();
        }
        return henchList;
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
