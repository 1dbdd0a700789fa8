using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// The player's teams by team id. The henches must be loaded first, since a team row names its
/// members by custom id.
/// </summary>
public class HenchTeamDataTable : DataTable<string, HenchTeamData>, ILoadDataForJson
{
    private static HenchTeamDataTable mySingleton;

    // The team the player fights with in the dungeons, kept in step with UserData.TeamID.
    public HenchTeamData CurTeamData;

    public HenchTeamDataTable()
    {
        mySingleton = this;
    }

    public static HenchTeamDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~HenchTeamDataTable()
    {
        Clear();
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    public override void Clear()
    {
        CurTeamData = null;
        base.Clear();
    }

    public HenchTeamData PVPTeamData
    {
        get { return Find(HenchTeamData.PVPTeamID); }
    }

    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        return false;
    }

    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        HenchTeamData data = null;
        string id = (string)jsonData["id"];

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new HenchTeamData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        // An empty member id leaves the slot empty.
        data.SetMember(0, HenchUserDataTable.Singleton.Find((string)jsonData["member1Id"]));
        data.SetMember(1, HenchUserDataTable.Singleton.Find((string)jsonData["member2Id"]));

        // The player's team may arrive after the player, whose TeamID setter then found no team.
        if (UserDataTable.Singleton != null && UserDataTable.Singleton.Player != null && id.Equals(UserDataTable.Singleton.Player.TeamID))
        {
            CurTeamData = data;
            CurTeamData.IsInUse = true;
        }

        this.Add(id, data);
        this.SortKeyList();
        return data;
    }

    public bool IsMemberOfTeam(HenchUserData hench)
    {
        return GetMemberedTeams(hench).Length > 0;
    }

    /// <summary>
    /// The first dungeon team the hench is in, or the arena team when it is only there, or null.
    /// </summary>
    public HenchTeamData GetMemberedTeam(HenchUserData hench)
    {
        HenchTeamData pvpTeam = null;
        List<HenchTeamData> teams = GetAll();
        for (int i = 0; i < teams.Count; i++)
        {
            if (!teams[i].IsMember(hench)) continue;

            if (!teams[i].ID.Equals(HenchTeamData.PVPTeamID))
            {
                return teams[i];
            }
            pvpTeam = teams[i];
        }
        return pvpTeam;
    }

    // The ids of every team the hench is in, in key order.
    public string[] GetMemberedTeams(HenchUserData hench)
    {
        List<string> teamIDs = new List<string>();
        List<HenchTeamData> teams = GetAll();
        for (int i = 0; i < teams.Count; i++)
        {
            if (teams[i].IsMember(hench))
            {
                teamIDs.Add(teams[i].ID);
            }
        }
        return teamIDs.ToArray();
    }

    public HenchTeamData[] GetTeamsWithLeader(bool exceptPVPTeam)
    {
        List<HenchTeamData> result = new List<HenchTeamData>();
        List<HenchTeamData> teams = GetAll();
        for (int i = 0; i < teams.Count; i++)
        {
            if (teams[i].GetMember(0) == null) continue;
            if (exceptPVPTeam && teams[i].ID.Equals(HenchTeamData.PVPTeamID)) continue;

            result.Add(teams[i]);
        }
        return result.ToArray();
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
