using System;
using System.Collections.Generic;
using JaltaTo;

using LitJson;

/// <summary>
/// What the stable pays in coins for a sold hench, one row per rarity.
/// </summary>
public class HenchPriceDataTable : DataTable<string, HenchPriceDataTable.HenchPrice>, ILoadDataForJson
{
    // The key is the rarity name.
    public class HenchPrice : DataObject
    {
        public int BasePrice;
        public int PricePerLevel;
    }

    private static HenchPriceDataTable mySingleton;

    public HenchPriceDataTable()
    {
        mySingleton = this;
    }

    public static HenchPriceDataTable Singleton
    {
        get
        {
            return mySingleton;
        }
    }

    ~HenchPriceDataTable()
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
        HenchPrice data = null;
        // Upper-cased and checked against HenchRarity, so a misspelt rarity throws here.
        string id = ((HenchData.HenchRarity)Enum.Parse(typeof(HenchData.HenchRarity), ((string)jsonData["rarity"]).ToUpper())).ToString();

        if (!this.myDataTable.ContainsKey(id))
        {
            data = new HenchPrice();
            data.ID = id;
        }
        else
        {
            data = this.myDataTable[id];
        }

        data.BasePrice = (int)jsonData["basePrice"];
        data.PricePerLevel = (int)jsonData["pricePerLevel"];

        this.Add(id, data);
        return data;
    }

    /// <summary>
    /// The base price of its rarity plus the price per level for each level above 1: base 100 and
    /// 10 per level give 140 at level 5. A rarity with no row gives 0.
    /// </summary>
    public int GetHenchPrice(HenchUserData hench)
    {
        HenchPrice price = Find(hench.Rarity.ToString());
        if (price == null)
        {
            return 0;
        }
        return price.BasePrice + price.PricePerLevel * (hench.Level - 1);
    }
}
