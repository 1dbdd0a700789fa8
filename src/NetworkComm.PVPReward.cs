using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// A PVP result: the opponent, the player's values from before it and what it gave.
	/// </summary>
	public class PVPReward
	{
		public FriendData	Opponenet;
		public bool			IsCleared;

		public int			PVPLevelBeforeReward;
		public int			CPBeforeReward;
		public int			SFZCPBeforeReward;
		public int			SFZEndCPBeforeReward;
		public int			CoinBeforeReward;
		public int			GemBeforeReward;
		public int			SocialPointBeforeReward;
		public int			PVPRankingBeforeReward;
		public string		PVPTitleBeforeReward;

		public int			RewardCoin;
		public int			RewardGem;
		public int			RewardCP;
		public int			RewardSocialPoint;
		public int			LevelupRewardCoin;
		public int			LevelupRewardGem;

		/// <summary>
		/// Compares the PVP level before the reward with the player's PVP level now.
		/// </summary>
		public bool IsPVPLevelup()
		{
			return UserDataTable.Singleton.Player.PVPLevel > PVPLevelBeforeReward;
		}
	}
}
