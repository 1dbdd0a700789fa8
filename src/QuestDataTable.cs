/*
 * Keeps the quests keyed by id, each loaded from a server row together with its stored copy, and
 * re-sorts the key list after every load. It also holds the navigation callbacks that
 * QuestData.Help calls to lead the player to a goal, which the screens fill in. It filters opened,
 * tutorial and ready-to-reward quests. Per-quest stored state is saved to PlayerPrefs as one JSON
 * array under the quest parameter name.
 */
using System.Collections.Generic;
using JaltaTo;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's quests, and the ways the screen offers to lead the player to a quest's goal.
/// </summary>
public class QuestDataTable : DataTable<string, QuestData>, ILoadDataForJson
{
	public delegate void JumpTo(bool toOpenUI);
	public delegate void PointPath(EncounterData.DungeonKind dungeon, int subZoneID);

	static QuestDataTable mySingleton;

	/// <summary>
	/// These stay null until a screen assigns them, and QuestData.Help invokes them without
	/// checking.
	/// </summary>
	public PointPath DelegatePointPath;
	public JumpTo DelegateJumpToTown;
	public JumpTo DelegateJumpToHenchCampus;
	// By window name, e.g. "UITeam".
	public Dictionary<string, JumpTo> DelegateJumpToUI = new Dictionary<string, JumpTo>();

	public QuestDataTable()
	{
		mySingleton = this;
	}

	public static QuestDataTable Singleton
	{
		get { return mySingleton; }
	}

	~QuestDataTable()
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
		return ((string)jsonData["id"]).Equals((string)storedJsonData["id"]);
	}

	public virtual DataObject LoadData(JsonData jsonData, JsonData storedJsonData = null)
	{
		string id = (string)jsonData["id"];
		QuestData data = Find(id);
		if (data == null)
		{
			data = new QuestData();
			data.ID = id;
		}

		// SetData reads the client-only flags IsNew and HasShownDialog from storedJsonData when it
		// is given, and otherwise keeps the values already on a reused object.
		data.SetData(jsonData, storedJsonData);

		Add(id, data);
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

	// Opened and not yet cleared, in ID order.
	public List<QuestData> GetOpenedQuests(bool excludeTutorial)
	{
		return GetAll().FindAll(delegate(QuestData quest)
		{
			// An opened, uncleared tutorial quest passes when excludeTutorial is false, as
			// CheckQuests asks, and is dropped when it is true, as ProcessQuest asks.
			return quest.IsOpened && !quest.IsCleared && !(excludeTutorial && quest.IsTutorial);
		});
	}

	public List<QuestData> GetOpenedTutorialQuests(bool excludeInteractive = true)
	{
		return GetAll().FindAll(delegate(QuestData quest)
		{
			return quest.IsTutorial && quest.IsOpened && !quest.IsCleared && !(excludeInteractive && quest.IsInteractiveTutorial);
		});
	}

	public List<QuestData> GetOpenedInteractiveTutorialQuests()
	{
		return GetAll().FindAll(delegate(QuestData quest)
		{
			return quest.IsTutorial && quest.IsInteractiveTutorial && quest.IsOpened && !quest.IsCleared;
		});
	}

	// Cleared tutorial quests whose reward has not been taken.
	public List<QuestData> GetReadyRewardTutorialQuest(bool excludeInteractive)
	{
		return GetAll().FindAll(delegate(QuestData quest)
		{
			return quest.IsTutorial && quest.IsCleared && !quest.GetReward && !(excludeInteractive && quest.IsInteractiveTutorial);
		});
	}

	public void StoreDataLocally()
	{
		JsonData storedList = new JsonData();
		storedList.SetJsonType(JsonType.Array);
		for (int i = 0; i < myKeyList.Count; i++)
		{
			// Only the fields ToStoredData writes are saved: id, isOpened, isNew and
			// hasShownDialog.
			storedList.Add(myDataTable[myKeyList[i]].ToStoredData());
		}
		PlayerPrefs.SetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_QUEST), storedList.ToJson());
	}

	public void DeleteDataLocally()
	{
		PlayerPrefs.DeleteKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_QUEST));
	}
}
