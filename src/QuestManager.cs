using System;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;

/// <summary>
/// Moves the quests on. CheckQuests tells the server what the player has done that an open quest
/// waits for; ProcessQuest then leads the player through the quest flow: first the rewards ready,
/// then the dialog and information of the new quests, then the unlocks of new stages.
/// </summary>
public class QuestManager : NetworkCaller
{
	public delegate void ProcessQuestDelegate();
	public delegate void UnlockEPDelegate(EncounterData.DungeonKind dungeon, int subzoneID, int epID);
	public delegate void UnlockSEPDelegate(int subzoneID, int epID);

	static QuestManager mySingleton;
	static ProcessQuestDelegate myProcessQuestDelegate;

	public UnlockEPDelegate DelegateUnlockEP;
	public UnlockSEPDelegate DelegateUnlockSEP;

	// The quest whose dialog or information window is to show.
	public QuestData QuestDataForDialog;
	public QuestData QuestDataForInfo;
	public EncounterQuestData EQuestDataForDialog;

	// Cleared quests whose reward the reward window is to give, first first.
	public List<QuestData> QuestListForReward = new List<QuestData>();

	public static QuestManager Singleton
	{
		get
		{
			if (mySingleton == null)
			{
				mySingleton = new QuestManager();
			}
			return mySingleton;
		}
	}

	#region Checking quests

	/// <summary>
	/// Something the player has done, named by the server function that did it, e.g.
	/// FUNC_ID.FN_ID_REQUEST_FUSERESULT.ToString(); param is what it was done with or on. A count
	/// condition of that name counts each hench or friend in param, a bool condition takes param
	/// when it is a bool.
	/// </summary>
	public static void CheckQuests(string actionName, object param, bool isCountCondition = true)
	{
		if (isCountCondition)
		{
			if (!Enum.IsDefined(typeof(QuestData.CountCondKind), actionName))
			{
				return;
			}
			CheckQuests(QuestData.DestCondKind.NONE, string.Empty, (QuestData.CountCondKind)Enum.Parse(typeof(QuestData.CountCondKind), actionName), QuestData.BoolCondKind.NONE, string.Empty, param);
		}
		else
		{
			if (!Enum.IsDefined(typeof(QuestData.BoolCondKind), actionName))
			{
				return;
			}
			CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.NONE, (QuestData.BoolCondKind)Enum.Parse(typeof(QuestData.BoolCondKind), actionName), string.Empty, param);
		}
	}

	/// <summary>
	/// Sends CHECK_QUEST for every open quest whose goal this is: the place dest of the kind
	/// destKind (for QUEST_CLEAR, the encounter quest clearedEQ), or the thing countKind or boolKind
	/// done. A count never goes past what the quest still needs.
	/// </summary>
	public static void CheckQuests(QuestData.DestCondKind destKind, string dest, QuestData.CountCondKind countKind, QuestData.BoolCondKind boolKind, string clearedEQ, object param = null)
	{
		if (QuestDataTable.Singleton == null)
		{
			return;
		}

		int number = CountOf(param);
		bool boolValue = (param is bool) ? (bool)param : true;

		List<QuestData> openedQuests = QuestDataTable.Singleton.GetOpenedQuests(false);
		for (int i = 0; i < openedQuests.Count; i++)
		{
			QuestData quest = openedQuests[i];
			bool isMet = false;
			int count = 0;

			if (destKind != QuestData.DestCondKind.NONE && quest.DestConditionKind == destKind)
			{
				isMet = (destKind == QuestData.DestCondKind.QUEST_CLEAR) ? quest.EncounterQuestCondition.Equals(clearedEQ) : quest.DestCondition.Equals(dest);
			}
			if (countKind != QuestData.CountCondKind.NONE && quest.CountConditionKind == countKind && quest.CountCondition > 0 && number > 0)
			{
				isMet = true;
				count = Math.Min(number, quest.CountCondition);
			}
			if (boolKind != QuestData.BoolCondKind.NONE && quest.BoolConditionKind == boolKind && boolValue)
			{
				isMet = true;
			}

			if (isMet)
			{
				ClientNetwork.CHECK_QUEST(Singleton, quest, dest, count, boolValue, clearedEQ);
			}
		}
	}

	// An array counts each element, a bool once when true, anything else once.
	static int CountOf(object param)
	{
		if (param is bool)
		{
			return (bool)param ? 1 : 0;
		}
		if (param is ICollection)
		{
			return ((ICollection)param).Count;
		}
		return 1;
	}

	public static int ExamCountCondition(EncounterQuestData quest, Dictionary<EncounterQuestData.CountCondKind, int> countReqData)
	{
		if (quest == null || !countReqData.ContainsKey(quest.CountConditionKind))
		{
			return 0;
		}
		return countReqData[quest.CountConditionKind];
	}

	public static bool ExamBoolCondition(EncounterQuestData quest, Dictionary<EncounterQuestData.BoolCondKind, bool> boolReqData)
	{
		if (quest == null || !boolReqData.ContainsKey(quest.BoolConditionKind))
		{
			return false;
		}
		return boolReqData[quest.BoolConditionKind];
	}

	#endregion

	#region Quest flow

	/// <summary>
	/// Opens the next window of the quest flow, if any, and otherwise plays the unlock of a new
	/// stage and updates the sidebar. Each window calls this again when it closes.
	/// </summary>
	public static void ProcessQuest()
	{
		QuestManager manager = Singleton;
		if (QuestDataTable.Singleton == null)
		{
			return;
		}

		// Quests the server has cleared come first; tutorial quests are rewarded by the tutorial.
		List<QuestData> all = QuestDataTable.Singleton.GetAll();
		for (int i = 0; i < all.Count; i++)
		{
			if (all[i].IsCleared && !all[i].GetReward && !all[i].IsTutorial && !manager.QuestListForReward.Contains(all[i]))
			{
				manager.QuestListForReward.Add(all[i]);
			}
		}
		if (manager.QuestListForReward.Count > 0)
		{
			UIWindow.GetUIWindowWithName("UIQuestReward").Open();
			return;
		}

		manager.EQuestDataForDialog = null;
		manager.QuestDataForDialog = manager.QuestDataForInfo = null;

		List<QuestData> openedQuests = QuestDataTable.Singleton.GetOpenedQuests(true);
		for (int i = 0; i < openedQuests.Count; i++)
		{
			if (openedQuests[i].HasShownDialog)
			{
				continue;
			}

			if (openedQuests[i].NumOfDialogs > 0)
			{
				manager.QuestDataForDialog = openedQuests[i];
				UIWindow.GetUIWindowWithName("UIQuestDialog").Open();
			}
			else
			{
				openedQuests[i].HasShownDialog = true;
				manager.QuestDataForInfo = openedQuests[i];
				UIWindow.GetUIWindowWithName("UIQuestInfo").Open();
			}
			return;
		}

		if (ScreenManager.Singleton != null)
		{
			EncounterData inProgress = EncounterDataTable.Singleton.SubzoneInProgress;
			// A stage outside the dungeons, as the first tutorial's, has no unlock to play.
			if (manager.DelegateUnlockEP != null && inProgress != null && inProgress.IsNew && inProgress.Dungeon != EncounterData.DungeonKind.INVALID)
			{
				manager.DelegateUnlockEP(inProgress.Dungeon, inProgress.ZoneID, inProgress.StageID);
			}

			List<SpecialEncounterData> specialInProgress = SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList;
			if (manager.DelegateUnlockSEP != null && specialInProgress.Count > 0)
			{
				manager.DelegateUnlockSEP(specialInProgress[0].ZoneID, specialInProgress[0].StageID);
			}
		}

		UpdateSidebar();
	}

	/// <summary>
	/// Before a stage is played, opens the dialog of its quest the first time. Returns whether the
	/// quest takes the flow over; the quest information then opens the friend picker. When
	/// toOpenDialog is false, only tells whether it would.
	/// </summary>
	public static bool ProcessEncounterQuest(string encounterID, bool toOpenDialog)
	{
		EncounterQuestData quest = (EncounterQuestDataTable.Singleton != null) ? EncounterQuestDataTable.Singleton.Find(encounterID) : null;
		if (quest == null || quest.IsCleared || quest.HasShownDialog || quest.NumOfDialogs <= 0)
		{
			return false;
		}

		if (toOpenDialog)
		{
			Singleton.QuestDataForDialog = Singleton.QuestDataForInfo = null;
			Singleton.EQuestDataForDialog = quest;
			UIWindow.GetUIWindowWithName("UIQuestDialog").Open();
		}
		return true;
	}

	// Takes the next quest from the reward list, or null.
	public QuestData GetQuestForReward()
	{
		if (QuestListForReward.Count == 0)
		{
			return null;
		}

		QuestData quest = QuestListForReward[0];
		QuestListForReward.RemoveAt(0);
		return quest;
	}

	/// <summary>
	/// A tutorial has reached its end: its quest counts as cleared and is rewarded next.
	/// </summary>
	public void UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(QuestData quest)
	{
		quest.IsCleared = true;
		QuestListForReward.Remove(quest);
		QuestListForReward.Insert(0, quest);
	}

	#endregion

	#region Sidebar

	public static void SetProcessQuestDelegate(ProcessQuestDelegate onProcessQuest)
	{
		myProcessQuestDelegate += onProcessQuest;
	}

	public static void RemoveProcessQuestDelegate(ProcessQuestDelegate onProcessQuest)
	{
		myProcessQuestDelegate -= onProcessQuest;
	}

	// Tells whoever shows the quests that they have changed.
	public static void UpdateSidebar()
	{
		if (myProcessQuestDelegate != null)
		{
			myProcessQuestDelegate();
		}
	}

	#endregion

	#region NetworkCaller

	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		if (funcID != FUNC_ID.FN_ID_CHECK_QUEST)
		{
			return;
		}

		// A quest comes back only when the check has cleared it.
		QuestData quest = param as QuestData;
		if (quest != null && !quest.IsTutorial && !QuestListForReward.Contains(quest))
		{
			QuestListForReward.Add(quest);
		}
		UpdateSidebar();
	}

	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		ZENTATROLogger.Log("Failed to check quest: " + resultCode, ZENTATROLogger.LEVEL.WARNING);
	}

	#endregion
}
