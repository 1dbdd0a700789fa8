using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// The amounts a social reward added.
	/// </summary>
	public class SocialRewardData
	{
		public int	RewardCoin;
		public int	RewardGem;
		public int	RewardSocialPoint;
	}
}
