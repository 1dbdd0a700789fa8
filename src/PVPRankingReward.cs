/// <summary>
/// What a place in the weekly arena league gives: a range of ranks, or of top percentages, and
/// its coin, gem or hench box reward.
/// </summary>
public class PVPRankingReward : DataObject
{
	public enum RankType
	{
		RANKED,
		Percentage,
	}

	public RankType Type;
	public int RankingMin;
	public int RankingMax;

	public int RewardCoin;
	public int RewardGem;
	public string RewardHenchBoxID;
	public int RewardHenchBoxNumber;

	public PVPRankingReward()
	{
		ID = string.Empty;
		Type = RankType.RANKED;
		RankingMin = RankingMax = 0;
		RewardCoin = RewardGem = RewardHenchBoxNumber = 0;
		RewardHenchBoxID = string.Empty;
	}

	// The HENCHBOX product given, looked up when read since the store may load later.
	public StoreData RewardHenchBox
	{
		get { return StoreDataTable.Singleton != null ? StoreDataTable.Singleton.Find(RewardHenchBoxID) : null; }
	}
}
