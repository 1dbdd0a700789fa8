/*
 * Holds one mixing recipe that combines a target hench with a mixed hench into a result hench. It
 * records the race and rarity of all three, the coin and gem cost, game turns, six rune connection
 * conditions and level bonuses. IsDiscovered and IsReady call
 * HenchMixingDataTable.Singleton.OnUpdateData when they change from false to true, before storing
 * the new value. Writing myIsDiscovered or myIsReady directly bypasses that notification.
 */
using UnityEngine;

public class HenchMixingData : DataObject
{
    public string TargetHenchID;
    public HenchData.HenchRace TargetHenchKind;
	public HenchData.HenchRarity TargetHenchRarity;

    public string MixedHenchID;
    public HenchData.HenchRace MixedHenchKind;
	public HenchData.HenchRarity MixedHenchRarity;

    public string ResultHenchID;
    public HenchData.HenchRace ResultHenchKind;
	public HenchData.HenchRarity ResultHenchRarity;

    public int CostCoins;
    public int CostGems;

    public bool myIsDiscovered;
    public bool myIsReady;
   
    public int GameTurn;

    /// <summary>
    /// Six slots, one per rune color according to the constructor's note, all zero after
    /// construction.
    /// </summary>
    public int[] ConditionForConnectRune;

	public int BonusLevelForLeftTurn;
	public int BonusLevelForOneRow;
    
    
    public HenchMixingData()
	{
        ID = TargetHenchID = MixedHenchID = ResultHenchID = string.Empty;

        TargetHenchKind = MixedHenchKind = ResultHenchKind = HenchData.HenchRace.INVALID;
        TargetHenchRarity = MixedHenchRarity = ResultHenchRarity = HenchData.HenchRarity.INVALID;
        GameTurn = CostCoins = CostGems = 0;

        // since there are only 6 colors for rune, 
        // there could not be no more than 6 length so ok
        ConditionForConnectRune = new int[6];

        myIsDiscovered = false;

		BonusLevelForLeftTurn = BonusLevelForOneRow = 0;
	}

    public bool IsDiscovered
    {
        get { return this.myIsDiscovered; }
        set
        {
            // Notifies only on a change from false to true, and does so before the field is
            // written, so a handler still reads the old false value.
            if ((!this.myIsDiscovered) && value)
            {
                if (HenchMixingDataTable.Singleton != null && HenchMixingDataTable.Singleton.OnUpdateData != null)
                {
                    HenchMixingDataTable.Singleton.OnUpdateData(this);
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
            // Follows the same transition rule as IsDiscovered: only a change from false to true
            // notifies, before the new value is stored.
            if ((!this.myIsReady) && value)
            {
                if (HenchMixingDataTable.Singleton != null && HenchMixingDataTable.Singleton.OnUpdateData != null)
                {
                    HenchMixingDataTable.Singleton.OnUpdateData(this);
                }
            }

            this.myIsReady = value;
        }
    }

    public override string ToString()
    {
        string retVal = this.GetType() + "////////////";
        // Builds debug text; the kind, rarity, condition and readiness fields are not included.
        retVal += "\nID:" + this.ID + " TargetHenchID:" + this.TargetHenchID + " X MixedHenchID:" + this.MixedHenchID;
        retVal += "\nResultHenchID:" + this.ResultHenchID + " CostCoin:" + this.CostCoins + " CostGem:" + this.CostGems + " GameTurn:" + this.GameTurn;
		retVal += "\nBonusLevelForLeftTurn:" + this.BonusLevelForLeftTurn + " BonusLevelForOneRow:" + this.BonusLevelForOneRow;
        return retVal;
    }
}
