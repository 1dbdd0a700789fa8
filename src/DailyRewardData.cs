/// <summary>
/// What logging in on one day of the reward cycle gives; the key is the login day, from 1.
/// </summary>
public class DailyRewardData : DataObject
{
	public int LoginDay;
	public int RewardCoins;
	public int RewardGems;

	public DailyRewardData()
	{
		ID = string.Empty;
		LoginDay = RewardCoins = RewardGems = 0;
	}
}
