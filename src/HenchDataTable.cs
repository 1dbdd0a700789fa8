/*
 * Loads hench type records from JSON into the inherited ID-keyed table and files each record into
 * one of five static lists according to its rarity. When an ID is already present, LoadData
 * updates the existing object in place, so the lists keep one object per ID; it then re-sorts the
 * key list. The most recently constructed table becomes Singleton, and its finalizer clears the
 * static lists only while it is still that singleton.
 */
using System.Collections.Generic;
using System;
using JaltaTo;

using LitJson;

public class HenchDataTable : DataTable<string, HenchData> , ILoadDataForJson
{
    private static HenchDataTable mySingleton;

    /// <summary>
    /// These lists are static and shared by every instance; LoadData removes a record from them
    /// before adding it again.
    /// </summary>
    public static List<HenchData> CommonHenchList = new List<HenchData>();
    public static List<HenchData> UncommonHenchList = new List<HenchData>();
    public static List<HenchData> RareHenchList = new List<HenchData>();
    public static List<HenchData> EpicHenchList = new List<HenchData>();
    public static List<HenchData> LegendHenchList = new List<HenchData>();

    public HenchDataTable()
    {
        mySingleton = this;
    }

    public static HenchDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~HenchDataTable()
    {
        Clear();
        // Another instance has taken over the singleton, so the shared static lists are left for
        // that instance.
        if (mySingleton != this)
        {
            return;
        }
        mySingleton = null;

        HenchDataTable.UncommonHenchList.Clear();
        HenchDataTable.CommonHenchList.Clear();
        HenchDataTable.RareHenchList.Clear();
        HenchDataTable.EpicHenchList.Clear();
        HenchDataTable.LegendHenchList.Clear();
    }

    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        // Always returns false, so stored JSON is never treated as matching the incoming data.
        return false;
    }
    
    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        HenchData data = null;
        string id = (string) jsonData["id"];

        // Reusing the existing object keeps the references held in the rarity lists pointing at
        // the updated record.
        if (!this.myDataTable.ContainsKey(id))
        {
            data = new HenchData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.Name = (string)jsonData["name"];
        data.StartLevel = (int) jsonData["startLevel"];
        data.MaxLevel = (int)jsonData["maxLevel"];

        // The value is upper-cased so that lower-case JSON such as "dragon" parses; an unknown
        // name makes Enum.Parse throw.
        data.Race = (HenchData.HenchRace)Enum.Parse(typeof(HenchData.HenchRace), ((string)jsonData["race"]).ToUpper());
        data.Rarity = (HenchData.HenchRarity)Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["rarity"]).ToUpper());

        data.HP = (int)jsonData["baseHp"];
        data.Attack = (int) jsonData["baseAtt"];
        data.Speed = (int)jsonData["baseSpeed"];
        data.Special = (int)jsonData["baseSpecial"];

		string tempSkillID = string.Empty;
        for (int skillIndex= 0; skillIndex < 3; skillIndex++)
        {
			tempSkillID = (string)jsonData["skill" + (skillIndex+1)];
            // Both "0" and an empty value mean no skill and are stored as an empty string, which
            // Copy later turns into a null SkillData.
            data.Skill[skillIndex] = (!string.IsNullOrEmpty(tempSkillID) && tempSkillID != "0")
                ? tempSkillID
                : string.Empty;
        }

        // powRune holds a kind and a level joined by an underscore. Part 0 is parsed as BOMB and
        // part 1 as BOMB_LEVEL; a value with no underscore throws IndexOutOfRangeException.
        string[] powRuneSplitData = ((string)jsonData["powRune"]).Split('_');
        data.BombKind = (BOMB)Enum.Parse(typeof(BOMB), powRuneSplitData[0]);
        data.BombLevel = (BOMB_LEVEL)Enum.Parse(typeof(BOMB_LEVEL), powRuneSplitData[1]);
        data.BombCondition = (int)jsonData["powRuneCond"];
		data.BombNameID = (string)jsonData["powName"];
		data.BombDescriptionID = (string) jsonData["powDescription"];


        // The record is removed from every list first, so a reload whose rarity changed neither
        // leaves it in the old list nor adds it twice. List.Remove does nothing when the item is
        // absent.
        HenchDataTable.CommonHenchList.Remove(data);
        HenchDataTable.UncommonHenchList.Remove(data);
        HenchDataTable.RareHenchList.Remove(data);
        HenchDataTable.EpicHenchList.Remove(data);
        HenchDataTable.LegendHenchList.Remove(data);

        // An INVALID rarity matches no branch, so such a record goes into the table but into none
        // of the lists.
        if (data.Rarity == HenchData.HenchRarity.COMMON)
        {
            HenchDataTable.CommonHenchList.Add(data);
        }
        else if (data.Rarity == HenchData.HenchRarity.UNCOMMON)
        {
            HenchDataTable.UncommonHenchList.Add(data);
        }
        else if (data.Rarity == HenchData.HenchRarity.RARE)
        {
            HenchDataTable.RareHenchList.Add(data);
        }
        else if (data.Rarity == HenchData.HenchRarity.EPIC)
        {
            HenchDataTable.EpicHenchList.Add(data);
        }
        else if (data.Rarity == HenchData.HenchRarity.LEGENDARY)
        {
            HenchDataTable.LegendHenchList.Add(data);
        }

        this.Add(id, data);
        // The key list is re-sorted after every single load, so it stays in order between loads.
        this.SortKeyList();
		return data;
    }

    // DataTable.SortKeyList
    public override List<string> SortKeyList()
    {
        this.myKeyList.Sort(Comparer);
        return this.myKeyList;
    }

    /// <summary>
    /// Uses string.Compare, a culture-sensitive comparison, so keys sort in the current culture's
    /// order.
    /// </summary>
    private static int Comparer(string first, string second)
    {
        return string.Compare(first, second);
    }
}
