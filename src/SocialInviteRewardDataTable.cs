/*
 * Keeps the friend-invite rewards keyed by their JSON id, with the latest constructed table
 * reachable through Singleton. LoadData turns one JSON row into a record, adds it under its id,
 * and re-sorts the key list after every row. The finalizer empties the table.
 */
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// The rewards for inviting friends, in id order.
/// </summary>
public class SocialInviteRewardDataTable : DataTable<string, SocialInviteReward>, ILoadDataForJson
{
    private static SocialInviteRewardDataTable mySingleton;

    public SocialInviteRewardDataTable()
    {
        mySingleton = this;
    }

    public static SocialInviteRewardDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~SocialInviteRewardDataTable()
    {
        Clear();
        // Singleton is cleared only when no newer table has replaced it.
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
        SocialInviteReward data = null;
        // An id already in the table keeps its record, so anything holding it sees the reloaded
        // values.
        string id = (string)jsonData["id"];

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new SocialInviteReward();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.InviteCount = (int)jsonData["inviteCount"];
        data.RewardCoin = (int)jsonData["rewardCoin"];
        data.RewardGem = (int)jsonData["rewardGem"];
        // A HENCHBOX product id, or empty when no box is given.
        data.RewardHenchBoxID = (string)jsonData["rewardHenchBox"];

        this.Add(id, data);
        // Keys are sorted as text, not as numbers: "10" comes before "2".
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
