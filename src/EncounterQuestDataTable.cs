/*
 * Holds the stage quests keyed by quest id, loads server rows merged with the copy kept on the
 * device, and picks the quests the screen may offer. GetQuestsForDungeon looks up each quest's
 * stage in EncounterDataTable under the same id, so quests whose stage is not loaded are never
 * offered. StoreDataLocally saves only what the client decides itself.
 */
using System.Collections.Generic;
using JaltaTo;
using LitJson;
using UnityEngine;

/// <summary>
/// The quests of the stages, and the way the screen offers to take the player to a stage.
/// </summary>
public class EncounterQuestDataTable : DataTable<string, EncounterQuestData>, ILoadDataForJson
{
	/// <summary>
	/// EncounterQuestData.Help calls this with the stage's dungeon, zone and stage and playUnlock
	/// true; the field stays null until something assigns it.
	/// </summary>
	public delegate void JumpTo(EncounterData.DungeonKind dungeon, int subZoneID, int epID, bool playUnlock);

	static EncounterQuestDataTable mySingleton;

	public JumpTo DelegateJumpTo;

	public EncounterQuestDataTable()
	{
		mySingleton = this;
	}

	public static EncounterQuestDataTable Singleton
	{
		get { return mySingleton; }
	}

	~EncounterQuestDataTable()
	{
		Clear();
		if (mySingleton == this)
		{
			mySingleton = null;
		}
	}

	#region ILoadDataForJson implementation

	public bool IsForSameData(JsonData jsonData, JsonData storedJsonData)
	{
		// Both rows carry the quest id itself, whereas EncounterDataTable builds its key from
		// dungeon, zone and stage.
		return ((string)jsonData["id"]).Equals((string)storedJsonData["id"]);
	}

	public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
	{
		string id = (string)jsonData["id"];
		// An existing quest is refreshed in place; with no stored row, SetData keeps its earlier
		// HasShownDialog.
		EncounterQuestData data = Find(id);
		if (data == null)
		{
			data = new EncounterQuestData();
			data.ID = id;
		}

		data.SetData(jsonData, storedJsonData);

		Add(id, data);
		// Sorting after every row keeps myKeyList in string order, which StoreDataLocally writes
		// in.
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

	// Opened tutorial quests not cleared yet, in ID order.
	public List<EncounterQuestData> GetOpenedTutorialQuests()
	{
		return GetAll().FindAll(delegate(EncounterQuestData quest)
		{
			return quest.Type == EncounterQuestData.EQuestType.TUTORIAL && quest.IsOpened && !quest.IsCleared;
		});
	}

	/// <summary>
	/// The quests of the dungeon not cleared yet. IsRepeatable also takes those of stages already
	/// won, which can be played again.
	/// </summary>
	public EncounterQuestData[] GetQuestsForDungeon(EncounterData.DungeonKind dungeon, bool IsRepeatable = false)
	{
		return GetQuestsForDungeon(dungeon, 0, IsRepeatable);
	}

	// zoneID 0 takes every zone.
	public EncounterQuestData[] GetQuestsForDungeon(EncounterData.DungeonKind dungeon, int zoneID, bool IsRepeatable = false)
	{
		List<EncounterQuestData> resultList = new List<EncounterQuestData>();
		List<EncounterQuestData> all = GetAll();
		for (int i = 0; i < all.Count; i++)
		{
			EncounterData encounter = EncounterDataTable.Singleton.Find(all[i].ID);
			if (encounter == null || encounter.Dungeon != dungeon || all[i].IsCleared)
			{
				continue;
			}
			// With zoneID 2 and IsRepeatable false, a quest whose stage is in zone 3, or whose
			// stage is already cleared, is skipped.
			if ((zoneID != 0 && encounter.ZoneID != zoneID) || (!IsRepeatable && encounter.IsCleared))
			{
				continue;
			}
			resultList.Add(all[i]);
		}
		return resultList.ToArray();
	}

	public void StoreDataLocally()
	{
		JsonData storedList = new JsonData();
		storedList.SetJsonType(JsonType.Array);
		for (int i = 0; i < myKeyList.Count; i++)
		{
			storedList.Add(myDataTable[myKeyList[i]].ToStoredData());
		}
		// Each entry holds only id and hasShownDialog, which come back to LoadData as
		// storedJsonData.
		PlayerPrefs.SetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_EQUEST), storedList.ToJson());
	}

	public void DeleteDataLocally()
	{
		PlayerPrefs.DeleteKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_EQUEST));
	}
}
