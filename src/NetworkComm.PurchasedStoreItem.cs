using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// A bought store item: the player's coins and gems before it, and what it gave.
	/// </summary>
	public class PurchasedStoreItem
	{
		public string			ID;
		public int				CoinBeforeReward;
		public int				GemBeforeReward;
		public int				RewardCoin;
		public int				RewardGem;
		public FormulaKind		RewardFormulaKind;
		public string			RewardFormulaId;
		public HenchUserData[]	RewardHenchs;
	}
}
