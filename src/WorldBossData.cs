using LitJson;

/// <summary>
/// A world boss a player has discovered; everyone invited fights it until its HP runs out or its
/// time is up. The ID is this boss's own (custom) ID, WorldBossID the kind of boss.
/// </summary>
public class WorldBossData : DataObject
{
	public string WorldBossID;

	// The boss is the single member of its wave; its HP is the boss's current HP.
	public EncounterData.BattleWave Wave;
	public int BossMaxHP;

	public int CostStamina;
	// When the fight ends, in server time (seconds).
	public long EndTime;

	public string DiscoveredUserName;
	public string VictorUserName;

	public bool IsOpened;
	// Set once the player has fought it.
	public bool IsCleared;
	public bool IsFinished;
	public bool GetReward;
	public bool GetDiscoverReward;
	public bool IsNew;

	public int RewardWinCoin;
	public int RewardWinXP;

	public WorldBossData()
	{
		WorldBossID = string.Empty;
		Wave = new EncounterData.BattleWave();
		BossMaxHP = CostStamina = 0;
		EndTime = 0;
		DiscoveredUserName = VictorUserName = string.Empty;
		IsOpened = IsCleared = IsFinished = GetReward = GetDiscoverReward = IsNew = false;
		RewardWinCoin = RewardWinXP = 0;
	}

	public int BossCurHP
	{
		get { return Wave.TeamMember[0].HP; }
	}

	// Seconds left to fight; negative once the time is up.
	public long LeftTime
	{
		get { return EndTime - SystemConfig.GetCurServerTime(); }
	}

	// The player fought the boss and it was beaten.
	public bool IsClearedByPlayer
	{
		get { return IsCleared && BossCurHP <= 0; }
	}

	// The boss AI scripts are named worldboss_{kind}, e.g. worldboss_3.
	public string GetBossScriptName()
	{
		return "worldboss_" + WorldBossID;
	}

	/// <summary>
	/// Reads a row the server sends; whether it is still new comes from the stored copy, or stays
	/// as loaded before.
	/// </summary>
	public void SetData(JsonData jsonData, JsonData storedJsonData, bool isLoadedBefore)
	{
		WorldBossID = (string)jsonData["worldBossId"];

		HenchUserData boss = EncounterData.BuildHench((string)jsonData["henchId"], (int)jsonData["level"]);
		boss.HP = (int)jsonData["hp"];
		Wave.TeamMember = new HenchUserData[] { boss };
		BossMaxHP = (int)jsonData["bossMaxHp"];

		CostStamina = (int)jsonData["costStamina"];
		EndTime = SystemConfig.GetCurServerTime() + (long)jsonData["leftTime"];
		DiscoveredUserName = (string)jsonData["discoveredUserName"];
		VictorUserName = (string)jsonData["victorUserName"];

		IsOpened = (bool)jsonData["isOpened"];
		IsCleared = (bool)jsonData["isCleared"];
		IsFinished = (bool)jsonData["isFinished"];
		GetReward = (bool)jsonData["getReward"];
		GetDiscoverReward = (bool)jsonData["getDiscoverReward"];

		RewardWinCoin = (int)jsonData["rewardWinCoin"];
		RewardWinXP = (int)jsonData["rewardWinExp"];

		if (storedJsonData != null)
		{
			IsNew = (bool)storedJsonData["isNew"];
		}
		else if (!isLoadedBefore)
		{
			IsNew = true;
		}
	}

	public JsonData ToStoredData()
	{
		JsonData stored = new JsonData();
		stored["id"] = ID;
		stored["isNew"] = IsNew;
		return stored;
	}
}
