using UnityEngine;
using System;
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// The other players the game knows. Friends and the random users who lend henches are kept by
/// user id; PVP opponents and world rankers are kept in lists of their own, since the same player
/// may also be a friend. Every row has the same form, and its henches come as hench rows.
/// </summary>
public class FriendDataTable : DataTable<string, FriendData>, ILoadDataForJson
{
    public enum SortFor
    {
        NONE,
        PVP_RANK,   // by PVPLevel
        RANK,       // by PVPRanking
    }

    private static FriendDataTable mySingleton;

    public List<FriendData> OpponentList = new List<FriendData>();
    private List<FriendData> myWorldRankerList = new List<FriendData>();

    // The opponent of the PVP battle being played.
    public FriendData PVPOpponent;
    // The friend or random user whose hench is rented for the next battle.
    public FriendData FriendForRentingHench;

    public FriendDataTable()
    {
        mySingleton = this;
    }

    public static FriendDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~FriendDataTable()
    {
        Clear();
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    public override void Clear()
    {
        OpponentList.Clear();
        myWorldRankerList.Clear();
        PVPOpponent = FriendForRentingHench = null;
        base.Clear();
    }

    /// <summary>
    /// Also drops an opponent with this id, so a player the server no longer knows can't be drawn
    /// again.
    /// </summary>
    public override FriendData Remove(string key)
    {
        OpponentList.RemoveAll(opponent => opponent.ID.Equals(key));
        return base.Remove(key);
    }

    public FriendData Remove(FriendData.FriendKind kind, string userID)
    {
        FriendData found = null;
        if (kind == FriendData.FriendKind.OPPONENT)
        {
            found = FindOpponent(userID);
            OpponentList.Remove(found);
        }
        else if (kind == FriendData.FriendKind.WORLDRANKING)
        {
            found = myWorldRankerList.Find(ranker => ranker.UserID.Equals(userID));
            myWorldRankerList.Remove(found);
        }
        else
        {
            found = Find(userID);
            if (found != null && found.Kind == kind)
            {
                base.Remove(userID);
            }
        }
        return found;
    }

    #region ILoadDataForJson implementation
    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        return ((string)jsonData["userId"]).Equals((string)storedJsonData["userId"]);
    }

    /// <summary>
    /// A friend row. The favourite, rent and stamina flags come from the player's lists, so the
    /// user row has to be loaded first.
    /// </summary>
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        string userID = (string)jsonData["userId"];
        FriendData data = Find(userID);
        if (data == null)
        {
            data = new FriendData();
        }

        ReadFriend(jsonData, data);
        data.Kind = FriendData.FriendKind.NORMAL;

        UserData player = (UserDataTable.Singleton != null) ? UserDataTable.Singleton.Player : null;
        if (player != null)
        {
            data.IsFavorite = player.IsFriendFavorite(userID);
            data.IsOkToRent = player.IsOkToRentFriend(userID);
            data.IsOkToGiveStamina = player.IsOkToGiveStaminaFriend(userID);
        }

        this.Add(userID, data);
        this.SortKeyList();
        return data;
    }

    public override List<string> SortKeyList()
    {
        myKeyList.Sort(new System.Comparison<string>(Comparer));
        return myKeyList;
    }

    static int Comparer(string first, string second)
    {
        return string.Compare(first, second);
    }
    #endregion

    /// <summary>
    /// A random user lends his hench until it is rented once; a friend with the same id stays a
    /// friend.
    /// </summary>
    public FriendData LoadRandomUserData(JsonData jsonData, JsonData storedJsonData = null)
    {
        string userID = (string)jsonData["userId"];
        FriendData data = Find(userID);
        if (data != null && data.Kind != FriendData.FriendKind.Random)
        {
            return data;
        }
        if (data == null)
        {
            data = new FriendData();
        }

        ReadFriend(jsonData, data);
        data.Kind = FriendData.FriendKind.Random;
        data.IsOkToRent = true;

        this.Add(userID, data);
        this.SortKeyList();
        return data;
    }

    public FriendData LoadOpponentData(JsonData jsonData)
    {
        string userID = (string)jsonData["userId"];
        FriendData data = FindOpponent(userID);
        if (data == null)
        {
            data = new FriendData();
            OpponentList.Add(data);
        }

        ReadFriend(jsonData, data);
        data.Kind = FriendData.FriendKind.OPPONENT;
        data.RewardCoin = (int)jsonData["rewardCoin"];
        data.RewardChallengePoint = (int)jsonData["rewardCp"];
        return data;
    }

    // Ranking rows update the rankers already held rather than replacing the list.
    public FriendData LoadWorldRankerData(JsonData jsonData)
    {
        string userID = (string)jsonData["userId"];
        FriendData data = myWorldRankerList.Find(ranker => ranker.UserID.Equals(userID));
        if (data == null)
        {
            data = new FriendData();
            myWorldRankerList.Add(data);
        }

        ReadFriend(jsonData, data);
        data.Kind = FriendData.FriendKind.WORLDRANKING;
        return data;
    }

    public void ClearOpponentList()
    {
        OpponentList.Clear();
    }

    public void ClearRandomUserList()
    {
        List<FriendData> all = GetAll();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].Kind == FriendData.FriendKind.Random)
            {
                base.Remove(all[i].ID);
            }
        }
    }

    public FriendData FindFriend(string userID)
    {
        FriendData found = Find(userID);
        return (found != null && found.Kind == FriendData.FriendKind.NORMAL) ? found : null;
    }

    public FriendData FindOpponent(string userID)
    {
        return OpponentList.Find(opponent => opponent.UserID.Equals(userID));
    }

    /// <summary>
    /// One opponent drawn with the given seed, so the same seed draws the same one; null when
    /// there is none.
    /// </summary>
    public FriendData GetOppoenent(int seed)
    {
        if (OpponentList.Count == 0)
        {
            return null;
        }
        return OpponentList[new System.Random(seed).Next(OpponentList.Count)];
    }

    public List<FriendData> GetFriendList(SortFor sortFor, bool isAscending)
    {
        List<FriendData> friends = GetAll();
        friends.RemoveAll(friend => friend.Kind != FriendData.FriendKind.NORMAL);
        return Sort(friends, sortFor, isAscending);
    }

    public List<FriendData> GetWorldRankerList(SortFor sortFor, bool isAscending)
    {
        return Sort(new List<FriendData>(myWorldRankerList), sortFor, isAscending);
    }

    // Random users whose hench has not been rented yet.
    public List<FriendData> GetRentableRandomUserList()
    {
        List<FriendData> users = GetAll();
        users.RemoveAll(user => user.Kind != FriendData.FriendKind.Random || !user.IsOkToRent);
        return users;
    }

    /// <summary>
    /// Writes the friends, in the row form LoadData reads, under DATA_FRIEND.
    /// </summary>
    public void StoreDataLocally()
    {
        JsonData rows = new JsonData();
        rows.SetJsonType(JsonType.Array);

        List<FriendData> friends = GetFriendList(SortFor.NONE, true);
        for (int i = 0; i < friends.Count; i++)
        {
            rows.Add(WriteFriend(friends[i]));
        }

        PlayerPrefs.SetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_FRIEND), rows.ToJson());
    }

    public void DeleteDataLocally()
    {
        PlayerPrefs.DeleteKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_FRIEND));
    }

    private static List<FriendData> Sort(List<FriendData> list, SortFor sortFor, bool isAscending)
    {
        if (sortFor == SortFor.NONE)
        {
            return list;
        }

        if (sortFor == SortFor.PVP_RANK)
        {
            list.Sort((first, second) => first.PVPLevel.CompareTo(second.PVPLevel));
        }
        else if (sortFor == SortFor.RANK)
        {
            list.Sort((first, second) => first.PVPRanking.CompareTo(second.PVPRanking));
        }

        if (!isAscending)
        {
            list.Reverse();
        }
        return list;
    }

    /// <summary>
    /// The fields every kind of row shares; "henchs" lists his henches, leader first, which also
    /// make up his team. The list is at least as long as the team, its empty slots null.
    /// </summary>
    private static void ReadFriend(JsonData jsonData, FriendData data)
    {
        data.ID = data.UserID = (string)jsonData["userId"];
        data.Name = (string)jsonData["name"];
        data.Level = (int)jsonData["level"];
        data.Guild = (string)jsonData["guild"];
        data.ProfileImageURL = (string)jsonData["profileImage"];
        // Sent as text, like every server time.
        data.LastPlayedTime = long.Parse((string)jsonData["lastPlayedTime"]);
        data.ServicePlatformKind = (ServicePlatform)Enum.Parse(typeof(ServicePlatform), ((string)jsonData["servicePlatformKind"]).ToUpper());
        data.ServicePlatformID = (string)jsonData["servicePlatformId"];

        data.PVPLevel = (int)jsonData["pvpLevel"];
        data.PVPRanking = (int)jsonData["pvpRanking"];
        data.PVPTitle = (string)jsonData["pvpTitle"];
        data.PowerRate = (int)jsonData["powerRate"];
        data.ChallengePoint = (int)jsonData["cp"];
        data.WeeklyChallengePoint = (int)jsonData["weeklyCp"];

        JsonData henchs = jsonData["henchs"];
        data.HenchTeam = new HenchTeamData();
        data.HenchTeam.ID = (string)jsonData["teamId"];
        data.HenchList = new HenchUserData[Math.Max(henchs.Count, data.HenchTeam.Member.Length)];
        for (int i = 0; i < henchs.Count; i++)
        {
            data.HenchList[i] = HenchUserDataTable.ReadHench(henchs[i], new HenchUserData());
            if (i < data.HenchTeam.Member.Length)
            {
                data.HenchTeam.SetMember(i, data.HenchList[i]);
            }
        }
    }

    private static JsonData WriteFriend(FriendData data)
    {
        JsonData row = new JsonData();
        row["userId"] = data.UserID;
        row["name"] = data.Name;
        row["level"] = data.Level;
        row["guild"] = data.Guild;
        row["profileImage"] = data.ProfileImageURL;
        row["lastPlayedTime"] = data.LastPlayedTime.ToString();
        row["servicePlatformKind"] = data.ServicePlatformKind.ToString();
        row["servicePlatformId"] = data.ServicePlatformID;
        row["pvpLevel"] = data.PVPLevel;
        row["pvpRanking"] = data.PVPRanking;
        row["pvpTitle"] = data.PVPTitle;
        row["powerRate"] = data.PowerRate;
        row["cp"] = data.ChallengePoint;
        row["weeklyCp"] = data.WeeklyChallengePoint;
        row["teamId"] = data.HenchTeam.ID;

        JsonData henchs = new JsonData();
        henchs.SetJsonType(JsonType.Array);
        for (int i = 0; i < data.HenchList.Length; i++)
        {
            HenchUserData hench = data.HenchList[i];
            if (hench == null)
            {
                continue;
            }
            JsonData henchRow = new JsonData();
            henchRow["customId"] = hench.ID;
            henchRow["henchId"] = hench.HenchID;
            henchRow["level"] = hench.Level;
            henchRow["xp"] = hench.Exp;
            henchRow["xpStart"] = hench.ExpStartFromZero;
            henchRow["xpEnd"] = hench.EndExpStartFromZero;
            henchRow["hp"] = hench.HP;
            henchRow["att"] = hench.Attack;
            henchRow["speed"] = hench.Speed;
            henchRow["special"] = hench.Special;
            henchRow["isFavorite"] = hench.IsFavorite;
            henchs.Add(henchRow);
        }
        row["henchs"] = henchs;
        return row;
    }
}
