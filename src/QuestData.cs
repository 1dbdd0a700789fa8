using System.Collections.Generic;
using LitJson;

/// <summary>
/// A quest of the quest log. Its goal is a place to reach (DestCondKind), a number of things to do
/// (CountCondKind) or something to do once (BoolCondKind); the server says when it is cleared.
/// </summary>
public class QuestData : DataObject
{
	public enum QuestType
	{
		NONE,
		Level,	// reach a player level
	}

	public enum DestCondKind
	{
		NONE,
		SUB_ZONE,	// DestCondition is the dungeon and two-digit zone, e.g. "203"
		Window,		// DestCondition is the window where the goal is done, e.g. "UIFriends"
		QUEST_CLEAR,	// clear the encounter quest EncounterQuestCondition
	}

	/// <summary>
	/// Besides the henchs gathered, the things counted are the server functions that do them, named
	/// as QuestManager.CheckQuests is told of them.
	/// </summary>
	public enum CountCondKind
	{
		NONE,
		GATHER_HENCH,
		FN_ID_REQUEST_RANDOMMIXRESULT,
		FN_ID_REQUEST_FORMULAMIXRESULT,
		FN_ID_REQUEST_EVOLVERESULT,
		FN_ID_REQUEST_FUSERESULT,
		FN_ID_EDIT_TEAM,
		FN_ID_REQUEST_TOFRIEND,
		FN_ID_START_WORLDBOSS_BATTLE,
		FN_ID_PURCHASE_ITEM_RELIANCE,
	}

	public enum BoolCondKind
	{
		NONE,
		FN_ID_INVITE_FRIEND,
		FN_ID_REQUEST_PVPRESULT,
	}

	public QuestType Type;
	public bool IsTutorial;
	// A tutorial started when its window opens, not one of the main tutorial's chain.
	public bool IsInteractiveTutorial;
	public bool IsStoryQuest;

	public string TitleID;
	public string DescriptionID;
	public string TargetIcon;
	public string QuestGiverImage;

	public DestCondKind DestConditionKind;
	public string DestCondition;
	public CountCondKind CountConditionKind;
	// How many are still to do, out of MaxCountCondition.
	public int CountCondition;
	public int MaxCountCondition;
	public BoolCondKind BoolConditionKind;
	public bool BoolCondition;
	public string EncounterQuestCondition;

	public bool IsOpened;
	public bool IsCleared;
	public bool GetReward;
	public bool IsNew;
	public bool HasShownDialog;

	public int RewardCoins;
	public int RewardGems;
	public int RewardXP;
	public string RewardHenchID;
	public int RewardHenchNumber;
	public string RewardFormulaID;

	// One entry per line of the quest's dialog; SpeakerSide 1 speaks from the right.
	public List<string> DialogIDList = new List<string>();
	public List<string> LeftSpeakerImage = new List<string>();
	public List<string> RightSpeakerImage = new List<string>();
	public List<int> SpeakerSide = new List<int>();

	public QuestData()
	{
		Type = QuestType.NONE;
		IsTutorial = IsInteractiveTutorial = IsStoryQuest = false;
		TitleID = DescriptionID = TargetIcon = QuestGiverImage = string.Empty;
		DestConditionKind = DestCondKind.NONE;
		DestCondition = EncounterQuestCondition = string.Empty;
		CountConditionKind = CountCondKind.NONE;
		CountCondition = MaxCountCondition = 0;
		BoolConditionKind = BoolCondKind.NONE;
		BoolCondition = false;
		IsOpened = IsCleared = GetReward = IsNew = HasShownDialog = false;
		RewardCoins = RewardGems = RewardXP = RewardHenchNumber = 0;
		RewardHenchID = RewardFormulaID = string.Empty;
	}

	public int NumOfDialogs
	{
		get { return DialogIDList.Count; }
	}

	/// <summary>
	/// Shows the player the way to the quest's goal.
	/// </summary>
	public void Help()
	{
		QuestDataTable table = QuestDataTable.Singleton;

		if (DestConditionKind == DestCondKind.SUB_ZONE)
		{
			int destination = int.Parse(DestCondition);
			table.DelegatePointPath((EncounterData.DungeonKind)(destination / 100), destination % 100);
		}
		else if (DestConditionKind == DestCondKind.QUEST_CLEAR && EncounterDataTable.Singleton.Find(EncounterQuestCondition) != null)
		{
			EncounterData encounter = EncounterDataTable.Singleton.Find(EncounterQuestCondition);
			table.DelegatePointPath(encounter.Dungeon, encounter.ZoneID);
		}
		else if (DestConditionKind == DestCondKind.Window && table.DelegateJumpToUI.ContainsKey(DestCondition))
		{
			table.DelegateJumpToUI[DestCondition](true);
		}
		else if (Type == QuestType.Level && EncounterDataTable.Singleton.SubzoneInProgress != null)
		{
			// Levels are won in battle, at the furthest stage reached.
			EncounterData encounter = EncounterDataTable.Singleton.SubzoneInProgress;
			table.DelegatePointPath(encounter.Dungeon, encounter.ZoneID);
		}
		else if (CountConditionKind == CountCondKind.GATHER_HENCH)
		{
			table.DelegateJumpToHenchCampus(false);
		}
		else
		{
			table.DelegateJumpToTown(false);
		}
	}

	/// <summary>
	/// Reads a row the server sends. Whether the quest is still new and whether its dialog was
	/// shown are the client's own: they come from the stored copy, or stay as loaded before. A
	/// quest opened since then starts over.
	/// </summary>
	public void SetData(JsonData jsonData, JsonData storedJsonData)
	{
		bool wasOpened = IsOpened;
		bool wasNew = IsNew;
		if (storedJsonData != null)
		{
			wasOpened = (bool)storedJsonData["isOpened"];
			wasNew = (bool)storedJsonData["isNew"];
			HasShownDialog = (bool)storedJsonData["hasShownDialog"];
		}

		Type = (QuestType)System.Enum.Parse(typeof(QuestType), (string)jsonData["type"]);
		IsTutorial = (bool)jsonData["isTutorial"];
		IsInteractiveTutorial = (bool)jsonData["isInteractive"];
		IsStoryQuest = (bool)jsonData["isStoryQuest"];

		TitleID = (string)jsonData["titleId"];
		DescriptionID = (string)jsonData["descriptionId"];
		TargetIcon = (string)jsonData["targetIcon"];
		QuestGiverImage = (string)jsonData["questGiverImage"];

		DestConditionKind = (DestCondKind)System.Enum.Parse(typeof(DestCondKind), (string)jsonData["destCondKind"]);
		DestCondition = (string)jsonData["destCond"];
		CountConditionKind = (CountCondKind)System.Enum.Parse(typeof(CountCondKind), (string)jsonData["countCondKind"]);
		CountCondition = (int)jsonData["countCond"];
		MaxCountCondition = (int)jsonData["maxCountCond"];
		BoolConditionKind = (BoolCondKind)System.Enum.Parse(typeof(BoolCondKind), (string)jsonData["boolCondKind"]);
		BoolCondition = (bool)jsonData["boolCond"];
		EncounterQuestCondition = (string)jsonData["equestCond"];

		IsOpened = (bool)jsonData["isOpened"];
		IsCleared = (bool)jsonData["isCleared"];
		GetReward = (bool)jsonData["getReward"];
		IsNew = (bool)jsonData["isNew"] && (!wasOpened || wasNew);
		if (!wasOpened)
		{
			HasShownDialog = false;
		}

		RewardCoins = (int)jsonData["rewardCoin"];
		RewardGems = (int)jsonData["rewardGem"];
		RewardXP = (int)jsonData["rewardExp"];
		RewardHenchID = (string)jsonData["rewardHenchId"];
		RewardHenchNumber = (int)jsonData["rewardHenchNumber"];
		RewardFormulaID = (string)jsonData["rewardFormulaId"];

		LoadDialog(jsonData, DialogIDList, LeftSpeakerImage, RightSpeakerImage, SpeakerSide);
	}

	/// <summary>
	/// Reads the dialog arrays dialogId, leftSpeakerImage, rightSpeakerImage and speakerSide.
	/// </summary>
	public static void LoadDialog(JsonData jsonData, List<string> dialogIDList, List<string> leftSpeakerImage, List<string> rightSpeakerImage, List<int> speakerSide)
	{
		dialogIDList.Clear();
		leftSpeakerImage.Clear();
		rightSpeakerImage.Clear();
		speakerSide.Clear();
		for (int i = 0; i < jsonData["dialogId"].Count; i++)
		{
			dialogIDList.Add((string)jsonData["dialogId"][i]);
			leftSpeakerImage.Add((string)jsonData["leftSpeakerImage"][i]);
			rightSpeakerImage.Add((string)jsonData["rightSpeakerImage"][i]);
			speakerSide.Add((int)jsonData["speakerSide"][i]);
		}
	}

	public JsonData ToStoredData()
	{
		JsonData stored = new JsonData();
		stored["id"] = ID;
		stored["isOpened"] = IsOpened;
		stored["isNew"] = IsNew;
		stored["hasShownDialog"] = HasShownDialog;
		return stored;
	}
}
