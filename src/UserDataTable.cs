/*
 * Keeps the player's profile, read from the server's user row. Each constructor makes the newest
 * table the one Singleton returns. LoadData parses the row; when the ID matches the held Player,
 * it rewrites that same UserData instead of making a new one. It then leaves that UserData as both
 * the table's only entry and Player. Clear drops both.
 */
using System;
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// Holds the player's profile. The server sends one user row; a second load updates the same
/// UserData, so windows holding Player keep seeing the current values.
/// </summary>
public class UserDataTable : DataTable<string, UserData>, ILoadDataForJson
{
    private static UserDataTable mySingleton;

    private UserData myPlayer;

    public UserDataTable()
    {
        mySingleton = this;
    }

    public static UserDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    /// <summary>
    /// The check stops an older table that is being finalized from nulling the Singleton of a newer
    /// one.
    /// </summary>
    ~UserDataTable()
    {
        Clear();
        if (mySingleton == this)
        {
            mySingleton = null;
        }
    }

    public UserData Player
    {
        get { return myPlayer; }
    }

    public override void Clear()
    {
        myPlayer = null;
        base.Clear();
    }

    /// <summary>
    /// Answers no for any pair of rows, unlike WorldBossDataTable, which pairs a row with its
    /// stored copy by ID.
    /// </summary>
    public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
    {
        return false;
    }

    // ILoadDataForJson.LoadData
    public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
    {
        // Every field below needs its key present and a JSON type that matches its cast. Otherwise
        // the load throws partway, and a reused Player keeps the fields already written.
        string id = (string)jsonData["userId"];
        // With a different ID a fresh UserData is made, so nothing of the old player carries over.
        UserData data = (myPlayer != null && myPlayer.ID.Equals(id)) ? myPlayer : new UserData();
        data.ID = id;

        // The text is upper-cased before it is matched to a ServicePlatform name, so its case on
        // the wire does not matter. A name with no matching member throws.
        data.ServicePlatformKind = (ServicePlatform)Enum.Parse(typeof(ServicePlatform), ((string)jsonData["servicePlatformKind"]).ToUpper());
        data.ServicePlatformID = (string)jsonData["servicePlatformId"];
        data.Name = (string)jsonData["name"];
        data.ProfileImageURL = (string)jsonData["profileImage"];
        data.Guild = (string)jsonData["guild"];

        data.Level = (int)jsonData["level"];
        data.Experience = (int)jsonData["xp"];
        data.ExperienceStartFromZero = (int)jsonData["xpStart"];
        data.EndExperienceStartFromZero = (int)jsonData["xpEnd"];

        data.Stamina = (int)jsonData["stamina"];
        data.MaxStamina = (int)jsonData["maxStamina"];
        data.HenchSlotCapacity = (int)jsonData["henchSlotCapacity"];
        data.Gems = (int)jsonData["gem"];
        data.Coins = (int)jsonData["coin"];
        data.SocialPoints = (int)jsonData["socialPoint"];
        data.DailyBonusPoints = (int)jsonData["dailyBonusPoint"];
        data.GotBonusReward1 = (bool)jsonData["gotBonusReward1"];
        data.GotBonusReward2 = (bool)jsonData["gotBonusReward2"];

        data.PVPStamina = (int)jsonData["pvpStamina"];
        data.MaxPVPStamina = (int)jsonData["maxPvpStamina"];
        data.PVPRanking = (int)jsonData["pvpRanking"];
        data.PVPLevel = (int)jsonData["pvpLevel"];
        data.PVPTitle = (string)jsonData["pvpTitle"];
        data.PowerRate = (int)jsonData["powerRate"];
        data.ChallengePoint = (int)jsonData["cp"];
        data.WeeklyChallengePoint = (int)jsonData["weeklyCp"];
        data.ChallengePointStartFromZero = (int)jsonData["cpStart"];
        data.EndChallengePointStartFromZero = (int)jsonData["cpEnd"];
        // Seconds as text, like the other times the server sends.
        data.LeftTimeForThisWeekLeague = long.Parse((string)jsonData["leftTimeForThisWeekLeague"]);

        // FriendDataTable reads these lists when it loads the friends.
        data.FriendIDList = ReadStringArray(jsonData["friendIds"]);
        data.FavoriteFriendIDList = ReadStringArray(jsonData["favoriteFriendIds"]);
        data.OkToRentFriendIDList = ReadStringArray(jsonData["okToRentFriendIds"]);
        data.OkToStaminaFriendIDList = ReadStringArray(jsonData["okToStaminaFriendIds"]);
        data.OkToStaminaGuildMemberList = ReadStringArray(jsonData["okToStaminaGuildMemberIds"]);
        data.IngameFriendNumber = (int)jsonData["ingameFriendNumber"];
        data.InvitableFriendNumber = (int)jsonData["invitableFriendNumber"];

        data.LoginDay = (int)jsonData["loginDay"];
        data.IsPurchasedInAppItems = (bool)jsonData["isPurchasedInAppItems"];
        data.OkToSocialReward = (bool)jsonData["okToSocialReward"];

        data.isBoosterReward = (bool)jsonData["isBoosterReward"];
        data.isBoughtPack1 = (bool)jsonData["isBoughtPack1"];
        data.boosterTimes = (int)jsonData["boosterTimes"];
        data.remainBoosterDay = (int)jsonData["remainBoosterDay"];

        // Held aids, in the same form as a purchased one: "bombType" is KIND_LEVEL.
        data.AidData.Clear();
        JsonData aidList = jsonData["aid"];
        // An empty list leaves AidData empty, since it was cleared above. When two entries share
        // an aidKind, the later one wins.
        for (int i = 0; i < aidList.Count; i++)
        {
            AidData.AidFor aidKind = (AidData.AidFor)Enum.Parse(typeof(AidData.AidFor), (string)aidList[i]["aidKind"]);
            // Index 0 is parsed as the BOMB name and index 1 as the BOMB_LEVEL name. Text without
            // an underscore throws when index 1 is read, and any parts after a second underscore
            // are ignored.
            string[] splitedString = ((string)aidList[i]["bombType"]).Split('_');
            data.AidData[aidKind] = new BombData((BOMB)Enum.Parse(typeof(BOMB), splitedString[0]), (BOMB_LEVEL)Enum.Parse(typeof(BOMB_LEVEL), splitedString[1]), (int)aidList[i]["runeCond"]);
        }

        // Last, since the setter marks the team in use when the teams are already loaded.
        data.TeamID = (string)jsonData["teamId"];

        // Only one player is held.
        base.Clear();
        // The table was emptied through base.Clear, so myPlayer keeps its value until it is
        // reassigned below.
        this.Add(id, data);
        myPlayer = data;
        return data;
    }

    private static string[] ReadStringArray(JsonData jsonArray)
    {
        // An empty JSON array gives an empty string array rather than null.
        string[] result = new string[jsonArray.Count];
        for (int i = 0; i < jsonArray.Count; i++)
        {
            result[i] = (string)jsonArray[i];
        }
        return result;
    }
}
