using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// A battle or world boss result: the player's values from before it, the stage reward and the
	/// encounter quest reward.
	/// </summary>
	public class EncounterReward
	{
		public string			ID;
		public FriendData		RentedHenchOwner;

		public int				LevelBeforeReward;
		public int				ExpBeforeReward;
		public int				SFZExpBeforeReward;
		public int				SFZEndExpBeforeReward;
		public int				CoinBeforeReward;
		public int				GemBeforeReward;

		public bool				IsStageCleared;
		public int				RewardCoin;
		public int				StageRewardExp;
		public int				StageRewardCoin;
		public int				StageRewardGem;
		public FormulaKind		StageRewardFormulaKind;
		public string			StageRewardFormulaId;
		public HenchUserData[]	StageRewardHenchs;
		public string[]			StageRewardHenchBoxId;

		public bool				IsEQCleared;
		public int				EQRewardExp;
		public int				EQRewardCoin;
		public int				EQRewardGem;
		public FormulaKind		EQRewardFormulaKind;
		public string			EQRewardFormulaId;
		public HenchUserData[]	EQRewardHenchs;

		public bool				DiscoverWorldBoss;
		public string			DiscoveredWorldBossID;

		/// <summary>
		/// Compares the level before the reward with the player's level now.
		/// </summary>
		public bool IsLevelup()
		{
			return UserDataTable.Singleton.Player.Level > LevelBeforeReward;
		}
	}
}
