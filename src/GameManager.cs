/*
 * Drives the game's top-level flow as a Unity singleton that survives scene loads. Update invokes
 * the GameState delegate held in myCurrentGameState every frame; each state method either returns
 * to wait or stores the next state, and most transitions also write a matching name into
 * CurrentGameState. The main path runs from StartState through the idle login screen, the server
 * LOGIN and full data load, the one-time asset bundle check in BeginState, and then the main and
 * puzzle scenes. When the scene named load is loaded during the main, puzzle or reload-ready
 * state, OnNotifyLoadScene picks the next scene. Server results arrive through OnSuccessfulCall
 * and OnFailedCall, and bundle check and download results arrive through delegates registered on
 * AssetBundleManager. Pause and quit save or wipe the local table data and schedule local
 * notifications.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using JaltaTo;
using LitJson;

/// <summary>
/// Implements NetworkCaller, so ClientNetwork requests that pass this object report back through
/// OnSuccessfulCall and OnFailedCall.
/// </summary>
public class GameManager : MonoBehaviour, NetworkCaller
{
	/* Game State Process */
    public delegate void GameState();

	/* For Localize */
	public LanguageCode CurLanguage;
	public LanguageCode ChangeLanguageTo;

	/* For Resetting Game For Development */
	public bool DeleteStoredData;

	/// <summary>
	/// Name of the active state, written beside the delegate at transitions; the code here only
	/// writes it and never reads it back, and the reload path stores an empty string.
	/// </summary>
	public string CurrentGameState;
    /// <summary>
    /// Current step of the state machine, run once per frame by Update; while it is null, Update
    /// runs no state.
    /// </summary>
    private GameState myCurrentGameState;

	/* First time loading result */
	private bool myIsMainSceneLoadedVeryFirstTime;

    /// <summary>
    /// The first GameManager to reach Start claims this field; any later instance destroys its own
    /// GameObject instead.
    /// </summary>
    private static GameManager mySingleton = null;
    public static GameManager Singleton
    {
        get { return mySingleton; }
    }

    /// <summary>
    /// Scene load that the waiting states poll through isDone, or null when none is tracked. It is
    /// set by BeginState, ReloadingGameState, the load states, OnNotifyLoadScene, LogoutGame and
    /// the START_BATTLE result.
    /// </summary>
    private AsyncOperation myAsyncOpForLoadScene;
    /// <summary>
    /// Keeps LoginState from resending LOGIN on every frame; LogoutGame clears it and
    /// OnWarningNotExistedUserID sets it after its own LOGIN.
    /// </summary>
    private bool myStartLogggingIn;
    /// <summary>
    /// Frame time that the waiting states accumulate after loads finish, so the hand-off waits
    /// until at least 0.1 of summed deltaTime has passed.
    /// </summary>
    private float myTimeDelta;
    /// <summary>
    /// Set when the Facebook button has to start a login first, so that FacebookCallbackLogin
    /// continues straight into LoginState instead of only re-showing the start button.
    /// </summary>
    private bool myFacebookLoginAndStartGame;
    /// <summary>
    /// While true, OnLoadingScreenButtonClick ignores every click. It is set before the Facebook
    /// app-friend lookup and invite requests, and their callbacks clear it.
    /// </summary>
    private bool myIsWaitingNetwork;
    /// <summary>
    /// IDs of Facebook friends who use the app. They are sent with LOGIN and copied onto the player
    /// after a plain login, and each lookup appends to the list rather than replacing it.
    /// </summary>
    private List<string> myFacebookAppFriendList;
    /// <summary>
    /// Becomes true when LOGIN succeeds; until then LoginState does not copy network load progress
    /// onto the loading screen.
    /// </summary>
    private bool myIsLoggedIn;
    /// <summary>
    /// Count of hench bundle spawns still outstanding before a START_BATTLE scene load.
    /// OnFinishToDownload lowers it and StartingTutorialPVE waits for it to reach zero.
    /// </summary>
    private int myDownloadCount;
    /// <summary>
    /// Reload reason taken from NetworkComm by ReloadGame and passed to UPDATE_ALLDATA when the
    /// reload actually requests data, then cleared.
    /// </summary>
    private ReloadGameReason myReloadGameReason;
	/// <summary>
	/// Lets BeginState start the bundle check only on its first pass. Nothing in this class sets it
	/// back to true, so logout and reload do not repeat the check.
	/// </summary>
	private bool NeedToSetABMChecking = true;
    /// <summary>
    /// Henches gathered by GetAllHenchsInvolvedToCurPVE for the battle that START_BATTLE confirmed;
    /// it is cleared and refilled for each battle.
    /// </summary>
    private List<HenchUserData> myHenchToLoadBeforePVE = new List<HenchUserData>();

    /// <summary>
    /// Runs once per instance. A duplicate leaves before touching any state, so only the first
    /// GameManager sets itself up and persists.
    /// </summary>
    void Start()
    {
        if (mySingleton != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Input.multiTouchEnabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// The active language is read once here. ChangeLanguageTo starts at NONE, the value that
		// ChangeLanguage treats as no change.
		CurLanguage = Language.CurrentLanguage();
		ChangeLanguageTo = LanguageCode.NONE;
		ZENTATROLogger.Log("Start with language : " + CurLanguage.ToString(), ZENTATROLogger.LEVEL.HIGH);

        // The singleton is claimed only after the duplicate check, and DontDestroyOnLoad keeps
        // this object alive through every LoadScene call below.
        mySingleton = this;
        DontDestroyOnLoad(this.gameObject);

        // With this flag set, the first entry into the main scene runs the one-off purchase,
        // reward and notice work in PreprocessBeforeEnteringMainState.
        myIsMainSceneLoadedVeryFirstTime = true;
        myStartLogggingIn = false;
		CurrentGameState = "StartState";
        // StartState runs from the next Update and keeps returning until the server connection is
        // up.
        myCurrentGameState = new GameState(StartState);

		// Notifications scheduled in an earlier session are dropped here; pause and quit schedule
		// them again.
		SystemConfig.CancelAllNotification();
    }

    /// <summary>
    /// The state method may replace myCurrentGameState during the call, and the new state first
    /// runs on the next frame.
    /// </summary>
    void Update()
    {
        if (myCurrentGameState != null)
            myCurrentGameState();

		if (Input.GetKeyDown (KeyCode.Escape)) {
			// The back key shows a toast only in the two login-screen states, and only when no
			// message box is open; every other state ignores the key here.
			if (myCurrentGameState == new GameState (PluginLoginState) || myCurrentGameState == new GameState (LoginState)) {
				if (!UIWindow.GetUIWindowWithName ("UIMessagebox").IsOpened)
					UIWindow.ShowToast (LocalizeUILabel.Get ("LABEL_POPUP_BACKKEY", "UI_LABEL"));
			}
		}
    }

    /// <summary>
    /// A set DeleteStoredData flag wipes stored ids and tables instead of saving them and then
    /// clears itself. Notifications are scheduled in both cases.
    /// </summary>
    void OnApplicationQuit()
    {
        if (DeleteStoredData)
        {
            DeleteDataLocally();
            DeleteStoredData = false;
        }
        else
        {
            SaveDataLocally();
        }
		SetLocalNotification ();
    }

    /// <summary>
    /// Pausing saves data, schedules notifications and marks the game service paused. Resuming
    /// cancels notifications and, when GameServiceManager exists, starts CheckSocialLogined, which
    /// waits until isPauseState has been cleared.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveDataLocally();
			SetLocalNotification ();
			GameServiceManager.Singleton.isPauseState = true;
        }
		else {
			SystemConfig.CancelAllNotification ();

			if (GameServiceManager.Singleton != null) {
				StartCoroutine (CheckSocialLogined ());
			}
		}
    }

    /// <summary>
    /// Writes nothing until NetworkComm reports the data load complete, so tables that have only
    /// been partly filled are not stored. After that, each table singleton that exists stores
    /// itself.
    /// </summary>
    private void SaveDataLocally()
    {
        if (!NetworkComm.Singleton.IsCompletedToLoad)
            return;

        ZENTATROLogger.Log("Storing user data into PlayerPrefs", ZENTATROLogger.LEVEL.HIGH);

        if (FriendDataTable.Singleton != null)
            FriendDataTable.Singleton.StoreDataLocally();

        if (QuestDataTable.Singleton != null)
            QuestDataTable.Singleton.StoreDataLocally();
        if (EncounterQuestDataTable.Singleton != null)
            EncounterQuestDataTable.Singleton.StoreDataLocally();

        if (EncounterDataTable.Singleton != null)
            EncounterDataTable.Singleton.StoreDataLocally();

        if (MailDataTable.Singleton != null)
            MailDataTable.Singleton.StoreDataLocally();

        if (NotificationDataTable.Singleton != null)
            NotificationDataTable.Singleton.StoreDataLocally();

        if (WorldBossDataTable.Singleton != null)
            WorldBossDataTable.Singleton.StoreDataLocally();

		if (SpecialEncounterDataTable.Singleton != null)
			SpecialEncounterDataTable.Singleton.StoreDataLocally ();
    }

    /// <summary>
    /// Empties the stored user id, user name and platform id, resets the platform to NONE and has
    /// each existing table singleton delete its local copy. Quit with DeleteStoredData, logout, a
    /// Facebook account switch and the reset-and-relogin answer all use it.
    /// </summary>
    private void DeleteDataLocally()
    {
        ZENTATROLogger.Log("Deleting UserID and ServicePlatformID", ZENTATROLogger.LEVEL.HIGH);
        
        SystemConfig.StoredServicePlatformID = SystemConfig.StoredUserID = SystemConfig.StoredUserName = string.Empty;
        SystemConfig.StoredServicePlatform = ServicePlatform.NONE;

        if (FriendDataTable.Singleton != null)
            FriendDataTable.Singleton.DeleteDataLocally();

        if (QuestDataTable.Singleton != null)
            QuestDataTable.Singleton.DeleteDataLocally();
        if (EncounterQuestDataTable.Singleton != null)
            EncounterQuestDataTable.Singleton.DeleteDataLocally();

        if (EncounterDataTable.Singleton != null)
            EncounterDataTable.Singleton.DeleteDataLocally();

        if (MailDataTable.Singleton != null)
            MailDataTable.Singleton.DeleteDataLocally();

        if (NotificationDataTable.Singleton != null)
            NotificationDataTable.Singleton.DeleteDataLocally();

        if (WorldBossDataTable.Singleton != null)
            WorldBossDataTable.Singleton.DeleteDataLocally();

		if (SpecialEncounterDataTable.Singleton != null)
			SpecialEncounterDataTable.Singleton.DeleteDataLocally ();
    }

    /// <summary>
    /// Handler on SceneLoader.LoadSceneDelegate, added in BeginState and ReloadingGameState. Only
    /// the scene named load matters, and the current state picks the follow-up: main leads to
    /// puzzle, puzzle leads to main, and reload-ready leads to the reload. The operation is kept so
    /// that the next state can wait on it. In any other state the notice is only logged.
    /// </summary>
    private void OnNotifyLoadScene(string sceneName, AsyncOperation asyncOp)
    {
        ZENTATROLogger.Log("Change to scene:" + sceneName);
        
        if (sceneName.Equals("load"))
        {
            if (myCurrentGameState == new GameState(MainSceneState))
            {
                ZENTATROLogger.Log("main -> startLoadingPuzzle");
                myAsyncOpForLoadScene = asyncOp;
				CurrentGameState = "StartLoadingPuzzleSceneState";
                myCurrentGameState = new GameState(StartLoadingPuzzleSceneState);
            }
            else if (myCurrentGameState == new GameState(PuzzleSceneState))
            {
                ZENTATROLogger.Log("puzzle -> startLoadingMain");
                myAsyncOpForLoadScene = asyncOp;
				CurrentGameState = "StartLoadingMainSceneState";
                myCurrentGameState = new GameState(StartLoadingMainSceneState);
            }
            else if (myCurrentGameState == new GameState(ReadyToReloadGameState))
            {
                ZENTATROLogger.Log("main -> reloadingGameState");
                myAsyncOpForLoadScene = asyncOp;
				CurrentGameState = "StartReloadingGameState";
                myCurrentGameState = new GameState(StartReloadingGameState);
            }
        }
    }

	/// <summary>
	/// CurLanguage is refreshed first. It changes only when the target is not NONE, differs from
	/// the current language and SwitchLanguage returns true; otherwise it keeps the language
	/// Language reports.
	/// </summary>
	public void ChangeLanguage(LanguageCode toLanguage)
	{
		CurLanguage = Language.CurrentLanguage();

		if (toLanguage != LanguageCode.NONE) 
		{
			if (toLanguage != CurLanguage) 
			{
				if (Language.SwitchLanguage (toLanguage))
					CurLanguage = toLanguage;
			}
		}

		ZENTATROLogger.Log("Change language to : " + CurLanguage.ToString(),ZENTATROLogger.LEVEL.HIGH);
	}

	/// <summary>
	/// Picks the reload route from the current state. During LoginState it reloads data in place.
	/// In ReloadingAllData it restarts UPDATE_ALLDATA. Otherwise it goes to ReadyToReloadGameState
	/// and loads the load scene, and OnNotifyLoadScene continues from there. Without a SceneLoader
	/// nothing happens.
	/// </summary>
	public void ReloadGame()
	{
		if (SceneLoader.Singleton == null)
		{
			ZENTATROLogger.Log("SceneLoader hasn't been created", ZENTATROLogger.LEVEL.ERROR);
			return;
		}
        
        // The reason is moved off NetworkComm so it cannot feed a later reload; it stays here
        // until an UPDATE_ALLDATA call uses it.
        myReloadGameReason = NetworkComm.Singleton.ReloadNetworkReason;
        NetworkComm.Singleton.ReloadNetworkReason = null;
        // The battle state and the asset bundles are left alone during login, since the scenes
        // have not been entered yet.
        if (myCurrentGameState != new GameState(LoginState))
        {
            TurnManager.Reset();
            AssetBundleManager.Reset();
        }
        // Event, purchase and network overlays are closed before any reload route starts.
        UIWindow.CloseEventBlock();
        UIWindow.CloseIAPBlock();
        UIWindow.CloseNetworkBlock();
        // During login the stored reason is not passed, and UPDATE_ALLDATA goes out without it.
        if (myCurrentGameState == new GameState(LoginState))
		{
            UILoadingScreen.Singleton.SetLoadingText("LABEL_LOADING01");
            ClientNetwork.UPDATE_ALLDATA(this);
            return;
		}
        else if (myCurrentGameState == new GameState(ReloadingAllData))
        {
            // The tracked load operation is dropped because no scene load belongs to this route;
            // NetworkComm is flagged as reloading before the request goes out.
            myAsyncOpForLoadScene = null;
            NetworkComm.Singleton.ReloadGame = true;
            ClientNetwork.UPDATE_ALLDATA(this, myReloadGameReason);
            if (MainTutorialManager.Singleton != null) MainTutorialManager.Singleton.Reset();
            myReloadGameReason = null;
            AnalyticsManager.Singleton.TrackEventForReliance("GameTimedOut", new string[] { "Reload" });
        }
        else
        {
            // ReadyToReloadGameState does nothing per frame; the reload continues only when the
            // load scene notice reaches OnNotifyLoadScene.
            CurrentGameState = "ReadyToReloadGameState";
            myCurrentGameState = new GameState(ReadyToReloadGameState);
            AnalyticsManager.Singleton.TrackEventForReliance("GameTimedOut", new string[] { "Reload" });
            SceneLoader.Singleton.LoadScene("load", false);
        }

		
	}

	/// <summary>
	/// Resets battle state and the first-entry and login flags, wipes local and user data, and
	/// loads the load scene with true as the second argument. StartLogoutState waits on the
	/// returned operation and then shows the login screen again.
	/// </summary>
	public void LogoutGame()
	{
		if (SceneLoader.Singleton == null)
		{
			ZENTATROLogger.Log("SceneLoader hasn't been created", ZENTATROLogger.LEVEL.ERROR);
			return;
		}

		TurnManager.Reset ();

		myIsMainSceneLoadedVeryFirstTime = true;
		myStartLogggingIn = false;

		DeleteDataLocally ();
		UserDataTable.Singleton.Clear ();

		// Marking the load incomplete stops SaveDataLocally from writing and makes
		// CheckTutorialState wait for a fresh data load.
		NetworkComm.Singleton.IsCompletedToLoad = false;
		if (MainTutorialManager.Singleton != null) MainTutorialManager.Singleton.Reset ();

		CurrentGameState = "StartLogoutState";
		myCurrentGameState = new GameState(StartLogoutState);

		myAsyncOpForLoadScene = SceneLoader.Singleton.LoadScene ("load", true);
	}

	/// <summary>
	/// Starts an on-demand check of every bundle kind with OnDownloadCheckEvent registered, so the
	/// result either asks to download or ends the loading screen.
	/// </summary>
	public void Download()
	{
		UILoadingScreen.Singleton.SetLoadingText("LABEL_LOADING02");
		UILoadingScreen.Singleton.StartLoadScene();
		AssetBundleManager.Singleton.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_CHECKING, new AssetBundleManager.OnAssetBundleEvent(OnDownloadCheckEvent));
		AssetBundleManager.Singleton.RunChecking(AssetVersionData.AssetBundleKind.ABKIND_ALL, false);
	}

	public void InitMainScene()
	{
		// Only applies with no subzone chosen or after a stage outside the dungeons, and only when a PVP
		// opponent is already set.
		if (EncounterDataTable.Singleton.SubzoneToPlay == null || EncounterDataTable.Singleton.SubzoneToPlay.Dungeon == EncounterData.DungeonKind.INVALID)
		{
			if (FriendDataTable.Singleton.PVPOpponent == null)
				return;

			// Example: with 4 opponents listed, new opponent and ranking requests go out and the
			// GET_PVPOPPONENT result opens the arena or a team prompt; with 5, the arena opens at
			// once.
			if (FriendDataTable.Singleton.OpponentList.Count <= 4)
			{
				ClientNetwork.GET_PVPOPPONENT(this);
				ClientNetwork.GET_PVPRANKING(this);
			}
			else
			{
				UIArena.OpenUIForArena();
			}
		}
	}


    #region GameStates

    /// <summary>
    /// Returns each frame until NetworkComm exists and is connected. An active Facebook session
    /// starts profile, deep link and app-friend requests and blocks clicks until the friend list
    /// arrives. Without a session, the friend list is made empty and the stored platform id and
    /// platform are cleared, so login goes ahead without Facebook.
    /// </summary>
    private void StartState()
    {
        if (NetworkComm.Singleton == null || !NetworkComm.Singleton.IsConnectedToServer)
            return;

        if (M3FacebookComm.Singleton.IsLoggedIn)
        {
            myIsWaitingNetwork = true;
            M3FacebookComm.Singleton.GetMyInfo();
            M3FacebookComm.Singleton.GetDeppLink();
            M3FacebookComm.Singleton.CallFacebookFindFriendAppUser(FacebookCallbackFindAppUser);
        }
        else
        {
            if (myFacebookAppFriendList == null)
                myFacebookAppFriendList = new List<string>();

            SystemConfig.StoredServicePlatformID = string.Empty;
            SystemConfig.StoredServicePlatform = ServicePlatform.NONE;
        }

        // The game service window and the loading screen both route their buttons to
        // OnLoadingScreenButtonClick.
        UpdateGameServiceButtons();
        ((UIGameService)UIWindow.GetUIWindowWithName("UIGameService")).DelegateOnButtonClick(OnLoadingScreenButtonClick);

        UILoadingScreen.Singleton.SetVisibleStartObject(true);
        UILoadingScreen.Singleton.SetOnButtonClickDelegate(OnLoadingScreenButtonClick);

        ShowWarningForLowEndDevices();
		CurrentGameState = "PluginLoginState";
		// Setup here runs once per launch, because StartLogoutState returns to PluginLoginState
		// rather than to StartState.
		myCurrentGameState = new GameState(PluginLoginState);
    }

    /// <summary>
    /// Idle login screen. OnLoadingScreenButtonClick and FacebookCallbackLogin move on to
    /// LoginState, and the back-key toast tests for this state.
    /// </summary>
    private void PluginLoginState()
    {
    }

    /// <summary>
    /// Waits for the server connection, then sends LOGIN once with the stored user id, platform id,
    /// platform and app friend ids. The state is left from OnSuccessfulCall after GET_ALLDATA or
    /// team selection.
    /// </summary>
    private void LoginState()
    {
        if (NetworkComm.Singleton == null || !NetworkComm.Singleton.IsConnectedToServer)
            return;

        if (!myStartLogggingIn)
        {
            myIsLoggedIn = false;
            ClientNetwork.LOGIN(this, SystemConfig.StoredUserID, SystemConfig.StoredServicePlatformID, SystemConfig.StoredServicePlatform, myFacebookAppFriendList.ToArray());
            myStartLogggingIn = true;
        }
        else
        {
            // Later frames show NetworkComm's load progress, but only after the LOGIN result has
            // set myIsLoggedIn.
            if(NetworkComm.Singleton != null && myIsLoggedIn)
                UILoadingScreen.Singleton.LoadingProgress = NetworkComm.Singleton.LoadProgress;
        }
    }

    /// <summary>
    /// Returns until NetworkComm has finished loading and, when a tutorial manager exists, until it
    /// is initialised; then BeginState takes over.
    /// </summary>
    void CheckTutorialState()
    {
        if (NetworkComm.Singleton == null)
            return;

        if (!NetworkComm.Singleton.IsCompletedToLoad)
            return;

        if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.Initialized)
            return;

        CurrentGameState = "BeginState";
        myCurrentGameState = new GameState(BeginState);
    }
	
	/// <summary>
	/// False when login has to go through avatar selection. It decides whether a later
	/// GET_RANDOMUSER or CHANGE_NAME result during login opens that window or loads all data.
	/// </summary>
	private bool myHaveDefaultHench = true;
    /// <summary>
    /// On its first pass it starts the one-time bundle check. It then returns until the bundle
    /// manager is READY, subscribes to load scene notices, and either starts the pending first
    /// tutorial battle or loads the main scene.
    /// </summary>
    private void BeginState()
    {
        if (UILoadingScreen.Singleton == null)
            Debug.LogError(this.GetType().ToString() + "::BeginState: No UILoadingScreen has been prepared");

		if (NeedToSetABMChecking) 
		{
			// The check starts only from an idle manager; until then this state keeps returning
			// here.
			if (AssetBundleManager.Singleton.CurStatus != AssetBundleManager.Status.STATE_READY)
				return;

			NeedToSetABMChecking = false;

			// OnABManagerCheckEvent is registered before RunChecking so it receives the outcome of
			// this check.
			AssetBundleManager.Singleton.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_CHECKING, new AssetBundleManager.OnAssetBundleEvent(OnABManagerCheckEvent));

			int settingValue = SystemConfig.StoredSettingDownload;
			// Stored 0 becomes 2 and anything above 2 becomes 1. For example, 5 maps to 1 and gets
			// the full check. Negative values pass through unchanged and also take the full check.
			if(settingValue == 0)
				settingValue = 2;
			else if(settingValue > 2)
				settingValue = 1;

			ZENTATROLogger.Log("Current download option is " + AssetBundleManager.ConvertIntToDownloadOption(settingValue).ToString(), ZENTATROLogger.LEVEL.HIGH);

			// A value of 1 checks the required bundles. A value of 2 stores 3 and checks only
			// ABKIND_ICON, so the next launch maps 3 back to 1 and checks the required set.
			if(settingValue <= 1)
            	AssetBundleManager.Singleton.RunChecking (AssetVersionData.AssetBundleKind.ABKIND_ALL, false);
			else
			{
				SystemConfig.StoredSettingDownload = settingValue + 1;
				AssetBundleManager.Singleton.RunChecking (AssetVersionData.AssetBundleKind.ABKIND_ICON, false);
			}
		}

		// After the first pass, this is where BeginState waits each frame while the manager checks
		// or downloads.
		if (AssetBundleManager.Singleton.CurStatus != AssetBundleManager.Status.STATE_READY)
            return;

        if (SceneLoader.Singleton == null)
        {
            Debug.LogError("No SceneLoader has been prepared");
            return;
        }

        // From here on, every load of the load scene is reported to OnNotifyLoadScene.
        SceneLoader.LoadSceneDelegate += this.OnNotifyLoadScene;

		myTimeDelta = 0f;

        List<EncounterQuestData> tutorialQuests = EncounterQuestDataTable.Singleton.GetOpenedTutorialQuests();
		// A pending first tutorial goes straight into a battle, either from the tutorial manager
		// or, without one, from the first opened tutorial quest outside the dungeons.
		// Everything else loads the main scene.
		if ((MainTutorialManager.Singleton != null && MainTutorialManager.Singleton.HaveInitialTutorials)
            || 
            (MainTutorialManager.Singleton == null && tutorialQuests.Count > 0 && tutorialQuests[0].Dungeon == EncounterData.DungeonKind.INVALID))
        {
            // The tutorial battle skips PreprocessBeforeEnteringMainState, which otherwise loads
            // the options, so they are loaded here.
            UIOptions.LOAD_DATA_LOCALLY();

			TurnManager.SetForPVE(MainTutorialManager.Singleton != null ? MainTutorialManager.Singleton.CurrentTutorialEncounter : EncounterDataTable.Singleton.Find(tutorialQuests[0].ID));

            // START_BATTLE reads EncounterDataTable.SubzoneToPlay, which has to be set at this
            // point. The puzzle scene is loaded from the START_BATTLE result.
            ClientNetwork.START_BATTLE(this, EncounterDataTable.Singleton.SubzoneToPlay.ID, string.Empty);

			// WaitingStartBattle is idle; OnSuccessfulCall for START_BATTLE moves on to
			// WaitingPuzzleSceneState.
			CurrentGameState = "WaitingStartBattle";
            myCurrentGameState = new GameState(WaitingStartBattle);
        }
        else
        {
			myAsyncOpForLoadScene = SceneLoader.Singleton.LoadScene ("main", false);
			CurrentGameState = "WaitingMainSceneState";
            myCurrentGameState = new GameState(WaitingMainSceneState);
        }
    }

    /// <summary>
    /// Waits for the main scene load and any start-up loads that SceneLoader lists, then for at
    /// least 0.1 of summed frame time. At 60 frames per second that is about six or seven extra
    /// frames. After that it ends the loading screen, runs the entry work and enters
    /// MainSceneState.
    /// </summary>
    private void WaitingMainSceneState()
    {
		if (myAsyncOpForLoadScene == null)
			Debug.LogError (this.GetType().ToString() + "::WaitingMainScene: No AsyncOperation has been prepared");

		if (!myAsyncOpForLoadScene.isDone) {
			return;
		}

		if (SceneLoader.Singleton.AsyncOpForLoadSceneAtStart != null) {
			for (int i = 0; i < SceneLoader.Singleton.AsyncOpForLoadSceneAtStart.Length; ++i) {
				if (!SceneLoader.Singleton.AsyncOpForLoadSceneAtStart [i].isDone) {
					return;
				}
			}
		}

		if (myTimeDelta < 0.1f) {
			myTimeDelta += Time.deltaTime;
			return;
		}

		myTimeDelta = 0f;

		// The tracked operation is cleared before leaving so that no later state polls a finished
		// load.
		myAsyncOpForLoadScene = null;
		UILoadingScreen.Singleton.EndLoad ();
		PreprocessBeforeEnteringMainState ();

		CurrentGameState = "MainSceneState";
		myCurrentGameState = new GameState(MainSceneState);

		// InitMainScene runs after the switch, so its PVP requests and arena window work with
		// MainSceneState already current.
		InitMainScene ();
    }

    /// <summary>
    /// Idle; OnNotifyLoadScene moves it to StartLoadingPuzzleSceneState when the load scene comes
    /// in.
    /// </summary>
    private void MainSceneState()
    {
    }

    /// <summary>
    /// Waits for the intermediate load scene, collects garbage while only that scene is loaded,
    /// then starts the puzzle scene load.
    /// </summary>
    private void StartLoadingPuzzleSceneState()
    {

		if (!myAsyncOpForLoadScene.isDone)
		{
			return;
		}

        SystemConfig.CallGarbageCollection();
        myAsyncOpForLoadScene = null;
        myAsyncOpForLoadScene = SceneLoader.Singleton.LoadScene("puzzle", false);

		// Restarting the timer gives WaitingPuzzleSceneState its full delay from zero.
		myTimeDelta = 0f;

		CurrentGameState = "WaitingPuzzleSceneState";
        myCurrentGameState = new GameState(WaitingPuzzleSceneState);
    }

	/// <summary>
	/// Idle while START_BATTLE is outstanding; the success result starts the puzzle scene load.
	/// </summary>
	public void WaitingStartBattle()
	{
	}

    /// <summary>
    /// Same waits and delay as WaitingMainSceneState, then it ends the loading screen, runs
    /// tutorial processing for the puzzle scene and enters PuzzleSceneState.
    /// </summary>
    private void WaitingPuzzleSceneState()
    {
		if (myAsyncOpForLoadScene == null)
			Debug.LogError (this.GetType().ToString() + "::WaitingPuzzleSceneState: No AsyncOperation has been prepared");

		if (!myAsyncOpForLoadScene.isDone)
		{
			return;
		}

		if(SceneLoader.Singleton.AsyncOpForLoadSceneAtStart != null) {
			for (int i = 0; i < SceneLoader.Singleton.AsyncOpForLoadSceneAtStart.Length; ++i) {
				if (!SceneLoader.Singleton.AsyncOpForLoadSceneAtStart [i].isDone) {
					return;
				}
			}
		}

		if (myTimeDelta < 0.1f) {
			myTimeDelta += Time.deltaTime;
			return;
		}

		myTimeDelta = 0f;

		myAsyncOpForLoadScene = null;

		UILoadingScreen.Singleton.EndLoad();

		PreprocessBeforeEnteringPuzzleState();

		CurrentGameState = "PuzzleSceneState";
		myCurrentGameState = new GameState(PuzzleSceneState);
    }

    /// <summary>
    /// Idle; OnNotifyLoadScene moves it to StartLoadingMainSceneState when the load scene comes in.
    /// </summary>
    private void PuzzleSceneState()
    {

    }

    /// <summary>
    /// Same as the puzzle route in the other direction. myTimeDelta needs no reset here, because
    /// WaitingPuzzleSceneState set it to zero when it finished.
    /// </summary>
    private void StartLoadingMainSceneState()
    {

		if (!myAsyncOpForLoadScene.isDone)
		{
			return;
		}

		SystemConfig.CallGarbageCollection();
		myAsyncOpForLoadScene = null;

        myAsyncOpForLoadScene = SceneLoader.Singleton.LoadScene("main", false);

		CurrentGameState = "WaitingMainSceneState";
        myCurrentGameState = new GameState(WaitingMainSceneState);
    }
    
    /// <summary>
    /// Idle after ReloadGame has asked for the load scene; OnNotifyLoadScene moves it to
    /// StartReloadingGameState.
    /// </summary>
    private void ReadyToReloadGameState()
    {
        
    }

	/// <summary>
	/// After the load scene is in, it collects garbage, hides the start object, shows the loading
	/// text and requests all data with the stored reason. NetworkComm is flagged as reloading
	/// first, and the tutorial manager is reset.
	/// </summary>
	private void StartReloadingGameState()
	{
		if(!myAsyncOpForLoadScene.isDone)
		{
			return;
		}
		SystemConfig.CallGarbageCollection();
		myAsyncOpForLoadScene = null;

		UILoadingScreen.Singleton.SetVisibleStartObject (false);
		UILoadingScreen.Singleton.SetLoadingText("LABEL_LOADING01");
		// The state switches before the request, so that the GET_ALLDATA result finds
		// ReloadingAllData and moves on to ReloadingGameState.
		CurrentGameState = "ReloadingAllData";
		myCurrentGameState = new GameState (ReloadingAllData);

        NetworkComm.Singleton.ReloadGame = true;
        ClientNetwork.UPDATE_ALLDATA(this, myReloadGameReason);
        if(MainTutorialManager.Singleton != null) MainTutorialManager.Singleton.Reset();
        myReloadGameReason = null;
	}

	/// <summary>
	/// Shows data load progress while UPDATE_ALLDATA runs; OnSuccessfulCall moves on after
	/// GET_ALLDATA or team selection.
	/// </summary>
	private void ReloadingAllData() 
	{
		if(NetworkComm.Singleton != null)
			UILoadingScreen.Singleton.LoadingProgress = NetworkComm.Singleton.LoadProgress;
	}

	/// <summary>
	/// Same branch as the second half of BeginState, but without the bundle check, the NetworkComm
	/// load check or the options load. Once any tutorial manager is initialised, it either restarts
	/// the first tutorial battle or reloads the main scene.
	/// </summary>
	private void ReloadingGameState()
	{
		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.Initialized)
			return;

		if (SceneLoader.Singleton == null)
		{
			Debug.LogError("No SceneLoader has been prepared");
			return;
		}

		SceneLoader.LoadSceneDelegate += this.OnNotifyLoadScene;

		myTimeDelta = 0f;

		List<EncounterQuestData> tutorialQuests = EncounterQuestDataTable.Singleton.GetOpenedTutorialQuests();
		if ((MainTutorialManager.Singleton != null && MainTutorialManager.Singleton.HaveInitialTutorials)
		    || 
		    (MainTutorialManager.Singleton == null && tutorialQuests.Count > 0 && tutorialQuests[0].Dungeon == EncounterData.DungeonKind.INVALID))
		{
			TurnManager.SetForPVE(MainTutorialManager.Singleton != null ? MainTutorialManager.Singleton.CurrentTutorialEncounter : EncounterDataTable.Singleton.Find(tutorialQuests[0].ID));

			ClientNetwork.START_BATTLE(this, EncounterDataTable.Singleton.SubzoneToPlay.ID, string.Empty);

			CurrentGameState = "WaitingStartBattle";
			myCurrentGameState = new GameState(WaitingStartBattle);
		}
		else
		{
			myAsyncOpForLoadScene = SceneLoader.Singleton.LoadScene ("main", false);
			CurrentGameState = "WaitingMainSceneState";
			myCurrentGameState = new GameState(WaitingMainSceneState);
		}
	}

	/// <summary>
	/// Waits for the load scene that LogoutGame requested, collects garbage and shows the start
	/// object again, then idles on the login screen.
	/// </summary>
	private void StartLogoutState()
	{
		if (!myAsyncOpForLoadScene.isDone)
		{
			return;
		}

		SystemConfig.CallGarbageCollection();

		UILoadingScreen.Singleton.SetVisibleStartObject (true);

		CurrentGameState = "PluginLoginState";
		myCurrentGameState = new GameState(PluginLoginState);
	}

    /// <summary>
    /// On the first main-scene entry after start or logout, it sends unconsumed purchases to the
    /// server, loads the options and opens one popup route: daily rewards, stamina mail or
    /// notifications. On later entries it applies the options and tops up rentable random users. It
    /// then runs tutorial processing, and quest processing when no tutorial takes over. The early
    /// returns skip both.
    /// </summary>
    private void PreprocessBeforeEnteringMainState()
    {
        if (myIsMainSceneLoadedVeryFirstTime)
        {
            myIsMainSceneLoadedVeryFirstTime = false;

            if (IAPManager.Singleton.IsHaveInventory())
            {
                List<StoreData> storeItems = new List<StoreData>();
                storeItems.AddRange(StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.GEM));
                storeItems.AddRange(StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.BONUSPACK));
                storeItems.AddRange(StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.GIFT));

                List<GooglePurchaseTemplate> notConsumedItems = IAPManager.Singleton.GetInventoryItemList();

                storeItems.AddRange(StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.GEM));
                storeItems.AddRange(StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.BONUSPACK));
                storeItems.AddRange(StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.GIFT));

                // Each unconsumed item is matched by SKU against a store entry's IAP_ID. The first
                // match sends PURCHASE_ITEM with a receipt built from the item's JSON and
                // signature, and ends the inner loop. Items with no match send nothing.
                if (notConsumedItems != null)
                {
                    for (int i = 0; i < notConsumedItems.Count; ++i)
                    {
                        for (int j = 0; j < storeItems.Count; ++j)
                        {
                            if (storeItems[j].IAP_ID.Equals(notConsumedItems[i].SKU))
                            {
                                ClientNetwork.PURCHASE_ITEM(this, storeItems[j], 1, IAPManager.Singleton.MakeRecipeJson(notConsumedItems[i].originalJson, notConsumedItems[i].signature));
                                break;
                            }
                        }
                    }
                }
                storeItems.Clear();
                notConsumedItems.Clear();
            }

            UIOptions.LOAD_DATA_LOCALLY();

            if (UserDataTable.Singleton.Player.ReadyToGetDailyReward)
            {
                // A ready daily reward with no booster days left, outside the editor and before
                // purchases are possible, loads the store first. The success callback then opens
                // daily rewards and the failure callback shows a notice.
                if (UserDataTable.Singleton.Player.remainBoosterDay <= 0 && !IAPManager.Singleton.CanPurchase
                    && !Application.isEditor)
                {
                    IAPManager.Singleton.StoreLoad(OnSuccessToLoadStoreItems, OnFailToLoadStoreItems);
                }
                else
                {
                    UIWindow.GetUIWindowWithName("UIDailyRewards").Open(true);
                }
                return;
            }
            else if (MailDataTable.Singleton.GetMailListWithType(MailData.MailType.ReceivedStamina).Count > 0)
            {
                UIWindow.GetUIWindowWithName("UINoticeStamina").Open(true);
                return;
            }
            else
            {
                UIWindow.GetUIWindowWithName("UINotification").Open(true);
                // When no notifications are waiting to be shown, the method goes on to tutorial
                // and quest processing.
                if (UINotification.NumberOfNotificationsToShow > 0)
                    return;
            }
        }
        else
        {
            UIOptions.APPLY_OPTION_DATA ();

            // Example: 9 rentable random users triggers a GET_RANDOMUSER request with a count of
            // 15; 10 or more sends nothing.
            if (FriendDataTable.Singleton.GetRentableRandomUserList().Count < 10)
            {
                ClientNetwork.GET_RANDOMUSER(this, 15);
            }
        }

        if (MainTutorialManager.Singleton != null)
        {
            MainTutorialManager.Singleton.ProcessTutorial();
            // With the tutorial manager enabled and a tutorial quest open, the main scene is
            // handed to the tutorial and QuestManager is not run.
            if (MainTutorialManager.Singleton.enabled && QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0)
            {
                MainTutorialManager.Singleton.OnEndOfChangeScene("main");
                return;
            }
        }

        QuestManager.ProcessQuest();
    }
    
    /// <summary>
    /// Only the tutorial manager reacts to entering the puzzle scene; without one, nothing happens.
    /// </summary>
    private void PreprocessBeforeEnteringPuzzleState()
    {
        if (MainTutorialManager.Singleton != null)
        {
            MainTutorialManager.Singleton.ProcessTutorial();
            MainTutorialManager.Singleton.OnEndOfChangeScene("puzzle");
        }
    }
    #endregion //GameStates

    /// <summary>
    /// Message box callback: yes quits the application, no does nothing.
    /// </summary>
    public void OnQuitGame(bool isYes)
    {
        if (isYes)
        {
			Application.Quit();
        }
    }

    /// <summary>
    /// Message box callback used by the no-opponent prompt and handed to NetworkComm as the retry
    /// after a failed default hench selection; yes opens team editing on the TeamEdit screen.
    /// </summary>
    private void OnEditTeam(bool isYes)
    {
        if (isYes)
        {
            UITeam.OpenUIForTeamEdit();
            ScreenManager.Singleton.changeScreen(ScreenManager.Screen.TeamEdit, null, true);
        }
    }

    #region LoadingScreenButtonEvent
    /// <summary>
    /// Ignores clicks unless the login-screen state is current, the loading window is open and no
    /// Facebook request is pending. Loading window buttons are matched by reference against that
    /// window's named buttons; any other button is treated as a game service window button and
    /// matched by name.
    /// </summary>
    public void OnLoadingScreenButtonClick(UIButton button)
    {
        if (myCurrentGameState != new GameState(PluginLoginState)
            || !UILoadingScreen.Singleton.GetUIWindow().IsOpened 
            || myIsWaitingNetwork)
            return;

        UIWindow window = UILoadingScreen.Singleton.GetUIWindow();
        // Start and guest login both hide the start object and enter LoginState with whatever ids
        // are stored; only the analytics label differs.
        if (button == window.GetUIButton("Button_startGame")
            || button == window.GetUIButton("Button_loginGuest"))
        {
            if (button == window.GetUIButton("Button_startGame")) {
				AnalyticsManager.Singleton.TrackEventForReliance ("Main_Screen", new string[]{"Start"});
			} else if (button == window.GetUIButton ("Button_loginGuest")) {
				AnalyticsManager.Singleton.TrackEventForReliance ("Main_Screen", new string[]{"Guest_Start"});
			}
            UILoadingScreen.Singleton.SetVisibleStartObject(false);

            CurrentGameState = "LoginState";
            myCurrentGameState = new GameState(LoginState);
        }
        else if (button == window.GetUIButton("Button_loginFacebook"))
        {
            // An existing Facebook session enters login at once. Otherwise a login is requested,
            // and the flag set here lets FacebookCallbackLogin continue into LoginState.
            if (M3FacebookComm.Singleton.IsLoggedIn)
            {
                myFacebookLoginAndStartGame = false;
                AnalyticsManager.Singleton.TrackEventForReliance ("Main_Screen", new string[]{"Facebook_Start"});
                UILoadingScreen.Singleton.SetVisibleStartObject(false);

                CurrentGameState = "LoginState";
                myCurrentGameState = new GameState(LoginState);
            }
            else
            {
                myFacebookLoginAndStartGame = true;
                M3FacebookComm.Singleton.CallFaceBookLogin(FacebookCallbackLogin);
            }
        }
        else if (button == window.GetUIButton("Button_facebookLike"))
        {
            Application.OpenURL(SystemConfig.URL_TO_LIKE_FACEBOOK);
        }
        else if (button == window.GetUIButton("Button_twitterLike"))
        {
            Application.OpenURL(SystemConfig.URL_TO_LIKE_TWITTER);
        }
        else if (button == window.GetUIButton("Button_youtubeLike"))
        {
            Application.OpenURL(SystemConfig.URL_TO_LIKE_YOUTUBE);
        }
        else if (button == window.GetUIButton("Button_moreGame"))
        {
            AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.MORE_GAME);
        }
        else if (button == window.GetUIButton("Button_01googleplay"))
        {
            // When logged in, the game service button opens its window; otherwise it starts a
            // login whose callbacks refresh the buttons.
            if (GameServiceManager.Singleton.IsLoggedIn)
            {
                UIWindow.GetUIWindowWithName("UIGameService").Open(true);
            }
            else
            {
                GameServiceManager.Singleton.GameServiceLogin(GameServiceCallbackLoginSuccess, GameServiceCallbackLoginFail);
            }
        }
        else if (button == window.GetUIButton("Button_facebookInvite"))
        {
            // An invite blocks clicks and shows the network block until
            // FacebookCallbackRequestFriend clears both. Without a session only a login is
            // started, and because this path does not set myFacebookLoginAndStartGame, the
            // callback does not enter LoginState from here.
            if (M3FacebookComm.Singleton.IsLoggedIn)
            {
                myIsWaitingNetwork = true;
                UIWindow.OpenNetworkBlock();
                M3FacebookComm.Singleton.CallFacebookRequestToFriends(FacebookCallbackRequestFriend);
            }
            else
            {
                M3FacebookComm.Singleton.CallFaceBookLogin(FacebookCallbackLogin);
            }
        }
		else if (button == window.GetUIButton ("Button_00rate")) 
		{
			// Once the app has been rated, this opens the download page; before that it shows the
			// game service rating prompt.
			if (SystemConfig.HasRatedThisApp) {
				Application.OpenURL (SystemConfig.URL_TO_DOWNLOAD_APP);
			}
			else {
				GameServiceManager.Singleton.GameServiceShowRatePopupUI();
			}
		}
        else
        {
            UIGameService uiGameService = (UIGameService)UIWindow.GetUIWindowWithName("UIGameService");
            if (uiGameService == null)
            {
                ZENTATROLogger.Log("UIGameService is missing!", ZENTATROLogger.LEVEL.ERROR);
                return;
            }
            // A name that the game service window does not know, or knows for a different button,
            // is only logged.
            if (uiGameService.GetUIButton(button.name) != button)
            {
                ZENTATROLogger.Log("Button named : " + button.name + " hasn't registered in UIGameService");
            }
            else if (button.name.Equals("button_close"))
            {
                uiGameService.Close();
            }
            else if (button.name.Equals("button_achievement"))
            {
                if (GameServiceManager.Singleton.IsLoggedIn)
                {
                    GameServiceManager.Singleton.GameServiceShowAchievementsUI();
                }
                else
                {
                    GameServiceManager.Singleton.GameServiceLogin(GameServiceCallbackLoginSuccess, GameServiceCallbackLoginFail);
                }
            }
            else if (button.name.Equals("button_leaderboard"))
            {
                if (GameServiceManager.Singleton.IsLoggedIn)
                {
                    GameServiceManager.Singleton.GameServiceShowLeaderBoardsUI();
                }
                else
                {
                    GameServiceManager.Singleton.GameServiceLogin(GameServiceCallbackLoginSuccess, GameServiceCallbackLoginFail);
                }
            }
            else if (button.name.Equals("button_logout"))
            {
                // The window closes before the logout request; GameServiceCallbackLogOut then
                // clears the flag and refreshes the buttons.
                uiGameService.Close();
                GameServiceManager.Singleton.GameServiceLogout(GameServiceCallbackLogOut);
            }
        }
    }

    /// <summary>
    /// Marks the service LOGINED and stores the flag's text in PlayerPrefs under GameService only
    /// while IsLoggedIn reads true. It then refreshes the buttons and retries loading the store if
    /// purchases are not yet possible.
    /// </summary>
    void GameServiceCallbackLoginSuccess()
    {
        GameServiceManager.Singleton.gameServiceState = GameServiceManager.STATE.LOGINED;
        if (GameServiceManager.Singleton.IsLoggedIn)
        {
            PlayerPrefs.SetString("GameService", GameServiceManager.Singleton.IsLoggedIn.ToString());
        }
        UpdateGameServiceButtons();
        if (IAPManager.Singleton != null && !IAPManager.Singleton.CanPurchase)
        {
            IAPManager.Singleton.StoreLoad();
        }
    }

    /// <summary>
    /// Shows the failure notice, clears IsLoggedIn, stores its text ("False" from bool.ToString)
    /// under GameService and refreshes the buttons.
    /// </summary>
    void GameServiceCallbackLoginFail()
    {
        UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("96_DESCRIPTION"), null, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("0_OK"));
        GameServiceManager.Singleton.IsLoggedIn = false;
        PlayerPrefs.SetString("GameService", GameServiceManager.Singleton.IsLoggedIn.ToString());
        UpdateGameServiceButtons();
    }

    /// <summary>
    /// Same persistence as the failure path, with the service state set to LOGOUT and no message.
    /// </summary>
    void GameServiceCallbackLogOut()
    {
        GameServiceManager.Singleton.gameServiceState = GameServiceManager.STATE.LOGOUT;
        GameServiceManager.Singleton.IsLoggedIn = false;
        PlayerPrefs.SetString("GameService", GameServiceManager.Singleton.IsLoggedIn.ToString());
        UpdateGameServiceButtons();
    }

    /// <summary>
    /// An error, or is_logged_in false, shows the failure box and changes nothing else. On success
    /// it stores the user id and the FACEBOOK platform, requests friends, profile and deep link,
    /// and then either enters LoginState or re-shows the start button.
    /// </summary>
    public void FacebookCallbackLogin(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            ZENTATROLogger.Log("Failed login Facebook", ZENTATROLogger.LEVEL.ERROR);
            UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("21_DESCRIPTION"), null, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("0_OK"));
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(result.Text);
        if (!(bool)jsonData["is_logged_in"])
        {
            UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("21_DESCRIPTION"), null, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("0_OK"));
            return;
        }

        // Only a stored Facebook account with a different user_id wipes local data. A first
        // Facebook login, where the stored platform is something else, keeps the existing data.
        if (SystemConfig.StoredServicePlatform == ServicePlatform.FACEBOOK
          && !SystemConfig.StoredServicePlatformID.Equals((string)jsonData["user_id"]) )
        {
            DeleteDataLocally();
            // Clearing DeleteStoredData makes a later quit save the new account's data instead of
            // wiping it again.
            DeleteStoredData = false;
        }

        SystemConfig.StoredServicePlatformID = (string)jsonData["user_id"];
        SystemConfig.StoredServicePlatform = ServicePlatform.FACEBOOK;
        NetworkComm.Singleton.IsConnectedToServicePlatform = M3FacebookComm.Singleton.IsLoggedIn;
        
        M3FacebookComm.Singleton.CallFacebookFindFriendAppUser(FacebookCallbackFindAppUser);
        M3FacebookComm.Singleton.GetMyInfo();
        M3FacebookComm.Singleton.GetDeppLink();
        
        // Entering login also needs the login screen to still be current; a login started from the
        // invite button ends in the else branch unless an earlier Facebook-button login left the
        // flag set.
        if (myFacebookLoginAndStartGame && myCurrentGameState == new GameState(PluginLoginState))
        {
            myFacebookLoginAndStartGame = false;
            AnalyticsManager.Singleton.TrackEventForReliance ("Main_Screen", new string[]{"Start"});
            UILoadingScreen.Singleton.SetVisibleStartObject(false);

            CurrentGameState = "LoginState";
            myCurrentGameState = new GameState(LoginState);
        }
        else
        {
            UILoadingScreen.Singleton.SetVisibleStartButton();
        }
    }

    public List<string> FacebookAppFriendList
    {
        get { return myFacebookAppFriendList; }
    }

    /// <summary>
    /// On error it logs and returns without touching the list or myIsWaitingNetwork. Otherwise it
    /// appends the id of each entry in the response's data array and then lets clicks through
    /// again.
    /// </summary>
    private void FacebookCallbackFindAppUser(FBResult _result)
    {
        if (!string.IsNullOrEmpty(_result.Error))
        {
            ZENTATROLogger.Log("Error to find app friends in Facebook: " + _result.Error, ZENTATROLogger.LEVEL.ERROR);
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(_result.Text);

        if (myFacebookAppFriendList == null)
            myFacebookAppFriendList = new List<string>();

        for (int i = 0; i < jsonData["data"].Count; ++i)
        {
            string strFriendId = (string)jsonData["data"][i]["id"];
            myFacebookAppFriendList.Add(strFriendId);
        }

        myIsWaitingNetwork = false;
    }

    /// <summary>
    /// Input and the network block are released before any result check, so every outcome unblocks
    /// the screen. When the enabler exists, the navigation bar is hidden again.
    /// </summary>
    private void FacebookCallbackRequestFriend(FBResult result)
    {
        this.myIsWaitingNetwork = false;
        UIWindow.CloseNetworkBlock();

		if (ImmersiveModeEnabler.Singleton != null)
		{
			ImmersiveModeEnabler.Singleton.HideNavigationBar();
		}

        if (!string.IsNullOrEmpty(result.Error))
        {
            ZENTATROLogger.Log("Error RequestFriend : " + result.Error, ZENTATROLogger.LEVEL.ERROR);
            return;
        }

        // Response text naming an unresolved host or an unreachable address counts as a connection
        // problem and shows a notice instead of logging the result.
        if(result.Text.Contains("ERR_NAME_NOT_RESOLVED") || result.Text.Contains("ERR_ADDRESS_UNREACHABLE"))
        {
            UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("89_DESCRIPTION"), null, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("0_OK"));
            return;
        }
        ZENTATROLogger.Log("Request Result : " + result.Text);
    }
    #endregion //LoadingScreenButtonEvent

	/// <summary>
	/// Records whether a default hench exists, which changes what a GET_RANDOMUSER or CHANGE_NAME
	/// result does during login.
	/// </summary>
	public void SetHaveDefaultHench(bool haveDefaultHench)
	{
		myHaveDefaultHench = haveDefaultHench;
	}

	/// <summary>
	/// Dispatches server results by FUNC_ID. LOGIN picks between account linking, nickname entry,
	/// avatar selection and a full data load. GET_ALLDATA and team or default hench selection
	/// finish the load and advance the state. START_BATTLE preloads henches and opens the puzzle
	/// scene. The remaining ids open windows or send follow-up requests.
	/// </summary>
	public void OnSuccessfulCall(FUNC_ID funcID, System.Object param = null)
	{
		ZENTATROLogger.Log ("Succeeded for " + funcID.ToString());

		if (funcID == FUNC_ID.FN_ID_LOGIN_USER)
		{
			myIsLoggedIn = true;
			// Each login starts by assuming a default hench; only the string-param and hench-less
			// account paths clear this.
			myHaveDefaultHench = true;
			// Later calls send the logged-in player's id, also when the stored one is unchanged.
			SystemConfig.ID_PLAYER = UserDataTable.Singleton.Player.ID;
			// A string param stores the player's new id and leads to avatar selection.
			// OtherAccountInfo carries another account's id, name and hench flag. Null is the
			// plain path for an existing stored id.
			if (param != null) {
				if (param.GetType () == typeof(string)) {
					SystemConfig.StoredUserID = UserDataTable.Singleton.Player.ID;
					myHaveDefaultHench = false;
				}
				else if (param.GetType () == typeof(NetworkComm.OtherAccountInfo)) {

					NetworkComm.OtherAccountInfo data = (NetworkComm.OtherAccountInfo)param;
					// When a different user id is already stored, the link window shows the other
					// account and this handler stops; the flow continues from whatever that window
					// does.
					if (!string.IsNullOrEmpty (SystemConfig.StoredUserID) && !data.ID.Equals (SystemConfig.StoredUserID)) {
						UINoticeLinkData uiLinkData = (UINoticeLinkData)UIWindow.GetUIWindowWithName ("UINoticeLinkData");
						uiLinkData.SetInfo ((NetworkComm.OtherAccountInfo)param);
						uiLinkData.Open (false);
						return;
					} 

					// Otherwise the other account's id becomes the stored id, the request player
					// id and the table's player id.
					SystemConfig.StoredUserID = SystemConfig.ID_PLAYER = data.ID;
					SystemConfig.StoredUserName = data.Name;
					UserDataTable.Singleton.Player.ID = SystemConfig.ID_PLAYER;

					// An account with a hench loads all data at once. One without a hench asks for
					// a nickname when no name is stored, and otherwise opens avatar selection.
					if (data.WithHench) {
						UILoadingScreen.Singleton.SetLoadingText ("LABEL_LOADING01");
						ClientNetwork.UPDATE_ALLDATA (this);
						return;
					} else {
						myHaveDefaultHench = false;
						if (string.IsNullOrEmpty (SystemConfig.StoredUserName))
							UIWindow.GetUIWindowWithName ("UINoticeNicknameInput").Open (true);
						else
							UIWindow.GetUIWindowWithName ("UISelectAvatarHench").Open (false);
						return;
					}
				}
			} else {
				// With no stored id, a user without a platform id stores the new id and goes to
				// avatar selection, while a platform user stores it and continues below. An
				// existing stored id that differs from the player's id is replaced.
				if (string.IsNullOrEmpty (SystemConfig.StoredUserID)) {
					if (string.IsNullOrEmpty (SystemConfig.StoredServicePlatformID)) {
						SystemConfig.StoredUserID = UserDataTable.Singleton.Player.ID;
						UIWindow.GetUIWindowWithName ("UISelectAvatarHench").Open (false);
						return;
					} else if (!string.IsNullOrEmpty (SystemConfig.StoredServicePlatformID)) {
						SystemConfig.StoredUserID = UserDataTable.Singleton.Player.ID;
					} else {
						ZENTATROLogger.Log ("Shouldn't reach to here. Param is null? " + (param == null) + " : Param type? " + (param != null ? param.GetType ().ToString () : "NULL") + " : StoredUserID? " + SystemConfig.StoredUserID + " : StoredUserName? " + SystemConfig.StoredUserName + " : StoredSocialPlatformID? " + SystemConfig.StoredServicePlatformID, ZENTATROLogger.LEVEL.ERROR);
					}
				} else if (!SystemConfig.StoredUserID.Equals (UserDataTable.Singleton.Player.ID)) {
					SystemConfig.StoredUserID = UserDataTable.Singleton.Player.ID;
				}
			}

			// The checks run in order: a platform user with no stored name is asked for a nickname
			// first, a string param then leads to avatar selection, and a null param loads all
			// data and copies the app friend ids onto the player.
			if (!string.IsNullOrEmpty (SystemConfig.StoredServicePlatformID) && string.IsNullOrEmpty (SystemConfig.StoredUserName))
				UIWindow.GetUIWindowWithName ("UINoticeNicknameInput").Open (true);
			else if (param != null && param.GetType () == typeof(string))
				UIWindow.GetUIWindowWithName ("UISelectAvatarHench").Open (false);
			else if (param == null) {                
				UILoadingScreen.Singleton.SetLoadingText ("LABEL_LOADING01");
				ClientNetwork.UPDATE_ALLDATA (this);
				UserDataTable.Singleton.Player.ServicePlatformFriendID = myFacebookAppFriendList.ToArray();
			} else {
				ZENTATROLogger.Log ("Shouldn't reach to here. Param is null? " + (param == null) + " : Param type? " + (param != null ? param.GetType ().ToString () : "NULL") + " : StoredUserID? " + SystemConfig.StoredUserID + " : StoredUserName? " + SystemConfig.StoredUserName + " : StoredSocialPlatformID? " + SystemConfig.StoredServicePlatformID, ZENTATROLogger.LEVEL.ERROR);
			}
		}
		else if (funcID == FUNC_ID.FN_ID_GET_ALLDATA)
		{
			// With no leader in the current team, the first team that has a leader is selected.
			// Its SELECT_TEAM result then advances the state in the same way as below.
			if (HenchTeamDataTable.Singleton.CurTeamData.GetMember (0) == null) {
				ClientNetwork.SELECT_TEAM (this, HenchTeamDataTable.Singleton.GetTeamsWithLeader (true) [0].ID);
				return;
			}

			UILoadingScreen.Singleton.LoadingProgress = 1f;

			if(myCurrentGameState == new GameState (ReloadingAllData))
			{
				// Leaving the data reload enters ReloadingGameState with an empty state name.
				CurrentGameState = "";
				myCurrentGameState = new GameState (ReloadingGameState);
			}
			else if(myCurrentGameState == new GameState (LoginState))
			{
				// A first login moves to CheckTutorialState; in any other state the result only
				// fills the progress bar.
				CurrentGameState = "CheckTutorailState";
				myCurrentGameState = new GameState (CheckTutorialState);
			}
		}
        else if (funcID == FUNC_ID.FN_ID_SELECT_DEFAULTHENCH || funcID == FUNC_ID.FN_ID_SELECT_TEAM)
        {
            UILoadingScreen.Singleton.LoadingProgress = 1f;

			if(myCurrentGameState == new GameState (ReloadingAllData))
			{
				CurrentGameState = "";
				myCurrentGameState = new GameState (ReloadingGameState);
			}
			else if(myCurrentGameState == new GameState (LoginState))
			{
				CurrentGameState = "CheckTutorailState";
				myCurrentGameState = new GameState (CheckTutorialState);
			}
        }
		else if (funcID == FUNC_ID.FN_ID_GET_PVPOPPONENT)
		{
			// A null table in the result asks whether to edit the team; any other result opens the
			// arena.
			FriendDataTable friend = (FriendDataTable)param;

			if (friend == null) {
				UIWindow.ShowMessagebox (LocalizeUILabel.Get ("22_DESCRIPTION"), OnEditTeam, LocalizeUILabel.Get ("0_NOTICE"), LocalizeUILabel.Get ("22_YES"), LocalizeUILabel.Get ("22_NO"));
			} else {
				UIArena.OpenUIForArena ();
			}
		}
        else if (funcID == FUNC_ID.FN_ID_GET_NOTIFICATION)
        {
            // A notification fetch is followed by a full data load.
            UILoadingScreen.Singleton.SetLoadingText("LABEL_LOADING01");
            ClientNetwork.UPDATE_ALLDATA(this);
        }
		else if (funcID == FUNC_ID.FN_ID_GET_RANDOMUSER || funcID == FUNC_ID.FN_ID_CHANGE_NAME)
		{
			// Ignored outside login (the nickname box also opens in town). During login it leads
			// to avatar selection or a full data load.
			if (myCurrentGameState != new GameState(LoginState))
				return;

			if (!myHaveDefaultHench) {
				UIWindow.GetUIWindowWithName ("UISelectAvatarHench").Open (false);
			} else {
				UILoadingScreen.Singleton.SetLoadingText("LABEL_LOADING01");
				ClientNetwork.UPDATE_ALLDATA(this);
			}
		}
        else if(funcID == FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)
        {
            // The confirmed purchase is consumed through IAPManager by its store IAP id, confirmed
            // to the player, and logged with the gems granted and the new gem balance.
            NetworkComm.PurchasedStoreItem itemData = (NetworkComm.PurchasedStoreItem)param;

            StoreData storeItem = StoreDataTable.Singleton.Find(itemData.ID);

            IAPManager.Singleton.ConsumeItem(storeItem.IAP_ID);
            UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("120_DESCRIPTION"), null, LocalizeUILabel.Get("120_TITLE"), LocalizeUILabel.Get("120_YES"));
            AnalyticsManager.Singleton.TrackEventForReliance ("Store", new string[]{storeItem.IAP_ID}, AnalyticsManager.RGACURRENCY.DIAMOND, itemData.RewardGem.ToString(), UserDataTable.Singleton.Player.Gems.ToString ());

        }
		else if (funcID == FUNC_ID.FN_ID_START_BATTLE)
		{
			EncounterData encounterData = (EncounterData)param;

			// Hench ids are de-duplicated through the dictionary, so each bundle is spawned once,
			// and only spawns that StartSpawning accepts are counted. Example: ids A, B, A with A
			// accepted and B refused gives a count of 1.
			myHenchToLoadBeforePVE.Clear ();
			myHenchToLoadBeforePVE.AddRange (GetAllHenchsInvolvedToCurPVE (encounterData));

			Dictionary<string, bool> spawningHenchs = new Dictionary<string, bool> ();
			for (int i = 0; i < myHenchToLoadBeforePVE.Count; ++i) {
				if (spawningHenchs.ContainsKey (myHenchToLoadBeforePVE [i].HenchID))
					continue;

				if (AssetBundleManager.Singleton.StartSpawning (AssetVersionData.AssetBundleKind.ABKIND_HENCH, myHenchToLoadBeforePVE [i].HenchID, OnFinishToDownload, true))
					spawningHenchs [myHenchToLoadBeforePVE [i].HenchID] = true;
			}

			// With spawns pending, the coroutine waits for OnFinishToDownload to bring the count
			// to zero; with none, the puzzle scene loads at once.
			if (spawningHenchs.Count > 0) {
				myDownloadCount = spawningHenchs.Count;
				StartCoroutine (StartingTutorialPVE ());
				return;
			}

			myAsyncOpForLoadScene = SceneLoader.Singleton.LoadScene ("puzzle", false);
		
			CurrentGameState = "WaitingPuzzleSceneState";
			myCurrentGameState = new GameState (WaitingPuzzleSceneState);
		}
	}

	/// <summary>
	/// Collects team members 0 and 1, the rented friend's first hench and the henches of every
	/// wave, skipping wave henches whose ids match those first three. Wave ids are not added to the
	/// name list, so repeats across waves stay in the result. Example: team X and Y, rented Y, wave
	/// 1 X and Z, wave 2 Z gives X, Y, Z, Z. The caller removes the repeats by id.
	/// </summary>
	private List<HenchUserData> GetAllHenchsInvolvedToCurPVE(EncounterData data)
	{
		List<string> henchName = new List<string> ();
		List<HenchUserData> henchList = new List<HenchUserData> ();

		HenchUserData leader = HenchTeamDataTable.Singleton.CurTeamData.GetMember (0);
		if (leader != null) {
			henchList.Add (leader);
			henchName.Add (leader.HenchID);
		}

		HenchUserData member = HenchTeamDataTable.Singleton.CurTeamData.GetMember (1);
		if (member != null && !henchName.Contains (member.HenchID)) {
			henchList.Add (member);
			henchName.Add (member.HenchID);
		}

		if (FriendDataTable.Singleton.FriendForRentingHench != null
			&& !henchName.Contains (FriendDataTable.Singleton.FriendForRentingHench.HenchList [0].HenchID)) {
			henchList.Add (FriendDataTable.Singleton.FriendForRentingHench.HenchList [0]);
			henchName.Add (FriendDataTable.Singleton.FriendForRentingHench.HenchList [0].HenchID);
		}

		HenchUserData[] henchData = null;
		// Waves are numbered from 1 up to and including TotalWave.
		for (int i = 1; i <= data.TotalWave; ++i) {
			henchData = data.BuildWave (i);
			for (int j = 0; j < henchData.Length; ++j) {
				if (henchName.Contains (henchData [j].HenchID))
					continue;

				henchList.Add (henchData [j]);
			}
		}

		return henchList;
	}

	/// <summary>
	/// Checks the counter at the end of each frame. Once it is zero or below, it loads the puzzle
	/// scene and enters WaitingPuzzleSceneState.
	/// </summary>
	IEnumerator StartingTutorialPVE()
	{
		while (myDownloadCount > 0) {
			yield return new WaitForEndOfFrame ();
		}

		myAsyncOpForLoadScene = SceneLoader.Singleton.LoadScene ("puzzle", false);
		CurrentGameState = "WaitingPuzzleSceneState";
		myCurrentGameState = new GameState (WaitingPuzzleSceneState);
	}

	/// <summary>
	/// Called once per finished hench spawn; the spawned object is not used.
	/// </summary>
	private void OnFinishToDownload(GameObject nullObject)
	{
		myDownloadCount--;
	}

	/// <summary>
	/// An invalid session on GET_ALLDATA or a missing user id on LOGIN shows a box whose OK runs
	/// NetworkComm.OnErrorCantProcess. A missing or sold-out item on purchase shows a notice only.
	/// Every other case goes through ShowReloadMessagebox, with some result codes adding the
	/// player, subzone or team id to the detail.
	/// </summary>
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		ZENTATROLogger.Log ("Failed for " + funcID.ToString() + " ResultCode: " + resultCode.ToString ());

		if (funcID == FUNC_ID.FN_ID_GET_ALLDATA)
		{
			if(resultCode == RESULT_CODE.FAIL_INVALID_SESSION)
			{
				// The localized text receives the numeric function id as its only format argument.
				string _description = string.Format(LocalizeUILabel.Get("25_DESCRIPTION"),(int)funcID);
				
				UIWindow.ShowConfirmMessagebox(_description, NetworkComm.Singleton.OnErrorCantProcess, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("0_OK"));
			}
			else
				NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString());
		}
        else if (funcID == FUNC_ID.FN_ID_LOGIN_USER)
        {
            if(resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                // Here the stored user id is format argument 0 and the function id argument 1.
                string _description = string.Format(LocalizeUILabel.Get("23_DESCRIPTION"), SystemConfig.StoredUserID, (int)funcID);
                UIWindow.ShowConfirmMessagebox(_description, NetworkComm.Singleton.OnErrorCantProcess, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("0_OK"));
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + SystemConfig.ID_PLAYER);
            }
        }
		else if (funcID == FUNC_ID.FN_ID_SELECT_TEAM)
		{
			if(resultCode == RESULT_CODE.FAIL_INVALID_SESSION)
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + SystemConfig.ID_PLAYER);
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString());
			}
		}
        else if (funcID == FUNC_ID.FN_ID_START_BATTLE)
        {
            if(resultCode == RESULT_CODE.FAIL_INVALID_SESSION)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SubzoneToPlay ID " + EncounterDataTable.Singleton.SubzoneToPlay.ID);
            }
            else if (resultCode == RESULT_CODE.FAIL_PVP_TEAM)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for CurTeam ID " + UserDataTable.Singleton.Player.TeamID);
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
		else if (funcID == FUNC_ID.FN_ID_SELECT_DEFAULTHENCH)
		{
			// OnEditTeam is assigned as the retry before the reload box is shown, so it is in
			// place when that box is answered.
			NetworkComm.Singleton.OnRetry = OnEditTeam;
			NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
		}
		else if (funcID == FUNC_ID.FN_ID_GET_PVPOPPONENT) {
			NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString ());
		}
        else if (funcID == FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)
        {
            if(resultCode == RESULT_CODE.FAIL_NOTEXISTED_ITEM)
            {
                
                 UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("78_DESCRIPTION"), null, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("0_OK"));
            }
            else if(resultCode == RESULT_CODE.FAIL_SOLDOUT_ITEM)
            {
                string _description = string.Format(LocalizeUILabel.Get("79_DESCRIPTION"));
                
                UIWindow.ShowConfirmMessagebox(_description, null, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("0_OK"));
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString());
            }
        }
		else
		{
			NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString());
		}
	}

	/// <summary>
	/// Before asking, it waits for the result of the check, ignoring the start event. If nothing
	/// needs downloading, the loading screen is ended.
	/// </summary>
	public void OnDownloadCheckEvent(bool isForStart, int numberToDownload = -1, WWW downloadWWW = null, AssetVersionData dataToDownload = null)
	{
		if (isForStart)
			return;

		if (numberToDownload > 0)
		{
            // Yes downloads with OnDownloadEvent as the progress callback. No quits the
            // application, or only shows a notice in the editor.
            UIWindow.ShowMessagebox(LocalizeUILabel.Get("3_DESCRIPTION"), OnDownloadDecisionOnDemand, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("3_YES"), LocalizeUILabel.Get("0_QUIT"));
		}
		else
		{
			UILoadingScreen.Singleton.EndLoad();
		}
	}

	/// <summary>
	/// Progress for on-demand downloads. The start event resets the bar to 0, a positive remaining
	/// count shows the manager's download rate, and zero fills the bar and ends the loading screen.
	/// Negative counts change nothing.
	/// </summary>
	public void OnDownloadEvent(bool isForStart, int numbertoDownload = -1, WWW downloadWWW = null, AssetVersionData dataToDownload = null)
	{
		if (isForStart)
		{
			UILoadingScreen.Singleton.LoadingProgress = 0;
			return;
		}

		if (numbertoDownload > 0)
		{
			UILoadingScreen.Singleton.LoadingProgress = AssetBundleManager.Singleton.DownloadRate;
		}
		else if(numbertoDownload == 0)
		{
			UILoadingScreen.Singleton.LoadingProgress = 1f;
			UILoadingScreen.Singleton.EndLoad ();		
		}
	}

	/// <summary>
	/// Set only when the player agrees to a required download, so minimum-mode and zero-count
	/// downloads do not report success to analytics.
	/// </summary>
	private bool myIsDownloadStart = false;

	/// <summary>
	/// Receives the result of the check started by BeginState or OnDownloadOptions. With items to
	/// download it offers the full or icon-only choice, downloads without asking in minimum mode,
	/// or asks before downloading. With no items it still runs the download step, whose completion
	/// fills the bar.
	/// </summary>
	public void OnABManagerCheckEvent(bool isForStart, int numberToDownload = -1, WWW downloadWWW = null, AssetVersionData dataToDownload = null)
	{
		if (isForStart)
			return;

		if (numberToDownload > 0)
		{
			// Downloads that include ABKIND_HENCH or ABKIND_ZONE bundles offer a choice: the full size, or
			// only the ABKIND_ICON items not yet downloaded. Sizes are whole MB, rounded down.
			// Example: 5,000,000 bytes → 4 MB.
			List<AssetVersionData> needToDownloadListCopy = new List<AssetVersionData> (AssetBundleManager.Singleton.ActualNeedToDownloadList);
			bool hasOldVersionDataToDownload = false;
			// totalSize is the manager's own total, not a sum over this list, while optionalSize
			// counts only icon items not yet downloaded.
			long totalSize = AssetBundleManager.Singleton.DownloadTotalSize;
			long optionalSize = 0;
			for(int index = 0; index < needToDownloadListCopy.Count; ++index)
			{
                if (needToDownloadListCopy[index].DownloadURL.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_HENCH))
                   || needToDownloadListCopy[index].DownloadURL.Contains(AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ZONE)))
                {
                        hasOldVersionDataToDownload = true;
                }
                else if (needToDownloadListCopy [index].DownloadURL.Contains (AssetVersionData.GetKeyword (AssetVersionData.AssetBundleKind.ABKIND_ICON))) 
                {
                    if (!needToDownloadListCopy [index].HasBeenDownloaded) {
                        optionalSize += needToDownloadListCopy [index].Size;
                    }
				}
			}

			// When no icon bytes are pending, the second button shows the plain no label instead
			// of a size.
			if (hasOldVersionDataToDownload) {
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("106_DESCRIPTION"), OnDownloadOptions, LocalizeUILabel.Get ("0_NOTICE"),
				                        string.Format (LocalizeUILabel.Get ("106_YES"), (totalSize / 1048576) + " MB"), (optionalSize == 0 ? LocalizeUILabel.Get ("0_NO") : string.Format (LocalizeUILabel.Get ("106_NO"), (optionalSize / 1048576) + " MB")),
				                        false);
            }
            else
            {
				// The minimum mode downloads without asking. Other modes ask first and quit if the
				// player declines.
				AssetBundleManager.DownloadOption option = AssetBundleManager.ConvertIntToDownloadOption(SystemConfig.StoredSettingDownload);
				if(option == AssetBundleManager.DownloadOption.DOWNLOAD_MINIMUM)
				{
					UILoadingScreen.Singleton.SetLoadingText("LABEL_LOADING02");
					AssetBundleManager.Singleton.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_DOWNLOADING, new AssetBundleManager.OnAssetBundleEvent(OnABManagerDownloadEvent));
					AssetBundleManager.Singleton.RunDownloading();
				}
				else
				{
                	UIWindow.ShowMessagebox(LocalizeUILabel.Get("3_DESCRIPTION"), OnDownloadDecision, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("3_YES"), LocalizeUILabel.Get("0_QUIT"));
				}
			}
		}
		else
		{
			// This route does not set myIsDownloadStart, so its completion only fills the bar.
			UILoadingScreen.Singleton.SetLoadingText("LABEL_LOADING03");
			AssetBundleManager.Singleton.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_DOWNLOADING, new AssetBundleManager.OnAssetBundleEvent(OnABManagerDownloadEvent));
			AssetBundleManager.Singleton.RunDownloading();
		}
	}

	/// <summary>
	/// Progress for downloads started from the bundle check. Unlike OnDownloadEvent, it does not
	/// end the loading screen on completion; it fills the bar and, after an agreed download, logs
	/// success.
	/// </summary>
	public void OnABManagerDownloadEvent(bool isForStart, int numbertoDownload = -1, WWW downloadWWW = null, AssetVersionData dataToDownload = null)
	{
		if (isForStart)
		{
			UILoadingScreen.Singleton.LoadingProgress = 0;
			return;
		}

		if (numbertoDownload > 0)
		{
			UILoadingScreen.Singleton.LoadingProgress = AssetBundleManager.Singleton.DownloadRate;
		}
		else if(numbertoDownload == 0)
		{
			UILoadingScreen.Singleton.LoadingProgress = 1f;
			if (myIsDownloadStart)
			{
				AnalyticsManager.Singleton.TrackEventForReliance ("Download_Status", new string[]{"Success"});				
			}
		}
	}

	/// <summary>
	/// Yes records the choice, marks the download as agreed and runs it with
	/// OnABManagerDownloadEvent. No records the quit and exits, or in the editor, where
	/// Application.Quit has no effect, only shows a notice.
	/// </summary>
	public void OnDownloadDecision(bool yesToDownload) 
	{
		if(yesToDownload)
		{
			AnalyticsManager.Singleton.TrackEventForReliance ("Download_Required", new string[]{"Download"});
			myIsDownloadStart = true;
			UILoadingScreen.Singleton.SetLoadingText("LABEL_LOADING02");
			AssetBundleManager.Singleton.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_DOWNLOADING, new AssetBundleManager.OnAssetBundleEvent(OnABManagerDownloadEvent));
			AssetBundleManager.Singleton.RunDownloading();
		}
		else
		{
			AnalyticsManager.Singleton.TrackEventForReliance ("Download_Required", new string[]{"Quit"});
            if(Application.platform == RuntimePlatform.OSXEditor
                || Application.platform == RuntimePlatform.WindowsEditor)
                UIWindow.ShowConfirmMessagebox("For applicatoin, it will quit at this point. Stop Editor!", null, "Confirmation", "Ok");
            else
                Application.Quit();
		}
	}

	/// <summary>
	/// Same choice for the on-demand route, without analytics, and using OnDownloadEvent, which
	/// ends the loading screen when the download is done.
	/// </summary>
	public void OnDownloadDecisionOnDemand(bool yesToDownload) 
	{
		if(yesToDownload)
		{
			AssetBundleManager.Singleton.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_DOWNLOADING, new AssetBundleManager.OnAssetBundleEvent(OnDownloadEvent));
			AssetBundleManager.Singleton.RunDownloading();
		}
		else
		{
			if(Application.platform == RuntimePlatform.OSXEditor
			   || Application.platform == RuntimePlatform.WindowsEditor)
				UIWindow.ShowConfirmMessagebox("For applicatoin, it will quit at this point. Stop Editor!", null, "Confirmation", "Ok");
			else
				Application.Quit();
		}
	}

	/// <summary>
	/// Yes stores 1 (full) and asks for confirmation. No moves the setting up one step and checks
	/// only ABKIND_ICON again: 1 → 2, 2 → 3, and anything else becomes 2.
	/// </summary>
	public void OnDownloadOptions(bool yesToDownloadAll)
	{
		if(yesToDownloadAll)
		{
			SystemConfig.StoredSettingDownload = 1;
			ZENTATROLogger.Log("Download option is changed to " + AssetBundleManager.ConvertIntToDownloadOption(1).ToString(), ZENTATROLogger.LEVEL.HIGH);
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("3_DESCRIPTION"), OnDownloadDecision, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("3_YES"), LocalizeUILabel.Get("0_QUIT"));
			AnalyticsManager.Singleton.TrackEventForReliance("AB_Download",new string[]{"Full_Download"});
		}
		else
		{
			int settingValue = SystemConfig.StoredSettingDownload;

			if(settingValue <= 0 || settingValue > 2)
				SystemConfig.StoredSettingDownload = 2;
			else
				SystemConfig.StoredSettingDownload = SystemConfig.StoredSettingDownload + 1;

			ZENTATROLogger.Log("Download option is changed to " + AssetBundleManager.ConvertIntToDownloadOption(SystemConfig.StoredSettingDownload).ToString(), ZENTATROLogger.LEVEL.HIGH);
			// The icon-only check reports back to OnABManagerCheckEvent, so its result goes
			// through the same choices again.
			AssetBundleManager.Singleton.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_CHECKING, new AssetBundleManager.OnAssetBundleEvent(OnABManagerCheckEvent));
			AssetBundleManager.Singleton.RunChecking(AssetVersionData.AssetBundleKind.ABKIND_ICON, false);
			AnalyticsManager.Singleton.TrackEventForReliance("AB_Download",new string[]{"Min_Download"});
		}
	}

    /// <summary>
    /// Yes wipes stored ids and local tables, then sends LOGIN again with the now empty stored user
    /// id, platform id and platform, keeping the app friend list; no does nothing.
    /// </summary>
    public void OnWarningNotExistedUserID(bool yesToResetAndRelogin)
    {
        if (yesToResetAndRelogin)
        {
            DeleteDataLocally();
            myIsLoggedIn = false;
            ClientNetwork.LOGIN(this, SystemConfig.StoredUserID, SystemConfig.StoredServicePlatformID, SystemConfig.StoredServicePlatform, myFacebookAppFriendList.ToArray());
            myStartLogggingIn = true;
        }
    }
    
    /// <summary>
    /// Opens daily rewards even when purchases are still unavailable; that case is only logged.
    /// </summary>
    void OnSuccessToLoadStoreItems()
    {
        if (!IAPManager.Singleton.CanPurchase)
        {
            ZENTATROLogger.Log("Store data hasn't been loaded", ZENTATROLogger.LEVEL.ERROR);
        }
        UIWindow.GetUIWindowWithName("UIDailyRewards").Open(true);
    }
    
    void OnFailToLoadStoreItems()
    {
        // Show Popup.
        UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("131_DESCRIPTION"), null, LocalizeUILabel.Get("0_NOTICE"), LocalizeUILabel.Get("131_YES"));
    }

    /// <summary>
    /// Keeps the loading screen's game service buttons in step with the login flag; called from
    /// StartState and from each game service login, failure and logout callback.
    /// </summary>
    void UpdateGameServiceButtons()
    {
        UILoadingScreen.Singleton.SetGameServiceButtons(GameServiceManager.Singleton.IsLoggedIn);
    }

	/// <summary>
	/// Runs only when push notifications are enabled. It schedules a reminder for each stamina kind
	/// that is not full, with a delay that grows with the missing points, plus a fixed login
	/// reminder of 3 × 24 × 60 × 60 = 259200.
	/// </summary>
	private void SetLocalNotification()
	{

		if (SystemConfig.StoredSettingPushNotification) {

			if (UserDataTable.Singleton != null && UserDataTable.Singleton.Player != null) {
				// Example: 3 missing PVP points give 3 × 1800 = 5400. Full PVP stamina gives 0 and
				// schedules nothing.
				int pvpStamina = UserDataTable.Singleton.Player.MaxPVPStamina - UserDataTable.Singleton.Player.PVPStamina;
				if (pvpStamina > 0) {
					SystemConfig.SetLocalNotification("Mini Monster Mania", LocalizeUILabel.Get("LABEL_PUSHNOTI_PVPSTAMINAREFILL", "UI_LABEL"), (int)(pvpStamina * 1800f));
				}
            
				// Example: 10 missing stamina give 10 × 300 = 3000.
				int stamina = UserDataTable.Singleton.Player.MaxStamina - UserDataTable.Singleton.Player.Stamina;
				if (stamina > 0) {
					SystemConfig.SetLocalNotification("Mini Monster Mania", LocalizeUILabel.Get("LABEL_PUSHNOTI_STAMINAREFILL", "UI_LABEL"), (int)(stamina * 300f));
				}
			}

			int after3Days = 3 * 24 * 60 * 60;
			SystemConfig.SetLocalNotification("Mini Monster Mania", LocalizeUILabel.Get("LABEL_PUSHNOTI_INDUCELOGIN", "UI_LABEL"), after3Days);
		}
	}

    /// <summary>
    /// Called once from StartState; the notice appears only when the device model name contains the
    /// text checked here.
    /// </summary>
    private void ShowWarningForLowEndDevices()
    {
        string deviceModel = SystemInfo.deviceModel;

        if (deviceModel.Contains("iPhone3"))
        {
            UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("125_DESCRIPTION") , null, LocalizeUILabel.Get("125_TITLE"), LocalizeUILabel.Get("125_YES"));
        }
    }

	/// <summary>
	/// Polls every 0.1 seconds until the game service clears its pause flag, then closes the game
	/// service window if the service is not logged in.
	/// </summary>
	IEnumerator CheckSocialLogined()
	{
		while (GameServiceManager.Singleton.isPauseState) {
			yield return new WaitForSeconds (0.1f);
		}

		if (!GameServiceManager.Singleton.IsLoggedIn) {
			UIWindow.GetUIWindowWithName ("UIGameService").Close ();
		}
	}


}
