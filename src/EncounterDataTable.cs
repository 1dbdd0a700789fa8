using System.Collections.Generic;
using JaltaTo;
using LitJson;
using UnityEngine;

/// <summary>
/// The stages of every dungeon, and the stage being played. The copy kept on the device holds only
/// what the client decides itself: whether a stage is still new and which unlocks were played.
/// </summary>
public class EncounterDataTable : DataTable<string, EncounterData>, ILoadDataForJson
{
	static EncounterDataTable mySingleton;

	public EncounterData SubzoneToPlay;
	public EncounterData PreviouslySubzoneToPlay;
	// The wave being fought, counting from 1.
	public int CurWave = 1;

	// How many henchs and formulas the battle started may give; sent back with its result.
	public int RewardHenchNum;
	public int RewardFormulaNum;

	public bool HasFailedToClear;
	public bool HasNewEncounterData;

	// The stages whose encounter quest is a tutorial.
	public List<string> TutorialEncounterID
	{
		get
		{
			List<string> idList = new List<string>();
			List<EncounterQuestData> quests = EncounterQuestDataTable.Singleton.GetAll();
			for (int i = 0; i < quests.Count; i++)
			{
				if (quests[i].Type == EncounterQuestData.EQuestType.TUTORIAL)
				{
					idList.Add(quests[i].ID);
				}
			}
			return idList;
		}
	}

	Dictionary<EncounterData.DungeonKind, List<string>> myKeyListForDungeon = new Dictionary<EncounterData.DungeonKind, List<string>>();

	public EncounterDataTable()
	{
		mySingleton = this;
	}

	public static EncounterDataTable Singleton
	{
		get { return mySingleton; }
	}

	~EncounterDataTable()
	{
		Clear();
		if (mySingleton == this)
		{
			mySingleton = null;
		}
	}

	public static string MakeKey(EncounterData.DungeonKind dungeon, int zoneID, int stageID)
	{
		return string.Format("{0}{1:D2}{2:D2}", (int)dungeon, zoneID, stageID);
	}

	static string MakeKey(JsonData jsonData)
	{
		return MakeKey((EncounterData.DungeonKind)(int)jsonData["dungeon"], (int)jsonData["zone"], (int)jsonData["stage"]);
	}

	/// <summary>
	/// The last opened stage in key order, that is the furthest the player has reached.
	/// </summary>
	public EncounterData SubzoneInProgress
	{
		get
		{
			EncounterData inProgress = null;
			for (int i = 0; i < myKeyList.Count; i++)
			{
				if (myDataTable[myKeyList[i]].IsOpened)
				{
					inProgress = myDataTable[myKeyList[i]];
				}
			}
			return inProgress;
		}
	}

	public override void Clear()
	{
		foreach (KeyValuePair<EncounterData.DungeonKind, List<string>> na in myKeyListForDungeon)
		{
			na.Value.Clear();
		}
		myKeyListForDungeon.Clear();

		base.Clear();
	}

	#region ILoadDataForJson implementation

	public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
	{
		return MakeKey(jsonData).Equals((string)storedJsonData["id"]);
	}

	public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
	{
		string key = MakeKey(jsonData);
		EncounterData data = Find(key);

		if (data == null)
		{
			data = new EncounterData();
			data.ID = key;
			data.Dungeon = (EncounterData.DungeonKind)(int)jsonData["dungeon"];
			data.ZoneID = (int)jsonData["zone"];
			data.StageID = (int)jsonData["stage"];

			if (!myKeyListForDungeon.ContainsKey(data.Dungeon))
			{
				myKeyListForDungeon[data.Dungeon] = new List<string>();
			}
			myKeyListForDungeon[data.Dungeon].Add(key);
		}

		data.SetData(jsonData, storedJsonData);

		Add(key, data);
		SortKeyList();

		return data;
	}

	#endregion

	public override List<string> SortKeyList()
	{
		myKeyList.Sort(Comparer);
		return myKeyList;
	}

	static int Comparer(string first, string second)
	{
		return string.Compare(first, second);
	}

	public EncounterData GetSubZoneData(EncounterData.DungeonKind dungeon, int zoneID, int stageID)
	{
		return Find(MakeKey(dungeon, zoneID, stageID));
	}

	// The first stage of the dungeon still new, or null.
	public EncounterData GetNewSubzoneData(EncounterData.DungeonKind dungeon)
	{
		if (!myKeyListForDungeon.ContainsKey(dungeon))
		{
			return null;
		}

		List<string> keyList = myKeyListForDungeon[dungeon];
		for (int i = 0; i < keyList.Count; i++)
		{
			if (myDataTable[keyList[i]].IsNew)
			{
				return myDataTable[keyList[i]];
			}
		}
		return null;
	}

	// How many zones the dungeon has: the highest zone ID among its stages.
	public int GetSubZoneNumber(EncounterData.DungeonKind dungeon)
	{
		int zoneNumber = 0;
		if (!myKeyListForDungeon.ContainsKey(dungeon))
		{
			return zoneNumber;
		}

		List<string> keyList = myKeyListForDungeon[dungeon];
		for (int i = 0; i < keyList.Count; i++)
		{
			if (myDataTable[keyList[i]].ZoneID > zoneNumber)
			{
				zoneNumber = myDataTable[keyList[i]].ZoneID;
			}
		}
		return zoneNumber;
	}

	public void StoreDataLocally()
	{
		JsonData storedList = new JsonData();
		storedList.SetJsonType(JsonType.Array);
		for (int i = 0; i < myKeyList.Count; i++)
		{
			storedList.Add(myDataTable[myKeyList[i]].ToStoredData());
		}
		PlayerPrefs.SetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SUBZONE), storedList.ToJson());
	}

	public void DeleteDataLocally()
	{
		PlayerPrefs.DeleteKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SUBZONE));
	}
}
