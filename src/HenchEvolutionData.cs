/*
 * Holds one evolution recipe: the base hench, up to six material slots each with a race, rarity
 * and count, the coin and gem cost, game turns, six rune connection conditions and level bonuses.
 * IsDiscovered and IsReady call HenchEvolutionDataTable.Singleton.OnUpdateData only on a change
 * from false to true. HenchEvolutionDataTable.LoadData writes myIsDiscovered directly, so loading
 * a recipe raises no notification.
 */
using UnityEngine;

public class HenchEvolutionData : DataObject
{
    public string TargetHenchID;

    // number of materials = number of usable materials
    public int NumberOfMaterials;
    public string[] MaterialHenchID;

    /// <summary>
    /// Parallel to MaterialHenchID by index and filled by the same packing in LoadData.
    /// </summary>
    public HenchData.HenchRace[] MaterialHenchKind;
    public HenchData.HenchRarity[] MaterialHenchRarity;
    /// <summary>
    /// Count of each material needed, parallel to MaterialHenchID by index; materials with matNum 0
    /// are left out and the rest packed from index 0.
    /// </summary>
    public int[] MaterialHenchIDNum;

    public string ResultHenchID;

    public int CostCoins;
    public int CostGems;

    public bool myIsDiscovered;
    public bool myIsReady;

    public int GameTurn;

    /// <summary>
    /// Filled from the six values of condConnectRune in LoadData.
    /// </summary>
    public int[] ConditionForConnectRune;

    public int BonusLevelForLeftTurn;
	public int BonusLevelForOneRow;


	public HenchEvolutionData()
	{
        ID = TargetHenchID = ResultHenchID = string.Empty;

        CostCoins = CostGems = NumberOfMaterials = 0;

        GameTurn = 0;

        // since there are only 6 colors for rune, 
        // there could not be no more than 6 length so ok
        ConditionForConnectRune = new int[6];

        myIsDiscovered = false;

		BonusLevelForLeftTurn = BonusLevelForOneRow = 0;

        // Six slots in each material array; LoadData writes at index NumberOfMaterials, so a
        // seventh kept material throws IndexOutOfRangeException.
        MaterialHenchID = new string[6];
		MaterialHenchIDNum = new int[6];

		MaterialHenchKind = new HenchData.HenchRace[6];
		MaterialHenchRarity = new HenchData.HenchRarity[6];

        for (int index = 0; index < 6; index++)
        {
			MaterialHenchID [index] = string.Empty;
			MaterialHenchIDNum [index] = 0;

			MaterialHenchKind [index] = HenchData.HenchRace.INVALID;
			MaterialHenchRarity [index] = HenchData.HenchRarity.INVALID;
        }
    }

    public bool IsDiscovered
    {
        get { return this.myIsDiscovered; }
        set
        {
            // The callback runs before the field changes, so a handler that reads IsDiscovered
            // still sees false. Setting true again, or setting false, raises nothing.
            if ((!this.myIsDiscovered) && value)
            {
                if (HenchEvolutionDataTable.Singleton != null && HenchEvolutionDataTable.Singleton.OnUpdateData != null)
                {
                    HenchEvolutionDataTable.Singleton.OnUpdateData(this);
                }
            }

            this.myIsDiscovered = value;
        }
    }

    public bool IsReady
    {
        get { return this.myIsReady; }
        set
        {
            // Follows the same rule as IsDiscovered: only a change from false to true notifies,
            // and the handler still sees the old value.
            if ((!this.myIsReady) && value)
            {
                if (HenchEvolutionDataTable.Singleton != null && HenchEvolutionDataTable.Singleton.OnUpdateData != null)
                {
                    HenchEvolutionDataTable.Singleton.OnUpdateData(this);
                }
            }

            this.myIsReady = value;
        }
    }

    public override string ToString()
    {
        string retVal = this.GetType() + "////////////";
        retVal += "\nID:" + this.ID + " TargetHenchID:" + this.TargetHenchID + " IsDiscovered:" + this.IsDiscovered;
        retVal += "\nNumOfMaterials:" + this.NumberOfMaterials  + " Material1ID:" + this.MaterialHenchID[0] + " Material2ID:" + this.MaterialHenchID[1] + " Material3ID:" + this.MaterialHenchID[2]
				+ " Material4ID:" + this.MaterialHenchID[3] + " Material5ID:" + this.MaterialHenchID[4];
		retVal += "\nResultHenchID:" + this.ResultHenchID + " CostCoin:" + this.CostCoins + " CostGem:" + this.CostGems + " GameTurn:" + this.GameTurn;
		retVal += "\nBonusLevelForLeftTurn:" + this.BonusLevelForLeftTurn + " BonusLevelForOneRow:" + this.BonusLevelForOneRow;
        return retVal;
    }
}
