using System;
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// Loads skill records from JSON; HenchData.Copy looks a hench's skills up here by ID.
/// </summary>
public class SkillDataTable : DataTable<string, SkillData>, ILoadDataForJson
{
    private static SkillDataTable mySingleton;

    public SkillDataTable()
    {
        mySingleton = this;
    }

    public static SkillDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~SkillDataTable()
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
        SkillData data = null;
        // An existing ID keeps its record, so henches already holding it see the new values.
        string id = (string)jsonData["id"];

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new SkillData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.NameID = (string)jsonData["name"];
        data.DescriptionID = (string)jsonData["description"];
        data.IconName = (string)jsonData["iconName"];

        // Both names are upper-cased first and must match a member, or Enum.Parse throws.
        data.Rune = (SkillData.RuneType)Enum.Parse(typeof(SkillData.RuneType), ((string)jsonData["rune"]).ToUpper());
        data.RuneCost = (int)jsonData["runeCost"];
        data.Effect = (SkillData.EffectType)Enum.Parse(typeof(SkillData.EffectType), ((string)jsonData["effect"]).ToUpper());

        // The factor comes as text, e.g. "1.5".
        data.Factor = float.Parse((string)jsonData["factor"]);
        data.Duration = (int)jsonData["duration"];

        data.StartEffect = (string)jsonData["startEffect"];
        data.TrailEffect = (string)jsonData["trailEffect"];
        data.EndEffect = (string)jsonData["endEffect"];
        data.StartEffectSound = (string)jsonData["startEffectSound"];
        data.TrailEffectSound = (string)jsonData["trailEffectSound"];
        data.EndEffectSound = (string)jsonData["endEffectSound"];

        this.Add(id, data);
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
        return string.Compare(first, second);
    }
}
