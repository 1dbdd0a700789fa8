using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One store product: what it costs, what it gives and how it is shown. StoreDataTable fills it
/// from the server row or from the remote pricing item; the Encrypted fields keep tamper-proof
/// copies of the costs and rewards that are sent back to the server.
/// </summary>
public class StoreData : DataObject
{
	/// <summary>
	/// The server sends the member name. UISaleInfoSetter indexes its sale images by the int
	/// value, so HENCHBOX must stay 3, COIN 4, GEM 5 and FORMULA 7.
	/// </summary>
	public enum ProductType
	{
		INVALID,
		STAMINA,
		PVPSTAMINA,
		HENCHBOX,
		COIN,
		GEM,
		HENCHCAPACITY,
		FORMULA,
		BONUSPACK,
		BOOSTER,
		GIFT,
		FREE_GEM,
	}

	// Hench slots one HENCHCAPACITY purchase adds.
	public const int HENCHSLOT_INCREASEMENT_BY_PURCHASE = 5;

	public ProductType Type;

	public string NameID;
	public string DescriptionID;
	public string IconName;
	public int DisplayOrder;
	public bool IsNew;
	public bool IsHot;

	public int CostCoin;
	public int CostGem;
	public int CostSocialPoint;
	public float CostRealMoney;
	// The store's own price text for an in-app product, in the player's currency.
	public string localizationPrice;

	public int RewardCoin;
	public int RewardGem;
	// Formula products give one undiscovered formula from FormulaIdStart to FormulaIdEnd.
	public FormulaKind FormulaKind;
	public string FormulaIdStart;
	public string FormulaIdEnd;

	public bool IsOnSale;
	public int SaleCostCoin;
	public int SaleCostGem;
	public int SaleCostSocialPoint;
	public float SaleCostRealMoney;
	// The sale label, e.g. "30%".
	public string SalePercentageInfo;
	public string SalePeriodStart;
	public string SalePeriodEnd;
	public long SalePeriodEndServerTime;

	public ObscuredInt EncryptedCostCoin;
	public ObscuredInt EncryptedCostGem;
	public ObscuredInt EncryptedCostSocialPoint;
	public ObscuredFloat EncryptedCostRealMoney;
	public ObscuredInt EncryptedRewardCoin;
	public ObscuredInt EncryptedRewardGem;

	public StoreData()
	{
		ID = NameID = DescriptionID = IconName = string.Empty;
		Type = ProductType.INVALID;
		DisplayOrder = 0;
		IsNew = IsHot = false;

		CostCoin = CostGem = CostSocialPoint = 0;
		CostRealMoney = 0f;
		localizationPrice = string.Empty;

		RewardCoin = RewardGem = 0;
		FormulaKind = FormulaKind.FORMULA_NONE;
		FormulaIdStart = FormulaIdEnd = string.Empty;

		IsOnSale = false;
		SaleCostCoin = SaleCostGem = SaleCostSocialPoint = 0;
		SaleCostRealMoney = 0f;
		SalePercentageInfo = SalePeriodStart = SalePeriodEnd = string.Empty;
		SalePeriodEndServerTime = 0;
	}

	/// <summary>
	/// The product id for the platform store; empty for products paid with coins, gems or social
	/// points.
	/// </summary>
	public string IAP_ID
	{
		get
		{
			if (CostRealMoney > 0f || Type == ProductType.GEM || Type == ProductType.BONUSPACK || Type == ProductType.BOOSTER || Type == ProductType.GIFT)
			{
				return ID;
			}
			return string.Empty;
		}
	}

	// A product with no cost at all is handed out as a reward rather than sold.
	public bool IsForReward()
	{
		return CostCoin == 0 && CostGem == 0 && CostSocialPoint == 0 && CostRealMoney < 0.00001f;
	}

	/// <summary>
	/// A formula product is sold out once every formula in its range is discovered; any other
	/// product can always be bought.
	/// </summary>
	public bool CanPurchase
	{
		get
		{
			if (FormulaKind == FormulaKind.FORMULA_NONE)
			{
				return true;
			}

			int start = int.Parse(FormulaIdStart);
			int end = int.Parse(FormulaIdEnd);
			for (int formulaID = start; formulaID <= end; formulaID++)
			{
				if (FormulaKind == FormulaKind.FORMULA_MIX)
				{
					HenchMixingData mixingData = HenchMixingDataTable.Singleton.Find(formulaID.ToString());
					if (mixingData != null && !mixingData.IsDiscovered) return true;
				}
				else
				{
					HenchEvolutionData evolutionData = HenchEvolutionDataTable.Singleton.Find(formulaID.ToString());
					if (evolutionData != null && !evolutionData.IsDiscovered) return true;
				}
			}
			return false;
		}
	}
}
