using System.Collections.Generic;
using LitJson;

/// <summary>
/// The quest of one stage, with the same ID as its EncounterData. Winning the battle while meeting
/// its condition clears it: a number the battle counts reaches CountCondition, or a thing happens.
/// </summary>
public class EncounterQuestData : DataObject
{
	public enum EQuestType
	{
		TUTORIAL,
		WinBattle,
		NO_SCORE,
		MARK_MONSTERS,
	}

	// What PuzzleEncountQuest counts in the battle.
	public enum CountCondKind
	{
		NONE,
		TOTAL_EXPLOSION_BOMB,
		CHAIN_EXPLOSION_BOMB,
		CREATED_BOMB_LEVEL1,
		CREATED_BOMB_LEVEL2,
		CREATED_BOMB_LEVEL3,
		TOTAL_COLLECTED_RUNE,
		DRAGON_RUNE,
		DEVIL_RUNE,
		NATURE_RUNE,
		AQUA_RUNE,
		ELEMENTAL_RUNE,
		MACHINE_RUNE,
		RACIAL_RUNE,
		LONGEST_RUNE,
		TOTAL_USED_SKILL,
	}

	public enum BoolCondKind
	{
		NONE,
		EMERGENCY_SUBSTITUTE,	// a hench stood in the team's emergency slot at the end
	}

	public EQuestType Type;
	public EncounterData.DungeonKind Dungeon;

	public string TitleID;
	public string DescriptionID;
	public string QuestGiverImage;

	public CountCondKind CountConditionKind;
	// The number to reach.
	public int CountCondition;
	public BoolCondKind BoolConditionKind;

	public bool IsOpened;
	public bool IsCleared;
	public bool HasShownDialog;

	public int RewardCoins;
	public int RewardGems;
	public int RewardXP;
	public int RewardHenchNumber;
	public string RewardFormulaID;

	public List<string> DialogIDList = new List<string>();
	public List<string> LeftSpeakerImage = new List<string>();
	public List<string> RightSpeakerImage = new List<string>();
	public List<int> SpeakerSide = new List<int>();

	public EncounterQuestData()
	{
		Type = EQuestType.WinBattle;
		Dungeon = EncounterData.DungeonKind.INVALID;
		TitleID = DescriptionID = QuestGiverImage = string.Empty;
		CountConditionKind = CountCondKind.NONE;
		CountCondition = 0;
		BoolConditionKind = BoolCondKind.NONE;
		IsOpened = IsCleared = HasShownDialog = false;
		RewardCoins = RewardGems = RewardXP = RewardHenchNumber = 0;
		RewardFormulaID = string.Empty;
	}

	public int NumOfDialogs
	{
		get { return DialogIDList.Count; }
	}

	/// <summary>
	/// Takes the player to the quest's stage.
	/// </summary>
	public void Help()
	{
		EncounterData encounter = EncounterDataTable.Singleton.Find(ID);
		if (encounter == null)
		{
			return;
		}
		EncounterQuestDataTable.Singleton.DelegateJumpTo(encounter.Dungeon, encounter.ZoneID, encounter.StageID, true);
	}

	/// <summary>
	/// Reads a row the server sends; whether the dialog was shown comes from the stored copy, or
	/// stays as loaded before.
	/// </summary>
	public void SetData(JsonData jsonData, JsonData storedJsonData)
	{
		if (storedJsonData != null)
		{
			HasShownDialog = (bool)storedJsonData["hasShownDialog"];
		}

		Type = (EQuestType)System.Enum.Parse(typeof(EQuestType), (string)jsonData["type"]);
		Dungeon = (EncounterData.DungeonKind)(int)jsonData["dungeon"];

		TitleID = (string)jsonData["titleId"];
		DescriptionID = (string)jsonData["descriptionId"];
		QuestGiverImage = (string)jsonData["questGiverImage"];

		CountConditionKind = (CountCondKind)System.Enum.Parse(typeof(CountCondKind), (string)jsonData["countCondKind"]);
		CountCondition = (int)jsonData["countCond"];
		BoolConditionKind = (BoolCondKind)System.Enum.Parse(typeof(BoolCondKind), (string)jsonData["boolCondKind"]);

		IsOpened = (bool)jsonData["isOpened"];
		IsCleared = (bool)jsonData["isCleared"];

		RewardCoins = (int)jsonData["rewardCoin"];
		RewardGems = (int)jsonData["rewardGem"];
		RewardXP = (int)jsonData["rewardExp"];
		RewardHenchNumber = (int)jsonData["rewardHenchNumber"];
		RewardFormulaID = (string)jsonData["rewardFormulaId"];

		QuestData.LoadDialog(jsonData, DialogIDList, LeftSpeakerImage, RightSpeakerImage, SpeakerSide);
	}

	public JsonData ToStoredData()
	{
		JsonData stored = new JsonData();
		stored["id"] = ID;
		stored["hasShownDialog"] = HasShownDialog;
		return stored;
	}
}
