/*
 * Runs the tutorial state machine from one shared instance. It waits for network data to load,
 * collects the opened tutorial quests and encounter quests and, if either list is non-empty,
 * registers the state groups from the setter components on this GameObject with FSMManager and
 * starts in the empty state. While initialized and in progress, each frame runs the current state
 * and advances two timers. ProcessTutorial picks the next tutorial by building a state name from
 * the first quest ID, handing out pending rewards first. UI, network, scene and gameplay callbacks
 * are forwarded to FSMManager as events for the current state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FiniteStateMachine;

public class MainTutorialManager : MonoBehaviour, JaltaTo.NetworkCaller, FSMClient
{
    #region State Members
    TypedFiniteState myCurrentState = null;
    TypedFiniteState myPreviousState = null;

    /// <summary>
    /// Both timers grow by the frame delta in Update only while a tutorial runs; otherwise they
    /// change only through the PassedTime and PassedTime1 setters.
    /// </summary>
    float myPassedTime = 0f;
    float myPassedTime1 = 0f;
    #endregion  // state members

    #region Parameter Members
    public bool BoolParam = false;
    public string StringParam = string.Empty;
    public System.Object ObjectParam = null;
    #endregion  // Parameter Members

    #region Instance Members
    /// <summary>
    /// Claimed by the first instance to run Start and cleared in OnDestroy; later instances remove
    /// their own component.
    /// </summary>
    static MainTutorialManager mySingleton = null;

    public bool Initialized = false;
    public bool IsTutorialInProgress = false;
    public string CurrentStateName = string.Empty;
    /// <summary>
    /// Set just before OnOpenUI enters an interactive tutorial state; while true, OnOpenUI returns
    /// false at once and forwards nothing to FSMManager.
    /// </summary>
    public bool IsStartingInterativeTutorial = false;

    /// <summary>
    /// Index 0 of each list is the current quest; OnOpenUI inserts an interactive quest at the
    /// front to make it current.
    /// </summary>
    List<QuestData> myTutorialQuest = new List<QuestData>();
    List<EncounterQuestData> myTutorialEQuest = new List<EncounterQuestData>();
	/// <summary>
	/// While the current tutorial quest ID is one of these, IsOkToUseAndroidBackButton allows the
	/// back button.
	/// </summary>
	List<string> myBackButtonAllowedTutorialIDs = new List<string> {"1005", "1007", "1010", "1013"};
    /// <summary>
    /// Keyed by UIWindow.name; opening a listed window can start the interactive tutorial with the
    /// mapped quest ID.
    /// </summary>
    Dictionary<string, string> myUINameToInteractiveTutorialID = new Dictionary<string, string> {
        {"UIFriends", "1501"},
        {"UIStore", "1502"},
        {"UIRandomMix", "1503"},
        {"UITeam", "1504"},
        {"UIArena", "1505"},
        {"UIFormulaMix", "1506"},
        {"SPECIAL", "1507"}
    };
    #endregion  // instance members

    #region FSMCLient i-face
    public TypedFiniteState CurrentState
    {
        get { return myCurrentState; }
        set { myCurrentState = value; }
    }
    public TypedFiniteState PreviousState
    {
        get { return myPreviousState; }
        set { myPreviousState = value; }
    }

    public float PassedTime {
        get { return myPassedTime; }
        set { myPassedTime = value; }
    }
    public float PassedTime1 {
        get { return myPassedTime1; }
        set { myPassedTime1 = value; }
    }
    #endregion  // FSMClient i-face

    static public MainTutorialManager Singleton
    {
        get { return mySingleton; }
    }

    #region Dungeon Play related

    public string CurrentTutorialQuestID {
        get {
            // An empty list gives an empty ID, which CurrentTutorialQuest then passes on to Find.
            if (myTutorialQuest.Count == 0)   return string.Empty;

            return myTutorialQuest[0].ID;
        }
    }

    public QuestData CurrentTutorialQuest {
        get { return QuestDataTable.Singleton.Find(CurrentTutorialQuestID); }
    }

    public string CurrentTutorialEQuestID {
        get {
            if (myTutorialEQuest.Count == 0)   return string.Empty;

            return myTutorialEQuest[0].ID;
        }
    }

    public EncounterQuestData CurrentTutorialEQuest {
        get { return EncounterQuestDataTable.Singleton.Find(CurrentTutorialEQuestID); }
    }

    public EncounterData CurrentTutorialEncounter {
        // Looked up with the encounter quest ID, so an encounter and its encounter quest share one
        // ID.
        get { return EncounterDataTable.Singleton.Find(CurrentTutorialEQuestID); }
    }
    #endregion  // Dugeon Play related

    #region Unity Methods

    void Start()
    {
        // for singleton
        if (mySingleton != null)
        {
            // Destroys only this component, not its GameObject, and skips loading so the first
            // instance stays in charge.
            Destroy(this);
            return;
        }
        mySingleton = this;

        // Update does nothing until WaitForLoadData sets Initialized, so the null states are never
        // executed before the FSM is set up.
        myCurrentState = myPreviousState = null;

        StartCoroutine(WaitForLoadData());
    }

    /// <summary>
    /// Polls every 0.01 seconds, first until NetworkComm exists and then until it has finished
    /// loading, so the quest tables are queried only on complete data.
    /// </summary>
    IEnumerator WaitForLoadData() {
        // 비동기 데이터 로딩을 기다림
        while (NetworkComm.Singleton == null) {
            yield return new WaitForSeconds(0.01f);
        }
        while (NetworkComm.Singleton.IsCompletedToLoad == false) {
            yield return new WaitForSeconds(0.01f);
        }

        myTutorialQuest = QuestDataTable.Singleton.GetOpenedTutorialQuests(false);
        myTutorialEQuest = EncounterQuestDataTable.Singleton.GetOpenedTutorialQuests();

        if (myTutorialQuest.Count > 0 || myTutorialEQuest.Count > 0) {
            IsTutorialInProgress = true;
            RunFSMManager();
        } else {
            // With no tutorial quests the component is disabled; ProcessTutorial re-enables it
            // once quests open. Initialized is still set below in both cases.
            this.enabled = false;
        }

        Initialized = true;
    }

    void OnDestroy()
    {
        if (mySingleton != this)
        {
            // This GameObject is not singleton.
            return;
        }

        // reset singleton
        mySingleton = null;

        // Clearing the flags here makes any later Update on this component return early.
        IsTutorialInProgress = Initialized = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The early return also stops the timers from advancing while no tutorial runs.
        if (Initialized == false || IsTutorialInProgress == false)   return;

        FSMManager.Singleton.ExecuteState(this);

        myPassedTime += Time.deltaTime;
        myPassedTime1 += Time.deltaTime;
    }

    void CheckQuestsAndEQuests() {
        // Replaces both lists with fresh table results, dropping any interactive quest OnOpenUI
        // had pushed to the front.
        myTutorialEQuest = EncounterQuestDataTable.Singleton.GetOpenedTutorialQuests();
        myTutorialQuest = QuestDataTable.Singleton.GetOpenedTutorialQuests(false);
    }
    #endregion

    #region Main Logic methods

    /// <summary>
    /// Refreshes the quest lists, re-enables the manager if new quests opened, and does nothing
    /// else while a non-empty state runs. From the empty state it first offers a pending reward,
    /// then enters the start state of the first opened tutorial quest, or ends the main tutorial
    /// when none is left.
    /// </summary>
    public void ProcessTutorial() {
        CheckQuestsAndEQuests();

        if (!this.enabled) {
            if (myTutorialQuest.Count > 0 || myTutorialEQuest.Count > 0) {
                this.enabled = true;
                IsTutorialInProgress = true;
                RunFSMManager();
            } else {
                return;
            }
        }

        if (!Initialized) {
            ZENTATROLogger.Log("Need to be initialized, first", ZENTATROLogger.LEVEL.WARNING);
            return;
        }

        if (CurrentState.GetType() != typeof(EmptyState)) {
            // Because && binds tighter than ||, the empty encounter-quest-ID test guards only the
            // 1005 comparison; the 1007, 1010 and 1013 start states call ProcessQuest regardless.
            if (string.IsNullOrEmpty(CurrentTutorialEQuestID) &&
                CurrentState.GetType() == typeof(Tutorial_1005.Tutorial_1005_Start) ||
                CurrentState.GetType() == typeof(Tutorial_1007.Tutorial_1007_Start) ||
                CurrentState.GetType() == typeof(Tutorial_1010.Tutorial_1010_Start) ||
                CurrentState.GetType() == typeof(Tutorial_1013.Tutorial_1013_Start))
            {
                QuestManager.ProcessQuest();
            }

            return;
        }

		// Reached only in the empty state; with both lists empty the manager switches itself off.
		if (myTutorialQuest.Count > 0 || myTutorialEQuest.Count > 0) {
			IsTutorialInProgress = true;
		} else {
			IsTutorialInProgress = false;
			this.enabled = false;
			return;
		}

        // The list now holds ready-to-reward tutorial quests; if the first is cleared but
        // unrewarded, it is queued and the reward window opens instead of a state starting.
        myTutorialQuest = QuestDataTable.Singleton.GetReadyRewardTutorialQuest(true);
		if (CurrentTutorialQuest != null && CurrentTutorialQuest.IsCleared && CurrentTutorialQuest.GetReward == false) {
			QuestManager.Singleton.QuestListForReward.AddRange(new List<QuestData>{CurrentTutorialQuest});
			UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
			return;
		}

		// The list is replaced again, so the ID used below comes from the opened tutorial quests,
		// not the reward list.
		myTutorialQuest = QuestDataTable.Singleton.GetOpenedTutorialQuests(true);
		
		ZENTATROLogger.Log("Trying to process tutorial with ID: " + CurrentTutorialQuestID);
		// Ends the main tutorial when no quest ID is left or the current encounter's dungeon is
		// INVALID; progress then stays true only while interactive tutorial quests are open.
		if (string.IsNullOrEmpty(CurrentTutorialQuestID) || 
            (CurrentTutorialEncounter != null && CurrentTutorialEncounter.Dungeon == EncounterData.DungeonKind.INVALID))
		{
            ZENTATROLogger.Log("No more tutorial for now");
            CloseTutorialUIs();
			IsTutorialInProgress = QuestDataTable.Singleton.GetOpenedInteractiveTutorialQuests().Count > 0;
            FSMManager.Singleton.SetState(this, EmptyState.EMPTY_STATE_TYPENAME);
			return;
		}

        // For example, quest ID 1005 gives Tutorial_1005_Start, which a setter must have fed to
        // FSMManager in RunFSMManager.
        string stateName = "Tutorial_" + CurrentTutorialQuestID + "_Start";
        
		if (FSMManager.Singleton.ContainsState(stateName, this)==false)
		{
			ZENTATROLogger.Log("StateName: " + stateName + " is not registered", ZENTATROLogger.LEVEL.WARNING);
			return;
		}

		ZENTATROLogger.Log("Set State with Name: " + stateName);
		IsTutorialInProgress = true;

		if (CurrentState.GetType() != typeof(EmptyState)) 
        {
		    ZENTATROLogger.Log(CurrentState.GetType().ToString() + " is still in progress", ZENTATROLogger.LEVEL.DEBUG);
			return;
		}
		FSMManager.Singleton.SetState(this, stateName);

        // Same test as at the top of this method, now applied to the state just entered.
        if (string.IsNullOrEmpty(CurrentTutorialEQuestID) &&
            CurrentState.GetType() == typeof(Tutorial_1005.Tutorial_1005_Start) ||
            CurrentState.GetType() == typeof(Tutorial_1007.Tutorial_1007_Start) ||
            CurrentState.GetType() == typeof(Tutorial_1010.Tutorial_1010_Start) ||
            CurrentState.GetType() == typeof(Tutorial_1013.Tutorial_1013_Start))
        {
            QuestManager.ProcessQuest();
        }
	}

    public bool HaveInitialTutorials {
        get {
            // True only while a tutorial runs and the first encounter quest has an INVALID dungeon
            // and is not yet cleared.
            if (IsTutorialInProgress == false || myTutorialEQuest.Count == 0)   return false;
            
            return myTutorialEQuest[0].Dungeon == EncounterData.DungeonKind.INVALID && myTutorialEQuest[0].IsCleared == false;
        }
    }
    #endregion  // Main Logic methods

    #region Initialize related methods
    void RunFSMManager()
    {
		// Collects every TypedFiniteStateSetter on this GameObject and sorts them with their
		// Comparer, so groups are set and fed into FSMManager in SetOrder sequence.
		List<TypedFiniteStateSetter> fsmSetters = new List<TypedFiniteStateSetter>(GetComponents<TypedFiniteStateSetter>());

		fsmSetters.Sort(TypedFiniteStateSetter.Comparer);
		for (int i = 0; i < fsmSetters.Count; i++) {
			ZENTATROLogger.Log("Registering TypedFiniteStateGroup: " + fsmSetters[i].GetType().ToString() + " with Order: " + fsmSetters[i].SetOrder);
			fsmSetters[i].Set();
			fsmSetters[i].FeedState(FSMManager.Singleton, this);
		}

        // Starting in the empty state lets ProcessTutorial choose the first tutorial. Reset and
        // the re-enable in ProcessTutorial both lead here again, feeding the setters once more
        // each time.
        FSMManager.Singleton.SetState(this, EmptyState.EMPTY_STATE_TYPENAME);
    }

    public void CloseTutorialUIs()
    {
        UIWindow focusUI = UIWindow.GetUIWindowWithName("UITutorialFocus");
        UIWindow dialogUI = UIWindow.GetUIWindowWithName("UITutorialDialog");
    }
    #endregion  // Initialize related methods

    #region External Interface

    public static bool IsOkToUseAndroidBackButton
    {
        get {
            // With no manager or no current quest the back button is allowed; otherwise only the
            // listed IDs allow it, e.g. 1005 yes, 1002 no.
            if (Singleton == null)  return true;

            if (string.IsNullOrEmpty(Singleton.CurrentTutorialQuestID) == false) {
                if (Singleton.myBackButtonAllowedTutorialIDs.Contains(Singleton.CurrentTutorialQuestID)) 
                    return true;
                else
                    return false;
            }
            return true;
        }
    }

    public void Reset() {
        // Clears the flags and states so Update idles until the restarted load finishes and sets
        // up the FSM again.
        IsTutorialInProgress = Initialized = false;
        myCurrentState = myPreviousState = null;

        StartCoroutine(WaitForLoadData());
    }

    // UI 이벤트 콜백 함수들
    public bool OnOpenUI(UIWindow uiToOpen) {
        // When the window name maps to an opened interactive quest, e.g. UIStore to 1502, that
        // quest is pushed to the front and Tutorial_1502_Start is entered, and false is returned.
        // Otherwise the open is forwarded as an event.
        if (IsStartingInterativeTutorial)   return false;

        if (myUINameToInteractiveTutorialID.ContainsKey(uiToOpen.name)) {
            List<QuestData> interactiveQuests = QuestDataTable.Singleton.GetOpenedInteractiveTutorialQuests();
            for (int i = 0; i < interactiveQuests.Count; i++) {
                if (interactiveQuests[i].ID.Equals(myUINameToInteractiveTutorialID[uiToOpen.name])) {
                    // The insert happens before the checks below, so after either break the quest
                    // stays current and the open is still forwarded to FSMManager.
                    myTutorialQuest.Insert(0, interactiveQuests[i]);
                    ZENTATROLogger.Log("Trying to process tutorial with ID: " + CurrentTutorialQuestID);

                    string interativeTutorialStateName = "Tutorial_" + CurrentTutorialQuestID + "_Start";
                    if (FSMManager.Singleton.ContainsState(interativeTutorialStateName, this) == false) {
                        ZENTATROLogger.Log("StateName: " + interativeTutorialStateName + " is not registered", ZENTATROLogger.LEVEL.WARNING);
                        break;
                    }

                    ZENTATROLogger.Log("Set State with Name: " + interativeTutorialStateName);
                    IsTutorialInProgress = true;

                    if (CurrentState.GetType() != typeof(EmptyState)) {
                        ZENTATROLogger.Log(CurrentState.GetType().ToString() + " is still in progress", ZENTATROLogger.LEVEL.DEBUG);
                        break;
                    }

                    ZENTATROLogger.Log("State with Name: " + interativeTutorialStateName + " has responsible to set myIsStartingInterativeTutorial = false");
                    IsStartingInterativeTutorial = true;
                    FSMManager.Singleton.SetState(this, interativeTutorialStateName);

                    return false;
                }
            }
        }

		// The bool argument tells open from close: OnCloseUI passes false.
		return FSMManager.Singleton.OnEvent(this, true, uiToOpen);
    }

	public bool OnCloseUI(UIWindow uiToClose) {
		return FSMManager.Singleton.OnEvent(this, false, uiToClose);
	}

	public bool OnButtonClick(UIWindow eventFrom, UIButton button) {
		return FSMManager.Singleton.OnGUIEvent(this, button, eventFrom);
	}

	public bool OnImageButtonClick(UIWindow eventFrom, UIImageButton button) {
		return FSMManager.Singleton.OnGUIEvent(this, button, eventFrom);
	}

	public bool OnCheckboxClick(UIWindow eventFrom, UIToggle checkbox) {
		return FSMManager.Singleton.OnGUIEvent(this, checkbox, eventFrom);
    }

    public bool OnCheckboxSelect(UIWindow eventFrom, UIToggle checkbox) {
        return FSMManager.Singleton.OnGUIEvent(this, checkbox, eventFrom);
    }

	/// <summary>
	/// IsSuccess tells the state whether Param carries the call's payload or, from
	/// OnNetworkEventFail, the result code.
	/// </summary>
	public bool OnNetworkEventSuccess(JaltaTo.FUNC_ID funcID, System.Object param) {
		NetworkParam networkParam = new NetworkParam();
		networkParam.FuncID = funcID;
		networkParam.IsSuccess = true;
		networkParam.Param = param;

		return FSMManager.Singleton.OnNetworkEvent(this, networkParam);
	}

	public bool OnNetworkEventFail(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode) {
		NetworkParam networkParam = new NetworkParam();
		networkParam.FuncID = funcID;
		networkParam.IsSuccess = false;
		networkParam.Param = resultCode;

		return FSMManager.Singleton.OnNetworkEvent(this, networkParam);
	}

    public bool OnEndOfChangeScene(string sceneName) {
        // Scene name, rune order and goal rune arrays are passed as the event object with no
        // window attached.
        return FSMManager.Singleton.OnEvent(this, sceneName, null);
    }

    public bool OnConnectRuneCreated(int connectRuneOrder) {
        return FSMManager.Singleton.OnEvent(this, connectRuneOrder, null);
    }

    public bool OnHorizontallyConnectable(EvolveGame.GoalRuneData[] gaolRuneDataArray) {
        return FSMManager.Singleton.OnEvent(this, gaolRuneDataArray, null);
    }

    public bool OnPauseGame(string gameName) {
        // The game name is prefixed, so a game named X arrives as PauseX.
        return FSMManager.Singleton.OnEvent(this, "Pause" + gameName, null);
    }

    /// <summary>
    /// Payload for FSMManager.OnNetworkEvent built by the two network callbacks above.
    /// </summary>
    public class NetworkParam {
        public JaltaTo.FUNC_ID FuncID;
        public bool IsSuccess;
        public System.Object Param;
    }

    /// <summary>
    /// Event payload built by OnRequestBattleResult from the stage ID and the win flag.
    /// </summary>
    public class BattleResult
    {
        public string ID = null;
        public bool IsForWin = false;
    }

    /// <summary>
    /// Event payload built by OnRequestFusionMixEvolve from the base and material hench data.
    /// </summary>
    public class FusionMixEvolveRequest
    {
        public HenchUserData BaseHench = null;
        public HenchUserData[] MaterialHench = null;
    }

    public bool OnRequestBattleResult(string stageID, bool isForWin) {
        BattleResult battleResult = new BattleResult();
        battleResult.ID = stageID;
        battleResult.IsForWin = isForWin;
        return FSMManager.Singleton.OnEvent(this, battleResult, null);
    }

    public bool OnRequestFusionMixEvolve(HenchUserData baseHench, HenchUserData[] materialHench) {
        FusionMixEvolveRequest fusionMixEvolve = new FusionMixEvolveRequest();
        fusionMixEvolve.BaseHench = baseHench;
        fusionMixEvolve.MaterialHench = materialHench;
        return FSMManager.Singleton.OnEvent(this, fusionMixEvolve, null);
    }
    
    public bool OnPurchasing(StoreData itemToPurchase, int quantity) {
        var itemList = new List<StoreData>();
        // One entry per unit: quantity 3 sends three references to the same StoreData; zero or
        // less sends an empty array.
        for (int i = 0; i < quantity; ++i)
            itemList.Add(itemToPurchase);
        return FSMManager.Singleton.OnEvent(this, itemList.ToArray(), null);
    }
	// Event From Server
	public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
	{
		// Only unrewarded check-quest results matter. With no subzone to play, IDs 1002, 1003,
		// 1005, 1007, 1010 and 1013 open the reward window at once; otherwise those and 1004,
		// 1008, 1009, 1012 and 1014 open nothing here, and every other ID is queued for reward.
		if (funcID == JaltaTo.FUNC_ID.FN_ID_CHECK_QUEST)
		{
			QuestData retQuestData = (QuestData)param;
			if (retQuestData == null)
				return;

			if (retQuestData.GetReward == false)    // 보상을 아직 받지 않은 경우,
			{
				if (EncounterDataTable.Singleton.SubzoneToPlay == null) {
					if (retQuestData.ID.Equals("1002") ||
					    retQuestData.ID.Equals("1003") ||
						retQuestData.ID.Equals("1005") ||
						retQuestData.ID.Equals("1007") || 
						retQuestData.ID.Equals("1010") || 
						retQuestData.ID.Equals("1013")) {

						QuestManager.Singleton.QuestListForReward.Add(retQuestData);
						UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
						return;
					}
				}

				if (retQuestData.ID.Equals("1002") ||
				    retQuestData.ID.Equals("1003") ||
                    retQuestData.ID.Equals("1005") ||
                    retQuestData.ID.Equals("1007") || 
                    retQuestData.ID.Equals("1010") || 
                    retQuestData.ID.Equals("1013") || 
                    retQuestData.ID.Equals("1004") ||
					(retQuestData.ID.Equals("1008") || 
					retQuestData.ID.Equals("1009") || 
					retQuestData.ID.Equals("1014") ||
					retQuestData.ID.Equals("1012"))
                )  {

					return;
				}

				QuestManager.Singleton.QuestListForReward.Add(retQuestData);
				UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
			}
		}
		else if (funcID == JaltaTo.FUNC_ID.FN_ID_CHECK_TUTORIAL) {
            // Tutorial-check results go through the shared instance as a successful network event
            // for the current state.
            MainTutorialManager.Singleton.OnNetworkEventSuccess(funcID, param);
        }
	}

	public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.INVALID)
	{
		// Quest and tutorial check failures show a reload box naming the current tutorial quest;
		// get-user failures name the player ID only for FAIL_NOTEXISTED_ID. Other function IDs are
		// ignored.
		if (funcID == JaltaTo.FUNC_ID.FN_ID_CHECK_QUEST || funcID == JaltaTo.FUNC_ID.FN_ID_CHECK_TUTORIAL) {
			NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + CurrentTutorialQuestID);			
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_GET_USER)
        {
            if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + SystemConfig.ID_PLAYER);
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
	}
    #endregion  // External Interface
}
