using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// What a level-up unlocked: each value is the rise since before the level-up.
	/// </summary>
	public class LevelupReward
	{
		public int	RewardHenchSlotCapacity;
		public int	RewardMaxStamina;
		public int	RewardInvitableInGameFriends;
	}
}
