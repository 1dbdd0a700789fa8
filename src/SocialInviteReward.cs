/// <summary>
/// What inviting a number of friends to the game gives.
/// </summary>
public class SocialInviteReward : DataObject
{
	public int InviteCount;
	public int RewardCoin;
	public int RewardGem;
	public string RewardHenchBoxID;

	public SocialInviteReward()
	{
		ID = RewardHenchBoxID = string.Empty;
		InviteCount = RewardCoin = RewardGem = 0;
	}

	// The HENCHBOX product given, or null; looked up when read since the store may load later.
	public StoreData RewardHenchBox
	{
		get { return StoreDataTable.Singleton != null ? StoreDataTable.Singleton.Find(RewardHenchBoxID) : null; }
	}
}
