/*
 * Builds and queries the store catalogue by turning each product's JSON record into a StoreData. A
 * product's type, rewards, costs and sale flags come from the pricing-tool item with the same
 * product ID when one exists, and from the JSON otherwise. Entries are kept in the base table by
 * product ID and also in per-type lists. The query methods filter those lists by cost to separate
 * paid products from free ones. The constructor must run before LoadData, because it loads the
 * pricing items that LoadData consults, and the stamina cost helpers take their per-point prices
 * from GetStoreData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using JaltaTo;
using RGPlugins;
using RGPlugins.PricingTool;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class StoreDataTable : DataTable<string, StoreData>, ILoadDataForJson
{
	/// <summary>
	/// Set by each constructor call, so Singleton refers to the most recently built table.
	/// </summary>
	private static StoreDataTable mySingleton;

	/// <summary>
	/// Index from product type to the entries of that type; LoadData files each entry only under
	/// its current Type.
	/// </summary>
	public Dictionary<StoreData.ProductType, List<StoreData>> myProductTypeToStoreData = new Dictionary<StoreData.ProductType, List<StoreData>>();

	/// <summary>
	/// Pricing-tool items loaded once in the constructor; when this is null, every product falls
	/// back to the values in its JSON record.
	/// </summary>
	public ItemCollection myRelianceItemCollection;

	public StoreDataTable ()
	{
		mySingleton = this;
		PluginsManager.InitializeRGPricingTool();
		myRelianceItemCollection = PluginsManager.GetAllPricingToolItems();
		if (myRelianceItemCollection != null)
		{
			ZENTATROLogger.Log("Loaded " + myRelianceItemCollection.Count + " ReliancePricingData", ZENTATROLogger.LEVEL.WARNING);
		}
		else
		{
			ZENTATROLogger.Log("Failed to load ReliancePricingData", ZENTATROLogger.LEVEL.ERROR);
		}
	}

	public static StoreDataTable Singleton
	{
		get { return mySingleton; }
	}

	~StoreDataTable ()
	{
		// The finalizer nulls the static singleton only while it still refers to this table.
		if (myRelianceItemCollection != null)
		{
			myRelianceItemCollection.Clear();
		}
		Clear();
		if (mySingleton == this)
		{
			mySingleton = null;
		}
	}

	/// <summary>
	/// Empties every per-type list before dropping the index, then clears the base table.
	/// </summary>
	public override void Clear ()
	{
		foreach (KeyValuePair<StoreData.ProductType, List<StoreData>> na in myProductTypeToStoreData)
		{
			na.Value.Clear();
		}
		myProductTypeToStoreData.Clear();

		base.Clear();
	}

	#region ILoadDataForJson implementation
	/// <summary>
	/// Always returns false, so no incoming record is treated as matching stored data.
	/// </summary>
	public bool IsForSameData (JsonData jsonData, JsonData storedJsonData)
	{
		return false;
	}

	/// <summary>
	/// Creates or updates the entry for the record's productId and files it under its type. A
	/// pricing item that exists but is not on sale makes the method return null before anything is
	/// changed, and an entry loaded earlier stays as it was. Reloading a known ID updates the same
	/// StoreData object in place.
	/// </summary>
	public virtual DataObject LoadData (JsonData jsonData, JsonData storedJsonData = null)
	{
		StoreData storeData = null;
		string productId = (string)jsonData["productId"];

		Item reliancePriceItem = (myRelianceItemCollection != null) ? myRelianceItemCollection.GetItem(productId) : null; // Reliance Pricing

		if (reliancePriceItem != null && !reliancePriceItem.IsOnSale)
		{
			return null;
		}

		ZENTATROLogger.Log("Reliance data For ItemID: " + productId + " : " + ((reliancePriceItem != null) ? reliancePriceItem.ToString() : "NULL"), ZENTATROLogger.LEVEL.WARNING);

		if (!myDataTable.ContainsKey(productId))
		{
			storeData = new StoreData();
			storeData.ID = productId;
		}
		else
		{
			storeData = myDataTable[productId];
		}

		storeData.IconName = (string)jsonData["productIconName"];
		storeData.NameID = (string)jsonData["name"];
		storeData.DescriptionID = (string)jsonData["description"];

		// With a pricing item, its Category names the type, and Enum.Parse throws if it names no
		// ProductType. Quantity sets the coin reward for COIN or the gem reward for GEM and
		// BONUSPACK, GIFT takes both rewards from the JSON, and other categories assign no reward
		// here.
		if (reliancePriceItem != null)
		{
			storeData.Type = (StoreData.ProductType)Enum.Parse(typeof(StoreData.ProductType), reliancePriceItem.Category);
			if (storeData.Type == StoreData.ProductType.COIN)
			{
				storeData.RewardCoin = reliancePriceItem.Quantity;
				storeData.EncryptedRewardCoin = (ObscuredTypes.ObscuredInt)reliancePriceItem.Quantity;
			}
			else if (storeData.Type == StoreData.ProductType.GEM || storeData.Type == StoreData.ProductType.BONUSPACK)
			{
				storeData.RewardGem = reliancePriceItem.Quantity;
				storeData.EncryptedRewardGem = (ObscuredTypes.ObscuredInt)reliancePriceItem.Quantity;
			}
			else if (storeData.Type == StoreData.ProductType.GIFT)
			{
				storeData.RewardCoin = (int)jsonData["rewardCoin"];
				storeData.RewardGem = (int)jsonData["rewardGem"];
			}
		}
		else
		{
			storeData.Type = (StoreData.ProductType)Enum.Parse(typeof(StoreData.ProductType), (string)jsonData["productType"]);
			storeData.RewardCoin = (int)jsonData["rewardCoin"];
			storeData.RewardGem = (int)jsonData["rewardGem"];
			storeData.EncryptedRewardCoin = (ObscuredTypes.ObscuredInt)(int)(jsonData["rewardCoin"]);
			storeData.EncryptedRewardGem = (ObscuredTypes.ObscuredInt)(int)(jsonData["rewardGem"]);
		}

		ZENTATROLogger.Log("IAP ID: " + storeData.IAP_ID + " . ID: " + storeData.ID, ZENTATROLogger.LEVEL.WARNING);

		// Price1 maps to coins, Price2 to gems and Price3 to social points, with negative prices
		// turned into 0 before the int cast; CostRealMoney is only set on the JSON path.
		if (reliancePriceItem != null)
		{
			storeData.CostCoin = (int)((reliancePriceItem.Price1 > 0) ? reliancePriceItem.Price1 : 0);
			storeData.CostGem = (int)((reliancePriceItem.Price2 > 0) ? reliancePriceItem.Price2 : 0);
			storeData.CostSocialPoint = (int)((reliancePriceItem.Price3 > 0) ? reliancePriceItem.Price3 : 0);

			// The localized price is copied only when the IAP manager exists and already lists
			// this product's IAP ID.
			if (IAPManager.Singleton != null && IAPManager.Singleton.productsDictionary.ContainsKey(storeData.IAP_ID))
			{
				storeData.localizationPrice = IAPManager.Singleton.productsDictionary[storeData.IAP_ID];
			}

			storeData.EncryptedCostCoin = (ObscuredTypes.ObscuredInt)(int)((reliancePriceItem.Price1 > 0) ? reliancePriceItem.Price1 : 0);
			storeData.EncryptedCostGem = (ObscuredTypes.ObscuredInt)(int)((reliancePriceItem.Price2 > 0) ? reliancePriceItem.Price2 : 0);
			storeData.EncryptedCostSocialPoint = (ObscuredTypes.ObscuredInt)(int)((reliancePriceItem.Price3 > 0) ? reliancePriceItem.Price3 : 0);
		}
		else
		{
			storeData.CostCoin = (int)jsonData["costCoin"];
			storeData.CostGem = (int)jsonData["costGem"];
			storeData.CostSocialPoint = (int)jsonData["costSocialPoint"];
			storeData.CostRealMoney = float.Parse((string)jsonData["costRealCurrency"]);

			storeData.EncryptedCostCoin = (ObscuredTypes.ObscuredInt)(int)(jsonData["costCoin"]);
			storeData.EncryptedCostGem = (ObscuredTypes.ObscuredInt)(int)(jsonData["costGem"]);
			storeData.EncryptedCostSocialPoint = (ObscuredTypes.ObscuredInt)(int)(jsonData["costSocialPoint"]);
			storeData.EncryptedCostRealMoney = (ObscuredTypes.ObscuredFloat)(float.Parse((string)jsonData["costRealCurrency"]));
		}

		storeData.FormulaKind = (FormulaKind)Enum.Parse(typeof(FormulaKind), (string)jsonData["rewardFormulaKind"]);
		// A formula range is written as start~end: "1001~1005" gives start 1001 and end 1005,
		// while a lone "1001" makes both ends 1001.
		string[] rewardFormulaID = ((string)jsonData["rewardFormulaId"]).Split('~');
		storeData.FormulaIdStart = rewardFormulaID[0];
		storeData.FormulaIdEnd = (rewardFormulaID.Length < 2) ? rewardFormulaID[0] : rewardFormulaID[1];

		if (reliancePriceItem != null)
		{
			storeData.IsNew = reliancePriceItem.IsNewItem;
			storeData.IsHot = reliancePriceItem.IsHotSelling;
			storeData.DisplayOrder = reliancePriceItem.Order;

			// On the pricing path the sale costs equal the regular costs just set, so the discount
			// shows only as text, e.g. Discount 20 gives "20%".
			storeData.IsOnSale = reliancePriceItem.IsOnDiscount;

			if (storeData.IsOnSale)
			{
				storeData.SalePercentageInfo = reliancePriceItem.Discount + "%";
				storeData.SaleCostCoin = storeData.CostCoin;
				storeData.SaleCostGem = storeData.CostGem;
				storeData.SaleCostSocialPoint = storeData.CostSocialPoint;
			}
		}
		else
		{
			// The JSON sale fields, including the period and its server-time end, are read only
			// when "sale" is true; a reloaded entry otherwise keeps its earlier sale values.
			storeData.IsOnSale = (bool)jsonData["sale"];
			if (storeData.IsOnSale)
			{
				storeData.SaleCostCoin = (int)jsonData["saleCostCoin"];
				storeData.SaleCostGem = (int)jsonData["saleCostGem"];
				storeData.SaleCostSocialPoint = (int)jsonData["saleCostSocialPoint"];
				storeData.SaleCostRealMoney = float.Parse((string)jsonData["saleCostRealCurrency"]);
				storeData.SalePeriodStart = (string)jsonData["startSalePeriod"];
				storeData.SalePeriodEnd = (string)jsonData["endSalePeriod"];
				storeData.SalePeriodEndServerTime = long.Parse((string)jsonData["endSalePeriodServerTime"]);
			}
		}
		// Any earlier entry for this product is removed from the type lists before it is added to
		// the list of its current type.
		foreach (List<StoreData> typeList in myProductTypeToStoreData.Values)
		{
			typeList.Remove(storeData);
		}
		if (!myProductTypeToStoreData.ContainsKey(storeData.Type))
		{
			myProductTypeToStoreData[storeData.Type] = new List<StoreData>();
		}

		myProductTypeToStoreData[storeData.Type].Add(storeData);

		Add(productId, storeData);

		return storeData;
	}

	/// <summary>
	/// Sorts the base key list in place with culture-sensitive string.Compare and returns that same
	/// list, not a copy.
	/// </summary>
	public override List<string> SortKeyList ()
	{
		myKeyList.Sort(new System.Comparison<string>(Comparer));

		return myKeyList;
	}

	static int Comparer (string first, string second)
	{
		return string.Compare(first, second);
	}
	#endregion

	/// <summary>
	/// True when any entry of the type is on sale. Entries whose coin, gem and social costs are all
	/// 0 and whose real-money cost is below 0.00001 are skipped, except for GEM and BONUSPACK. A
	/// type with no loaded entries gives false.
	/// </summary>
	public bool ContainsSaleItems (StoreData.ProductType productType)
	{
		if (!myProductTypeToStoreData.ContainsKey(productType))
		{
			return false;
		}

		for (int i = 0; i < myProductTypeToStoreData[productType].Count; i++)
		{
			if ((productType != StoreData.ProductType.GEM && productType != StoreData.ProductType.BONUSPACK) &&
				   myProductTypeToStoreData[productType][i].CostCoin == 0 &&
				   myProductTypeToStoreData[productType][i].CostGem == 0 &&
				   myProductTypeToStoreData[productType][i].CostSocialPoint == 0 &&
				   myProductTypeToStoreData[productType][i].CostRealMoney < 0.00001f)
			{
				continue;
			}

			if (myProductTypeToStoreData[productType][i].IsOnSale)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns null for a type never loaded, otherwise an array that may be empty. Free entries are
	/// dropped by the same zero-cost test as ContainsSaleItems, except that GEM, BONUSPACK, GIFT
	/// and BOOSTER keep all their entries.
	/// </summary>
	public StoreData[] GetStoreData (StoreData.ProductType productType)
	{
		if (!myProductTypeToStoreData.ContainsKey(productType))
		{
			return null;
		}

		List<StoreData> resultList = new List<StoreData>();

		for (int i = 0; i < myProductTypeToStoreData[productType].Count; i++)
		{
			if ((productType != StoreData.ProductType.GEM && productType != StoreData.ProductType.BONUSPACK && productType != StoreData.ProductType.GIFT && productType != StoreData.ProductType.BOOSTER) &&
				myProductTypeToStoreData[productType][i].CostCoin == 0 &&
				myProductTypeToStoreData[productType][i].CostGem == 0 && 
				myProductTypeToStoreData[productType][i].CostSocialPoint == 0 && 
				myProductTypeToStoreData[productType][i].CostRealMoney < 0.00001f)
			{
				continue;
			}
			resultList.Add(myProductTypeToStoreData[productType][i]);
		}

		return resultList.ToArray();
	}

	/// <summary>
	/// Scans every entry for an exact, case-sensitive IAP_ID match and returns the first one found,
	/// skipping entries with no IAP ID. Null or empty input returns null.
	/// </summary>
	public StoreData GetStoreData(string inAppID)
	{
		if (string.IsNullOrEmpty(inAppID))
		{
			return null;
		}
		List<StoreData> storeDataList = GetAll();
		for (int i=0; i<storeDataList.Count; ++i)
		{
			if (string.IsNullOrEmpty(storeDataList[i].IAP_ID))
			{
				continue;
			}

			if (storeDataList[i].IAP_ID.Equals(inAppID))
			{
				return storeDataList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Opposite filter to GetStoreData: only HENCHBOX entries with every cost at zero are returned,
	/// and null comes back when no HENCHBOX was loaded.
	/// </summary>
	public StoreData[] GetRewardHenchBox ()
	{
		if (!myProductTypeToStoreData.ContainsKey(StoreData.ProductType.HENCHBOX))
		{
			return null;
		}

		List<StoreData> resultList = new List<StoreData>();

		for (int i = 0; i < myProductTypeToStoreData[StoreData.ProductType.HENCHBOX].Count; i++)
		{
			if (myProductTypeToStoreData[StoreData.ProductType.HENCHBOX][i].CostCoin == 0 &&
				myProductTypeToStoreData[StoreData.ProductType.HENCHBOX][i].CostGem == 0 &&
				myProductTypeToStoreData[StoreData.ProductType.HENCHBOX][i].CostSocialPoint == 0 &&
				   myProductTypeToStoreData[StoreData.ProductType.HENCHBOX][i].CostRealMoney < 0.00001f)
			{
				resultList.Add(myProductTypeToStoreData[StoreData.ProductType.HENCHBOX][i]);
			}
		}

		return resultList.ToArray();
	}

	/// <summary>
	/// Treats the first STAMINA entry's CostGem as a per-point price and multiplies it by the
	/// missing points: MaxStamina 50, Stamina 38 and CostGem 2 give 24. Returns 0 for a null user,
	/// full stamina, or STAMINA never loaded.
	/// </summary>
	public int GetFullStaminaCostGem (UserData userData)
	{
		int cost = 0;
		if (userData == null || userData.Stamina >= userData.MaxStamina)
		{
			return cost;
		}

		StoreData[] storeData = GetStoreData(StoreData.ProductType.STAMINA);

		if (storeData == null)
		{
			return cost;
		}

		cost = storeData[0].CostGem * (userData.MaxStamina - userData.Stamina);

		return cost;
	}

	/// <summary>
	/// Same calculation as GetFullStaminaCostGem, using CostCoin.
	/// </summary>
	public int GetFullStaminaCostCoin (UserData userData)
	{
		int cost = 0;

		if (userData == null || userData.Stamina >= userData.MaxStamina)
		{
			return cost;
		}

		StoreData[] storeData = GetStoreData(StoreData.ProductType.STAMINA);

		if (storeData == null)
		{
			return cost;
		}

		cost = storeData[0].CostCoin * (userData.MaxStamina - userData.Stamina);

		return cost;
	}

	/// <summary>
	/// PVP counterpart: the first PVPSTAMINA entry's CostGem times MaxPVPStamina minus PVPStamina.
	/// </summary>
	public int GetFullPVPStaminaCostGem (UserData userData)
	{
		int cost = 0;
		if (userData == null || userData.PVPStamina >= userData.MaxPVPStamina)
		{
			return cost;
		}
		
		StoreData[] storeData = GetStoreData(StoreData.ProductType.PVPSTAMINA);
		
		if (storeData == null)
		{
			return cost;
		}
		
		cost = storeData[0].CostGem * (userData.MaxPVPStamina - userData.PVPStamina);
		
		return cost;
	}
	
	/// <summary>
	/// Coin version of GetFullPVPStaminaCostGem.
	/// </summary>
	public int GetFullPVPStaminaCostCoin (UserData userData)
	{
		int cost = 0;
		
		if (userData == null || userData.PVPStamina >= userData.MaxPVPStamina)
		{
			return cost;
		}
		
		StoreData[] storeData = GetStoreData(StoreData.ProductType.PVPSTAMINA);
		
		if (storeData == null)
		{
			return cost;
		}
		
		cost = storeData[0].CostCoin * (userData.MaxPVPStamina - userData.PVPStamina);
		
		return cost;
	}
}
