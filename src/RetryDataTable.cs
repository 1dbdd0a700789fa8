/*
 * Holds retry prices keyed by retry kind name, reachable through a static singleton that the most
 * recently constructed table sets. LoadData reads one JSON record per call and reuses the stored
 * RetryData for a kind already present, so holders of that object see the new costs.
 */
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// Retry prices by RetryData.RetryKind name.
/// </summary>
public class RetryDataTable : DataTable<string, RetryData>, ILoadDataForJson
{
    private static RetryDataTable mySingleton;

    public RetryDataTable()
    {
        mySingleton = this;
    }

    public static RetryDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~RetryDataTable()
    {
        Clear();
        // Only clears the singleton if it still points here, since a newer table may have replaced
        // it.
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
        RetryData data = null;
        // The kind must be spelled as a RetryKind member, since callers look it up by that name.
        string id = (string)jsonData["retryKind"];

        // A known kind keeps its object and only has its costs overwritten below.
        if (!this.myDataTable.ContainsKey(id))
        {
            data = new RetryData();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.CostCoin = (int)jsonData["costCoin"];
        data.CostGem = (int)jsonData["costGem"];
        data.Value = (int)jsonData["value"];

        this.Add(id, data);
        return data;
    }
}
