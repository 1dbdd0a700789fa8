/*
 * Stores stage rewards loaded from JSON, keyed by dungeon, zone and stage, and rolls the random
 * parts of a reward. The table keeps a sorted key list in the base table plus a per-dungeon key
 * list, which LoadData appends to and Remove trims. Its three lookups rebuild the same key format
 * to find entries. The reward object rolls henchs and a mixing formula with the shared
 * UnityEngine.Random, reseeding it from the tick count on each call. ProcessReward adds coins and
 * XP straight to the current player.
 */
using JaltaTo;
using System.Collections.Generic;
using LitJson;

public class SubZoneRewardData : DataObject
{
	public EncounterData.DungeonKind Dungeon;
	public int ZoneID;
	public int StageID;
	public int RewardHenchNumber;
	public int RewardFormulaNumber;
	public string RewardHenchRandomStartHenchID;
	public string RewardHenchRandomEndHenchID;
	/// <summary>
	/// Chance per reward slot, in percent; LoadData sizes this array to RewardHenchNumber.
	/// </summary>
	public int[] RewardHenchPercentage;
	public int RewardFormualPercentage;
	public string RewardFormulaStartFormulaID;
	public string RewardFormulaEndForumlaID;
	public int RewardXP;
	public int RewardCoins;

	public SubZoneRewardData ()
	{
		Dungeon = EncounterData.DungeonKind.INVALID;
		ZoneID = StageID = RewardHenchNumber = RewardFormulaNumber = 0;
		RewardHenchRandomStartHenchID = RewardHenchRandomEndHenchID = string.Empty;
		RewardFormulaStartFormulaID = RewardFormulaEndForumlaID = string.Empty;
		RewardFormualPercentage = 0;
		RewardHenchPercentage = null;
		RewardXP = RewardCoins = 0;
	}

	/// <summary>
	/// Rolls 1 to 100, then walks the slots from last to first, adding each percentage to a running
	/// sum; each slot where the sum is at least the roll adds a hench. With 50, 30, 20 and a roll
	/// of 40, slot 2 sums to 20 and adds nothing, slot 1 reaches 50 and slot 0 reaches 100, so two
	/// henchs come back.
	/// </summary>
	public HenchUserData[] GetRewardHenchs ()
	{
		List<HenchUserData> henchs = new List<HenchUserData>();
		HenchUserData hench = null;

		UnityEngine.Random.seed = System.Environment.TickCount;

		int percentage = UnityEngine.Random.Range(1, 101);
		int percentageSum = 0, henchID = 0;

		for (int i = RewardHenchNumber - 1; i >= 0; i--)
		{
			percentageSum += RewardHenchPercentage[i];

			if (percentage <= percentageSum)
			{
				hench = new HenchUserData();

				// The seed is shifted by the slot index before each pick, and the +1 makes the end
				// ID reachable, since Range's int upper bound is exclusive.
				UnityEngine.Random.seed += i;
				henchID = UnityEngine.Random.Range(int.Parse(RewardHenchRandomStartHenchID), int.Parse(RewardHenchRandomEndHenchID) + 1);

				// The template hench is copied into a fresh object, its experience is set to the
				// start of its level, and level-up processing runs on it.
				HenchDataTable.Singleton.Find(string.Empty + henchID).Copy(hench);
				hench.Exp = LevelDataTable.Singleton.GetStartExpForLevel(hench.Level);
				LevelDataTable.Singleton.ProcessLevelup(hench);

				henchs.Add(hench);
			}
		}

		return henchs.ToArray();
	}

	/// <summary>
	/// Returns null when the mixing table is missing, or when the 1 to 100 roll exceeds
	/// RewardFormualPercentage (a rate of 30 passes on rolls 1 to 30). It also returns null when
	/// the drawn formula ID is not found or is already discovered.
	/// </summary>
	public HenchMixingData GetRewardMixFormula ()
	{
		if (HenchMixingDataTable.Singleton == null)
		{
			return null; // for temporary
		}

		UnityEngine.Random.seed = System.Environment.TickCount;

		int percentage = UnityEngine.Random.Range(1, 101);
		if (percentage > RewardFormualPercentage)
		{
			return null;
		}

		UnityEngine.Random.seed += 1;
		int formulaID = UnityEngine.Random.Range(int.Parse(RewardFormulaStartFormulaID), int.Parse(RewardFormulaEndForumlaID) + 1);

		HenchMixingData mixFormula = HenchMixingDataTable.Singleton.Find("" + formulaID);

		if (mixFormula == null || mixFormula.IsDiscovered)
		{
			return null;
		}
		else
		{
			return mixFormula;
		}
	}

	/// <summary>
	/// Adds RewardCoins and RewardXP directly to the player's fields and returns that same player
	/// object.
	/// </summary>
	public UserData ProcessReward ()
	{
		ZENTATROLogger.Log("RewardCoin:" + RewardCoins + " RewardXP:" + RewardXP);
		UserDataTable.Singleton.Player.Coins += RewardCoins;
		UserDataTable.Singleton.Player.Experience += RewardXP;
		return UserDataTable.Singleton.Player;
	}

	public override string ToString ()
	{
		string str = this.GetType () + "////////////";
		str += "\nID:" + ID + " DungeonKind::" + Dungeon.ToString () + " ZoneID:" + ZoneID + " StageID:" + StageID;
		str += "\nRewardHenchNumber:" + RewardHenchNumber + " RewardHenchRandStartID:" + RewardHenchRandomStartHenchID + " RewardHenchRandEndID:" + RewardHenchRandomEndHenchID;
		str += "\nRewardFormulaNumber:" + RewardFormulaNumber + " RewardFormulaStartID:" + RewardFormulaStartFormulaID + " RewardFormulaEndID:" + RewardFormulaEndForumlaID;
		str += "\nRewardXP:" + RewardXP + " RewardCoins:" + RewardCoins;
		return str;
	}
}

public class SubZoneRewardDataTable : DataTable<string, SubZoneRewardData>, ILoadDataForJson
{
	static SubZoneRewardDataTable mySingleton;

	/// <summary>
	/// Keys of each dungeon in the order they were first loaded; reloading a key does not append it
	/// again.
	/// </summary>
	Dictionary<EncounterData.DungeonKind, List<string>> myKeyListForDungeon = new Dictionary<EncounterData.DungeonKind, List<string>>();

	public SubZoneRewardDataTable ()
	{
		mySingleton = this;
	}

	public static SubZoneRewardDataTable Singleton
	{
		get { return mySingleton; }
	}

	~SubZoneRewardDataTable ()
	{
		Clear();
		if (mySingleton == this)
		{
			mySingleton = null;
		}
	}

	public override void Clear ()
	{
		foreach (KeyValuePair<EncounterData.DungeonKind, List<string>> na in myKeyListForDungeon)
		{
			na.Value.Clear();
		}
		myKeyListForDungeon.Clear();

		base.Clear();
	}

	#region ILoadDataForJson implementation

	public bool IsForSameData (JsonData jsonData, JsonData storedJsonData)
	{
		return false;
	}

	public virtual DataObject LoadData (JsonData jsonData, JsonData storedJsonData = null)
	{
		SubZoneRewardData subZoneRewardData = null;

		EncounterData.DungeonKind dungeon = (EncounterData.DungeonKind)((int)(jsonData["dungeon"]));
		int zone = (int)jsonData["zone"];
		int stage = (int)jsonData["stage"];

		// The key is the dungeon number followed by a two-digit zone and a two-digit stage:
		// dungeon 3, zone 5, stage 12 gives "30512".
		string key = string.Format("{0}{1:D2}{2:D2}", (int)dungeon, zone, stage);

		if (!myDataTable.ContainsKey(key))
		{
			subZoneRewardData = new SubZoneRewardData();
			subZoneRewardData.ID = key;
			subZoneRewardData.Dungeon = dungeon;
			subZoneRewardData.ZoneID = zone;
			subZoneRewardData.StageID = stage;

			if (!myKeyListForDungeon.ContainsKey(dungeon))
			{
				myKeyListForDungeon[dungeon] = new List<string>();
			}
			myKeyListForDungeon[dungeon].Add(key);
		}
		else
		{
			subZoneRewardData = myDataTable[key];
		}

		subZoneRewardData.RewardHenchNumber = (int)jsonData["rewardHenchNumber"];
		string[] rewardHenchID = ((string)jsonData["rewardHench"]).Split('~');
		subZoneRewardData.RewardHenchRandomStartHenchID = rewardHenchID[0];
		subZoneRewardData.RewardHenchRandomEndHenchID = (rewardHenchID.Length < 2) ? rewardHenchID[0] : rewardHenchID[1];

		string[] separateString;
		// Probabilities may be separated by commas or pipes ("50,30,20" or "50|30|20"). Only the
		// first RewardHenchNumber values are parsed, held in the reused rewardHenchID variable.
		if (((string)jsonData["rewardHenchProbability"]).Contains(","))
		{
			separateString = ((string)jsonData["rewardHenchProbability"]).Split(',');
			rewardHenchID = separateString;
		}
		else
		{
			separateString = ((string)jsonData["rewardHenchProbability"]).Split('|');
			rewardHenchID = separateString;
		}

		subZoneRewardData.RewardHenchPercentage = new int[subZoneRewardData.RewardHenchNumber];
		for (int i = 0; i < subZoneRewardData.RewardHenchNumber; ++i)
		{
			subZoneRewardData.RewardHenchPercentage[i] = int.Parse(rewardHenchID[i]);
		}

		subZoneRewardData.RewardXP = (int)jsonData["rewardExp"];
		subZoneRewardData.RewardCoins = (int)jsonData["rewardCoin"];

		FormulaKind rewardFormulaKind = (FormulaKind)System.Enum.Parse(typeof(FormulaKind), (string)jsonData["rewardFormulaKind"]);
		// Formula fields are set only when the kind is not FORMULA_NONE; otherwise a new entry
		// keeps the constructor's zero count and empty IDs.
		if (rewardFormulaKind != FormulaKind.FORMULA_NONE)
		{
			subZoneRewardData.RewardFormulaNumber = 1;
			rewardHenchID = ((string)jsonData["rewardFormulaId"]).Split('~');
			subZoneRewardData.RewardFormulaStartFormulaID = rewardHenchID[0];
			subZoneRewardData.RewardFormulaEndForumlaID = rewardHenchID.Length < 2 ? rewardHenchID[0] : rewardHenchID[1];
			subZoneRewardData.RewardFormualPercentage = (int)jsonData["rewardFormulaRate"];
		}

		Add(key, subZoneRewardData);

		// sort again
		SortKeyList();

		return subZoneRewardData;
	}

	/// <summary>
	/// Recovers the dungeon by integer-dividing the key by 10000, which undoes the key format:
	/// "30512" gives 30512 / 10000 = 3.
	/// </summary>
	public override SubZoneRewardData Remove (string key)
	{
		int keyValue = int.Parse(key);
		EncounterData.DungeonKind dungeon = (EncounterData.DungeonKind)(keyValue / 10000);

		for (int i = 0; i < myKeyListForDungeon[dungeon].Count; i++)
		{
			if (myKeyListForDungeon[dungeon][i] != key)
			{
				continue;
			}

			myKeyListForDungeon[dungeon].RemoveAt(i);
		}

		return base.Remove (key);
	}

	public override List<string> SortKeyList ()
	{
		myKeyList.Sort(new System.Comparison<string>(Comparer));

		return myKeyList;
	}

	static int Comparer (string first, string second)
	{
		return string.Compare(first, second);
	}

	#endregion

	/// <summary>
	/// Returns null for a dungeon with no loaded keys, otherwise its entries in that dungeon's
	/// key-list order.
	/// </summary>
	public SubZoneRewardData[] GetSubZoneRewardData (EncounterData.DungeonKind dungeon)
	{
		if (!myKeyListForDungeon.ContainsKey(dungeon))
		{
			return null;
		}

		List<string> keyList = myKeyListForDungeon[dungeon];
		List<SubZoneRewardData> resultList = new List<SubZoneRewardData>();

		for (int i = 0; i < keyList.Count; i++)
		{
			resultList.Add(Find(keyList[i]));
		}

		return resultList.ToArray();
	}

	/// <summary>
	/// Same lookup, filtered to entries whose ZoneID equals zoneID.
	/// </summary>
	public SubZoneRewardData[] GetSubZoneRewardData (EncounterData.DungeonKind dungeon, int zoneID)
	{
		if (!myKeyListForDungeon.ContainsKey(dungeon))
		{
			return null;
		}

		List<string> keyList = myKeyListForDungeon[dungeon];

		List<SubZoneRewardData> resultList = new List<SubZoneRewardData>();
		SubZoneRewardData rewardData = null;
		for (int i = 0; i < keyList.Count; i++)
		{
			rewardData = Find(keyList[i]);
			if (rewardData.ZoneID == zoneID)
			{
				resultList.Add(rewardData);
			}
		}
		return resultList.ToArray();
	}

	/// <summary>
	/// Builds the key the same way LoadData does and returns whatever Find gives for it.
	/// </summary>
	public SubZoneRewardData GetSubZoneRewardData (EncounterData.DungeonKind dungeon, int zoneID, int stageID)
	{
		return Find(string.Format("{0}{1:D2}{2:D2}", (int)dungeon, zoneID, stageID));
	}

}
