using LitJson;

/// <summary>
/// One stage of a dungeon. The ID is the dungeon number followed by the two-digit zone and stage,
/// e.g. dungeon 1, zone 3, stage 7 gives "10307". The waves are sent when the battle starts.
/// </summary>
public class EncounterData : DataObject
{
	/// <summary>
	/// DRAGON to SPECIAL keep the numbers of ScreenManager.Screen's zone screens, and the race
	/// dungeons keep the order of DailyMissionData's PLAY_*ZONE kinds. The names are those of the
	/// zone windows and world map buttons. INVALID is no dungeon, as the first tutorial battle has.
	/// </summary>
	public enum DungeonKind
	{
		INVALID,
		DRAGON,
		DEVIL,
		NATURE,
		ELEMENTAL,
		MACHINE,
		AQUA,
		SEVENTH_ZONE,
		SPECIAL = 9,
	}

	// BOSS1 is the middle boss, BOSS2 the last one.
	public enum BossKind
	{
		NONE,
		BOSS1,
		BOSS2,
		WORLDBOSS,
	}

	/// <summary>
	/// The enemies of one wave and the factors their stats are played with.
	/// </summary>
	public class BattleWave
	{
		public HenchUserData[] TeamMember;
		public float HPFactor;
		public float DamageFactor;
		// How many candidate moves the enemy AI keeps; 0 leaves the AI's own default.
		public int AILevel;

		public BattleWave()
		{
			TeamMember = new HenchUserData[0];
			HPFactor = DamageFactor = 1f;
			AILevel = 0;
		}
	}

	public DungeonKind Dungeon;
	public int ZoneID;
	public int StageID;
	public int CostStamina;

	public bool IsOpened;
	public bool IsCleared;
	// IsNew stays until the unlock has been played here; IsNewFromServer is what the server sent.
	public bool IsNew;
	public bool IsNewFromServer;

	// Which unlock animations have been played: the dungeon on the world map, the zone and the stage.
	public bool PlayUnlockedDungeon;
	public bool PlayUnlockedZone;
	public bool PlayUnlockedStage;

	public int TotalWave;
	public BattleWave[] Wave;

	protected BossKind myBossKind;

	public EncounterData()
	{
		Dungeon = DungeonKind.INVALID;
		ZoneID = StageID = CostStamina = 0;
		IsOpened = IsCleared = IsNew = IsNewFromServer = false;
		PlayUnlockedDungeon = PlayUnlockedZone = PlayUnlockedStage = false;
		TotalWave = 0;
		Wave = new BattleWave[0];
		myBossKind = BossKind.NONE;
	}

	/// <summary>
	/// Reads a row the server sends. Whether the stage is new, and which unlocks have been played,
	/// are the client's own: they come from the copy stored on the device, or stay as loaded before.
	/// A stage opened since then is new as the server says.
	/// </summary>
	public void SetData(JsonData jsonData, JsonData storedJsonData)
	{
		bool wasOpened = IsOpened;
		bool wasNew = IsNew;
		if (storedJsonData != null)
		{
			wasOpened = (bool)storedJsonData["isOpened"];
			wasNew = (bool)storedJsonData["isNew"];
			PlayUnlockedDungeon = (bool)storedJsonData["playUnlockedDungeon"];
			PlayUnlockedZone = (bool)storedJsonData["playUnlockedZone"];
			PlayUnlockedStage = (bool)storedJsonData["playUnlockedStage"];
		}

		CostStamina = (int)jsonData["costStamina"];
		IsOpened = (bool)jsonData["isOpened"];
		IsCleared = (bool)jsonData["isCleared"];
		IsNewFromServer = (bool)jsonData["isNew"];

		IsNew = IsNewFromServer && (!wasOpened || wasNew);
		if (!wasOpened)
		{
			PlayUnlockedDungeon = PlayUnlockedZone = PlayUnlockedStage = !IsNew;
		}
	}

	// The row kept on the device for SetData.
	public JsonData ToStoredData()
	{
		JsonData stored = new JsonData();
		stored["id"] = ID;
		stored["isOpened"] = IsOpened;
		stored["isNew"] = IsNew;
		stored["playUnlockedDungeon"] = PlayUnlockedDungeon;
		stored["playUnlockedZone"] = PlayUnlockedZone;
		stored["playUnlockedStage"] = PlayUnlockedStage;
		return stored;
	}

	/// <summary>
	/// Reads the waves of the START_BATTLE reply. The boss, if any, is in the last wave.
	/// </summary>
	public void LoadWaveData(JsonData waveData, int waveSize, BossKind bossKind)
	{
		TotalWave = waveSize;
		myBossKind = bossKind;
		Wave = new BattleWave[waveSize];

		for (int i = 0; i < waveSize; i++)
		{
			JsonData row = waveData[i];
			BattleWave wave = new BattleWave();
			wave.HPFactor = float.Parse((string)row["hpFactor"]);
			wave.DamageFactor = float.Parse((string)row["damageFactor"]);
			wave.AILevel = (int)row["aiLevel"];

			wave.TeamMember = new HenchUserData[row["member"].Count];
			for (int m = 0; m < wave.TeamMember.Length; m++)
			{
				wave.TeamMember[m] = BuildHench((string)row["member"][m]["henchId"], (int)row["member"][m]["level"]);
			}
			Wave[i] = wave;
		}
	}

	/// <summary>
	/// An enemy hench of the given kind at the given level.
	/// </summary>
	public static HenchUserData BuildHench(string henchID, int level)
	{
		HenchUserData hench = new HenchUserData();
		HenchDataTable.Singleton.Find(henchID).Copy(hench);
		hench.Level = level;
		hench.Exp = LevelDataTable.Singleton.GetStartExpForLevel(level);
		LevelDataTable.Singleton.ProcessLevelup(hench);
		return hench;
	}

	// waveNumber counts from 1.
	public BattleWave GetWave(int waveNumber)
	{
		return Wave[waveNumber - 1];
	}

	/// <summary>
	/// Fresh copies of the wave's enemies, so damage taken in one fight does not stay on them.
	/// </summary>
	public HenchUserData[] BuildWave(int waveNumber)
	{
		HenchUserData[] members = GetWave(waveNumber).TeamMember;
		HenchUserData[] henchs = new HenchUserData[members.Length];
		for (int i = 0; i < members.Length; i++)
		{
			henchs[i] = members[i].Clone();
		}
		return henchs;
	}

	public static HenchTeamData BuildHenchTeamData(HenchUserData[] henchs)
	{
		HenchTeamData team = new HenchTeamData();
		for (int i = 0; i < henchs.Length; i++)
		{
			team.SetMember(i, henchs[i]);
		}
		return team;
	}

	public BossKind GetBossTypeForWave(int waveNumber)
	{
		return (waveNumber == TotalWave) ? myBossKind : BossKind.NONE;
	}

	// The boss AI scripts are named boss_{encounter}_{wave}_{hench}, e.g. boss_10105_2_1011.
	public string GetBossScriptName(int waveNumber, string henchID)
	{
		return string.Format("boss_{0}_{1}_{2}", ID, waveNumber, henchID);
	}

	/// <summary>
	/// The rune of the race a dungeon is named after; other dungeons have none.
	/// </summary>
	public static SkillData.RuneType DungeonKindToRuneType(DungeonKind dungeon)
	{
		switch (dungeon)
		{
		case DungeonKind.DRAGON:
			return HenchData.HenchRaceToRuneType(HenchData.HenchRace.DRAGON);
		case DungeonKind.DEVIL:
			return HenchData.HenchRaceToRuneType(HenchData.HenchRace.DEVIL);
		case DungeonKind.NATURE:
			return HenchData.HenchRaceToRuneType(HenchData.HenchRace.NATURE);
		case DungeonKind.ELEMENTAL:
			return HenchData.HenchRaceToRuneType(HenchData.HenchRace.ELEMENTAL);
		case DungeonKind.MACHINE:
			return HenchData.HenchRaceToRuneType(HenchData.HenchRace.MACHINE);
		case DungeonKind.AQUA:
			return HenchData.HenchRaceToRuneType(HenchData.HenchRace.AQUA);
		default:
			return SkillData.RuneType.INVALID;
		}
	}
}
