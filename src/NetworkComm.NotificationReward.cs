using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// The notifications confirmed together and what accepting them gave.
	/// </summary>
	public class NotificationReward
	{
		public NotificationData[]	Notification;
		public int					RewardCoin;
		public int					RewardGem;
		public HenchUserData[]		RewardHenchs;
	}
}
