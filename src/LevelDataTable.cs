using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// The experience a hench needs to reach each level, read from the bundled LEVEL file.
/// </summary>
public class LevelDataTable : DataTable<string, LevelDataTable.LevelData>, ILoadDataForJson
{
    // The key is the level number.
    public class LevelData : DataObject
    {
        public int Level;
        public int StartExp;
    }

    private static LevelDataTable mySingleton;

    public LevelDataTable()
    {
        mySingleton = this;
    }

    public static LevelDataTable Singleton
    {
        get
        {
            // Made empty on first use: only the offline load reads the LEVEL file, and the
            // henchs the server sends (a world boss, a battle's waves) are built without it.
            return mySingleton ?? new LevelDataTable();
        }
    }

    ~LevelDataTable()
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
        LevelData data = null;
        int level = (int)jsonData["level"];
        string id = level.ToString();

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new LevelData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.Level = level;
        data.StartExp = (int)jsonData["startXp"];

        this.Add(id, data);
        return data;
    }

    // The experience at which the level begins; 0 for a level not in the table.
    public int GetStartExpForLevel(int level)
    {
        LevelData data = Find(level.ToString());
        return (data != null) ? data.StartExp : 0;
    }

    /// <summary>
    /// Raises the hench's level while its experience reaches the next level, up to MaxLevel, and
    /// sets the experience inside the level. On the last level in the table the level's span is
    /// 0.
    /// </summary>
    public void ProcessLevelup(HenchUserData hench)
    {
        while (hench.Level < hench.MaxLevel && Find((hench.Level + 1).ToString()) != null && hench.Exp >= GetStartExpForLevel(hench.Level + 1))
        {
            hench.Level++;
        }

        int startExp = GetStartExpForLevel(hench.Level);
        LevelData nextLevel = Find((hench.Level + 1).ToString());

        hench.ExpStartFromZero = hench.Exp - startExp;
        hench.EndExpStartFromZero = (nextLevel != null) ? nextLevel.StartExp - startExp : 0;
    }
}
