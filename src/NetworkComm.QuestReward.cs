using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// A quest or daily mission reward, with the player's values from before it so the reward
	/// screen can count up from them.
	/// </summary>
	public class QuestReward
	{
		public string			ID;

		public int				LevelBeforeReward;
		public int				ExpBeforeReward;
		public int				SFZExpBeforeReward;
		public int				SFZEndExpBeforeReward;
		public int				CoinBeforeReward;
		public int				GemBeforeReward;

		public int				RewardExp;
		public int				RewardCoin;
		public int				RewardGem;
		public int				RewardBonusPoint;
		public FormulaKind		RewardFormulaKind;
		public string			RewardFormulaId;
		public HenchUserData[]	RewardHenchs;

		/// <summary>
		/// Compares the level before the reward with the player's level now.
		/// </summary>
		public bool IsLevelup()
		{
			return UserDataTable.Singleton.Player.Level > LevelBeforeReward;
		}
	}
}
