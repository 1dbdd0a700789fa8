/*
 * Runs the battle start and result sequences as a chain of scene objects and reacts to the server
 * replies for battle results. Init fills two dictionaries that map scene kinds to BaseEventScene
 * instances. SetResultScene and SetStartScene stop every coroutine on this component, send UI
 * button clicks to the chosen scene's OnButtonClick and start that scene's PlayContent coroutine.
 * StartResult and StartWave record the battle context and begin at RESULT_FIRST or START_FIRST.
 * OnSuccessfulCall stores reward data and moves to RESULT_SECOND, or leaves that step to a
 * GET_USER reply when a level-up is pending. OnFailedCall mostly reloads the "load" scene or shows
 * a reload message box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 결과창 관련 매니저
/// 동작은 바로지나갈 수 없고, PlayContent로 호출해야 한다.
/// 내부 OnButtonClick에 원하는 버튼 참조해 넣어주고, 버튼에 이걸 넣으면 된다.
/// </summary>
public class ResultManager : MonoBehaviour, JaltaTo.NetworkCaller
{

    /// <summary>
    /// Signature of a scene's click handler; SetResultScene and SetStartScene bind it to the
    /// OnButtonClick of the scene they start.
    /// </summary>
    private delegate void OnButtonClickDelegate(UIButton button);
    /// <summary>
    /// Keys of ResultSceneDictionary. Init registers RESULT_FIRST through RESULT_ANIMATION, so NONE
    /// has no entry, and SetResultScene(NONE) only clears the click handler.
    /// </summary>
    public enum RESULTSCENEKIND : int
    {
        NONE = 0,
        RESULT_FIRST,
        RESULT_SECOND,
        RESULT_THIRD,
        RESULT_FOURTH,
        RESULT_ANIMATION,
    }

    public enum REWARD_KIND
    {
        NONE = 0,
        HENCHBOX,
        FORMULA,
    }

    public REWARD_KIND rewardKind;

    /// <summary>
    /// Filled by Init with one new scene object per result kind, and passed the manager itself
    /// through PlayContent so scenes can read and drive its fields.
    /// </summary>
    private Dictionary<RESULTSCENEKIND, BaseEventScene> ResultSceneDictionary = new Dictionary<RESULTSCENEKIND, BaseEventScene>();
    /// <summary>
    /// Keys of StartSceneDictionary; Init registers START_FIRST, START_LABEL and START_BOSS, and
    /// NONE has no entry.
    /// </summary>
    public enum STARTSCENEKIND : int
    {
        NONE = 0,
        START_FIRST,
        START_LABEL,
        START_BOSS,
    }

    private Dictionary<STARTSCENEKIND, BaseEventScene> StartSceneDictionary = new Dictionary<STARTSCENEKIND, BaseEventScene>();
    /// <summary>
    /// Pairs a hench with the item kind its reward box shows; the parameterless constructor gives a
    /// null hench and ITEMKIND.NONE.
    /// </summary>
    public class HenchDataForReward
    {
        public HenchUserData henchUserData;
        public UIPuzzleRewardBoxAni.ITEMKIND rewardKind;

        public HenchDataForReward()
        {
            henchUserData = null;
            rewardKind = UIPuzzleRewardBoxAni.ITEMKIND.NONE;
        }

        public HenchDataForReward(HenchUserData data, UIPuzzleRewardBoxAni.ITEMKIND kind)
        {
            henchUserData = data;
            rewardKind = kind;
        }
    }

    /// <summary>
    /// Same pairing as HenchDataForReward, but for mixing data; the parameterless constructor gives
    /// null data and ITEMKIND.NONE.
    /// </summary>
    public class MixingDataForReward
    {
        public HenchMixingData mixingData;
        public UIPuzzleRewardBoxAni.ITEMKIND rewardKind;

        public MixingDataForReward()
        {
            mixingData = null;
            rewardKind = UIPuzzleRewardBoxAni.ITEMKIND.NONE;
        }

        public MixingDataForReward(HenchMixingData data, UIPuzzleRewardBoxAni.ITEMKIND kind)
        {
            mixingData = data;
            rewardKind = kind;
        }
    }

    public enum GAME_STATE
    {
        NONE = 0,
        NORMAL,
        BOSS,
        WORLDBOSS,
    }

    /// <summary>
    /// Recorded from the STAGE_FINISH reply and read when GET_USREWORLDBOSS succeeds.
    /// </summary>
    public string WorldBossID = string.Empty;

    /// <summary>
    /// Handler of the scene now playing. OnButtonClick forwards to it, and clicks are dropped while
    /// it is null, for example after a scene kind with no dictionary entry.
    /// </summary>
    private OnButtonClickDelegate myCurButtonClickDelegate;

    // UI Registration variables.
    private UICompRegister myUIRegister;
    /// <summary>
    /// Opened by StartWave and StartLastPang; ShowingLastPang closes it again after one second.
    /// </summary>
    public UIWindow WindowBackground;

    public UIWindow WindowResult;
    public GameObject ParentVictory;
    public GameObject ParentLose;
    public GameObject windowKO;
    public GameObject ParentMainHench;
    public GameObject ParentAssistHench;

    public UIEQuestPuzzleReward WindowQuestReward;

    public UIWindow WindowReward;
    public UIPuzzleRewardBoxAni WindowBoxAni;
    public UIHenchInfo WindowRewardHench;
    public UIResultScroll WindowResultScroll;
    public HenchDataForReward[] myRewardHenchs;
    public MixingDataForReward[] myRewardMixDatas;
    /// <summary>
    /// Set by StartResult. On a PVP reply it chooses between win analytics plus RESULT_SECOND and
    /// loss analytics plus a scene reload; on failed calls it decides whether a loss event is
    /// logged.
    /// </summary>
    public bool myIsForWin;
    public bool IsForQuitGame;
    public EncounterData myEncounterData;
    public EncounterQuestData myEQuestData;

    public UIWindow WindowWave;
    public GameObject ParentPlayerSide;
    public GameObject ParentEnemySide;

    public UIWindow WindowLastPang;
    public UIBossHenchInfo WindowBossHenchInfo;
    public UIBossDeathInfo WindowBossDeathInfo;
    public UIRandomFriendInvite InviteRandomFriend;


    /// <summary>
    /// Overwritten only when a reward reply carries a non-null owner, so without one the previous
    /// value stays.
    /// </summary>
    public FriendData RentedHenchOwner;

    public UIWindow StageClear;

    public UILevelup windowLevelup;
    public UILevelup windowPvpLevelUp;
    public UIPVPReward windowPvpReward;
    public int myRewardMixingIndex;
    public int myRewardHenchIndex;

    public UIGemStore windowGemStore;
    public UITeamChange windowTeamChange;

    //network
    public bool IsNetworkConnected;
    /// <summary>
    /// False after Init and after StartWave (when TurnManager.Singleton exists), true after
    /// StartResult.
    /// </summary>
    public bool IsEndGame;
    public int myCurWaveNum;
    public int myTotalWaveNum;
    public GAME_STATE gameState;
    public bool myStartShowingWaveUI;
    /// <summary>
    /// Holds the PVE or special battle reward. A PVP reply sets it to null and a battle reply sets
    /// myPVPRewardData to null, so the GET_USER branch checks the level-up flag of the latest
    /// battle only.
    /// </summary>
    public NetworkComm.EncounterReward myRewardData;
    public NetworkComm.PVPReward myPVPRewardData;
    public NetworkComm.LevelupReward levelupReward;
    /// <summary>
    /// Stored from the discover-reward reply; when it reports a level-up, the boss info window is
    /// filled only once GET_USER answers.
    /// </summary>
    public NetworkComm.EncounterReward worldBossDiscoverReward;
    /// <summary>
    /// Cleared on the failure paths and on a PVP loss before the scene reload.
    /// </summary>
    public bool IsWaitingNetwork;
    /// <summary>
    /// True when no event quest matches the encounter or after a special battle; otherwise it
    /// copies the event quest's IsCleared flag.
    /// </summary>
    public bool myEQ;

    // Use this for initialization
    void Start()
    {
        // Init builds both scene dictionaries and hooks the click forwarding, so scenes can be
        // started only after this has run.
        this.Init();
    }

    // Call this before use.
    private void Init()
    {
        // The UI register is looked up and given the click delegate only once; a repeated Init
        // keeps that registration.
        if (this.myUIRegister == null)
        {
            this.myUIRegister = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
            this.myUIRegister.SetOnButtonClickDelegate(new UICompRegister.OnButtonClickDelegate(this.OnButtonClick));
        }


        // The indexer assignments below replace existing entries, so each Init call swaps in fresh
        // scene objects rather than adding duplicates.
        if (null == ResultSceneDictionary)
            ResultSceneDictionary = new Dictionary<RESULTSCENEKIND, BaseEventScene>();

        ResultSceneDictionary[RESULTSCENEKIND.RESULT_FIRST] = new ResultFirstScene();
        ResultSceneDictionary[RESULTSCENEKIND.RESULT_SECOND] = new ResultSecondScene();
        ResultSceneDictionary[RESULTSCENEKIND.RESULT_THIRD] = new ResultThirdScene();
        ResultSceneDictionary[RESULTSCENEKIND.RESULT_FOURTH] = new ResultfourthScene();
        ResultSceneDictionary[RESULTSCENEKIND.RESULT_ANIMATION] = new ResultRewardAniScene();

        if (null == StartSceneDictionary)
            StartSceneDictionary = new Dictionary<STARTSCENEKIND, BaseEventScene>();

        StartSceneDictionary[STARTSCENEKIND.START_FIRST] = new StartFirstScene();
        StartSceneDictionary[STARTSCENEKIND.START_BOSS] = new StartBossScene();
        StartSceneDictionary[STARTSCENEKIND.START_LABEL] = new StartlabelScene();

        IsEndGame = false;
    }

    /// <summary>
    /// A null epData keeps the encounter and event quest data of the previous call; the win and
    /// quit flags are set either way.
    /// </summary>
    public void StartResult(EncounterData epData, bool isForWin, bool isQuit = false)
    {
        if (null != epData)
        {
            myEncounterData = epData;
            // The event quest is looked up by the encounter ID; OnSuccessfulCall later reads its
            // ID and IsCleared.
            myEQuestData = EncounterQuestDataTable.Singleton.Find(epData.ID);
        }

        myIsForWin = isForWin;
        IsForQuitGame = isQuit;

        IsEndGame = true;

        SetResultScene(RESULTSCENEKIND.RESULT_FIRST);
    }


    /// <summary>
    /// Registered with the UI register in Init; it forwards each click to whichever scene started
    /// most recently.
    /// </summary>
    private void OnButtonClick(UIButton button)
    {
        if (null != myCurButtonClickDelegate)
            myCurButtonClickDelegate(button);
    }

    /// <summary>
    /// The handler is replaced before the coroutine restarts, so a click arriving after this call
    /// reaches the new scene and not the old one.
    /// </summary>
    public void SetResultScene(RESULTSCENEKIND sceneKind)
    {
        if (ResultSceneDictionary.ContainsKey(sceneKind))
        {
            myCurButtonClickDelegate = null;
            myCurButtonClickDelegate = new OnButtonClickDelegate(ResultSceneDictionary[sceneKind].OnButtonClick);

            // StopAllCoroutines ends every coroutine started on this component, including a
            // running scene and a ShowingLastPang run.
            StopAllCoroutines();
            StartCoroutine(ResultSceneDictionary[sceneKind].PlayContent(this));

        }
        else
            myCurButtonClickDelegate = null;
    }

    /// <summary>
    /// The background opens and the wave numbers are stored even when TurnManager.Singleton is
    /// null; only with a TurnManager does IsEndGame reset and START_FIRST start.
    /// </summary>
    public void StartWave(int curWaveNum, int totalWaveNum, HenchTeamData playerTeam, HenchTeamData enemyTeam)
    {
        WindowBackground.Open();

        myCurWaveNum = curWaveNum;
        myTotalWaveNum = totalWaveNum;

        if (TurnManager.Singleton == null)
            return;

        IsEndGame = false;

        SetStartScene(STARTSCENEKIND.START_FIRST);
    }

    /// <summary>
    /// Works like SetResultScene over the start dictionary, and shares the same handler field and
    /// coroutine stop.
    /// </summary>
    public void SetStartScene(STARTSCENEKIND sceneKind)
    {
        if (StartSceneDictionary.ContainsKey(sceneKind))
        {
            myCurButtonClickDelegate = null;
            myCurButtonClickDelegate = new OnButtonClickDelegate(StartSceneDictionary[sceneKind].OnButtonClick);

            StopAllCoroutines();
            StartCoroutine(StartSceneDictionary[sceneKind].PlayContent(this));
        }
        else
            myCurButtonClickDelegate = null;
    }

    /// <summary>
    /// The IsOpened check keeps a second call from starting another ShowingLastPang while the
    /// window is up.
    /// </summary>
    public void StartLastPang()
    {
        if (WindowLastPang.IsOpened)
            return;

        WindowBackground.Open();
        StartCoroutine(ShowingLastPang());
    }

    /// <summary>
    /// Shows the last pang window for one second, closes it with the background, then sets the
    /// puzzle manager's last bomb state. A scene switch within that second stops this coroutine, so
    /// both windows stay open and the state is not set.
    /// </summary>
    private IEnumerator ShowingLastPang()
    {
        WindowLastPang.Open();
        yield return new WaitForSeconds(1f);

        WindowBackground.Close();
        WindowLastPang.Close();

        //라스트 팡 시작
        TurnManager.Singleton.PuzzleManager.lastbombstate = PuzzleManager.LASTBOMBSTATE.LASTBOMB;
    }
    #region yggytggf

    /// <summary>
    /// Confirm box callback for a missing PVP opponent; it ignores the answer and loads the "load"
    /// scene.
    /// </summary>
    private void OnNotExistedStage(bool isYes)
    {
        SceneLoader.Singleton.LoadScene("load", false);
    }
    #endregion

    #region network
    /// <summary>
    /// Dispatches on funcID; param is cast to the reward type that each request returns.
    /// </summary>
    public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
    {

        // Stage Reward
        if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_BATTLERESULT)
        {
            // The direct cast throws if param is not an EncounterReward; the PVP reward is cleared
            // so the GET_USER branch ignores it.
            myRewardData = (NetworkComm.EncounterReward)param;
            myPVPRewardData = null;

            // 해당 이벤트 던전이 클리어 되어 있을 경우.
            if (myRewardData.IsEQCleared)
            {
                // Reads myEQuestData.ID, which StartResult set from the encounter ID.
                QuestManager.CheckQuests(QuestData.DestCondKind.QUEST_CLEAR, "", QuestData.CountCondKind.NONE, QuestData.BoolCondKind.NONE, myEQuestData.ID);
            }

            if (myRewardData.DiscoverWorldBoss)
            {
                // WorldBossID is kept so the later GET_USREWORLDBOSS reply can look the boss up.
                WindowBossHenchInfo.bossSequence.IsFirstDiscoverd = true;
                WorldBossID = myRewardData.DiscoveredWorldBossID;
            }

            if (null != myRewardData.RentedHenchOwner)
            {
                RentedHenchOwner = myRewardData.RentedHenchOwner;
            }

            UIWindow.CloseNetworkBlock();

            // The rate popup needs all of: not rated yet, encounter "10105" present and cleared,
            // and the time-based flag.
            if (!SystemConfig.HasRatedThisApp && EncounterDataTable.Singleton.Find("10105") != null && EncounterDataTable.Singleton.Find("10105").IsCleared)
            {
                if (SystemConfig.NeedToAskRateThisAppForPassingTime)
                    GameServiceManager.Singleton.GameServiceShowRatePopupUI();
            }

            //이퀘 클리어 여부에 따른 퍼즐 드랍
            if (myEQuestData == null)
                myEQ = true;
            else
                myEQ = myEQuestData.IsCleared;

            // With a level-up, RESULT_SECOND is started from the GET_USER branch instead.
            if (myRewardData.IsLevelup() == false)
                SetResultScene(RESULTSCENEKIND.RESULT_SECOND);
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_PVPRESULT)
        {
            // PVP Reward
            UIWindow.CloseNetworkBlock();
            // PVP reply: the battle reward is set to null so GET_USER checks the PVP level-up
            // flag.
            myPVPRewardData = (NetworkComm.PVPReward)param;

            myRewardData = null;

            if (myPVPRewardData.IsCleared)
            {
                QuestManager.CheckQuests(JaltaTo.FUNC_ID.FN_ID_REQUEST_PVPRESULT.ToString(), myPVPRewardData.IsCleared, false);
                DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.PVP_WIN, myPVPRewardData.IsCleared, null);
            }

            WindowResult.Close();

            if (myIsForWin == true)
            {
                // Builds "first_second" from the PVP team members, e.g. "A" and "B" give "A_B";
                // with only the second member it is "_B", since null += "_B" yields "_B".
                string henchID = null;

                if (null != HenchTeamDataTable.Singleton)
                {
                    if (null != HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0))
                        henchID = HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0).HenchID;

                    if (null != HenchTeamDataTable.Singleton.PVPTeamData.GetMember(1))
                        henchID += string.Format("_{0}", HenchTeamDataTable.Singleton.PVPTeamData.GetMember(1).HenchID);
                }

                // Reward amounts are the current totals minus the totals before the reward, e.g.
                // 1200 coins now and 1000 before give 200.
                int coin = UserDataTable.Singleton.Player.Coins - myPVPRewardData.CoinBeforeReward;
                int socialpoint = UserDataTable.Singleton.Player.SocialPoints - myPVPRewardData.SocialPointBeforeReward;

                //코인에 대한 분석
                AnalyticsManager.Singleton.TrackEventForReliance("Arena_Fight_Result", new string[] { UIOptions.AVATAR_SPRITENAME, henchID, "Won" }, AnalyticsManager.RGACURRENCY.COIN, coin.ToString(), UserDataTable.Singleton.Player.Coins.ToString());
                //소셜에 대한 분석
                AnalyticsManager.Singleton.TrackEventForReliance("Arena_Fight_Result", new string[] { UIOptions.AVATAR_SPRITENAME, henchID, "Won" }, AnalyticsManager.RGACURRENCY.SOCIALPOINTS, socialpoint.ToString(), UserDataTable.Singleton.Player.SocialPoints.ToString());

                // A PVP level-up leaves RESULT_SECOND to the GET_USER branch.
                if (myPVPRewardData.IsPVPLevelup() == false)
                    SetResultScene(RESULTSCENEKIND.RESULT_SECOND);
            }
            else
            {
                string henchID = null;

                if (null != HenchTeamDataTable.Singleton)
                {
                    if (null != HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0))
                        henchID = HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0).HenchID;

                    if (null != HenchTeamDataTable.Singleton.PVPTeamData.GetMember(1))
                        henchID += string.Format("_{0}", HenchTeamDataTable.Singleton.PVPTeamData.GetMember(1).HenchID);
                }

                AnalyticsManager.Singleton.TrackEventForReliance("Arena_Fight_Result", new string[] { UIOptions.AVATAR_SPRITENAME, henchID, "Lost" },
                    AnalyticsManager.RGACURRENCY.NONE);

                // On a PVP loss no result scene plays; the game returns straight to the "load"
                // scene.
                IsWaitingNetwork = false;
                SceneLoader.Singleton.LoadScene("load", false);
            }

        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT )
        {
            // World boss result: no reward data is stored here; the window closes and the "load"
            // scene reloads.
            WindowResult.Close();

            UIWindow.CloseNetworkBlock();
            SceneLoader.Singleton.LoadScene("load", false);
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_GET_USREWORLDBOSS)
        {
            // Looks up the boss by the WorldBossID recorded from the battle reply, then requests
            // its discover reward.
            WorldBossDataTable.Singleton.WorldBossToPlay = WorldBossDataTable.Singleton.Find(WorldBossID);
            JaltaTo.ClientNetwork.GET_WORLDBOSS_DISCOVERREWARD(this, WorldBossDataTable.Singleton.WorldBossToPlay.ID);
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD)
        {
            // Kept in a field because the GET_USER branch may need it later.
            worldBossDiscoverReward = (NetworkComm.EncounterReward)param;

            // Without a level-up the boss info window is filled now; with one it waits for
            // GET_USER so levelupReward can be attached too.
            if(worldBossDiscoverReward.IsLevelup() == false)          
                WindowBossHenchInfo.setWorldBossInfo(worldBossDiscoverReward);

        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_GET_USER)
        {
            // Finishes the steps the reward branches deferred because of a level-up.
            levelupReward = (NetworkComm.LevelupReward)param;

            if ((myRewardData != null && myRewardData.IsLevelup() == true) ||
                (myPVPRewardData != null && myPVPRewardData.IsPVPLevelup() == true))
                SetResultScene(RESULTSCENEKIND.RESULT_SECOND);

            // Fills the boss window and hands it the level-up reward in the same step.
            if (worldBossDiscoverReward != null && worldBossDiscoverReward.IsLevelup() == true)
            {
                WindowBossHenchInfo.setWorldBossInfo(worldBossDiscoverReward);
                WindowBossHenchInfo.bossSequence.levelupReward = levelupReward;
            }
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT)
        {
            // The "as" cast yields null for any other type; myEQ is set true for special battles
            // whatever the quest state.
            myRewardData = param as NetworkComm.EncounterReward;
            myPVPRewardData = null;

            if (null != myRewardData.RentedHenchOwner)
            {
                RentedHenchOwner = myRewardData.RentedHenchOwner;
            }

            UIWindow.CloseNetworkBlock();
            myEQ = true;

            if (myRewardData.IsLevelup() == false)
                SetResultScene(RESULTSCENEKIND.RESULT_SECOND);
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_GET_ENCOUNTER)
        {
            bool check = false;
            EncounterData subzonelist = null;
            // Covers DRAGON up to but not including SEVENTH_ZONE, and stops at the first zone
            // with new data.
            for (int zone = (int)EncounterData.DungeonKind.DRAGON; zone < (int)EncounterData.DungeonKind.SEVENTH_ZONE; zone++ )
            {
                subzonelist = EncounterDataTable.Singleton.GetNewSubzoneData((EncounterData.DungeonKind)zone);
                if (subzonelist != null && subzonelist.IsNewFromServer == true)
                {
                    check = true;
                    break;
                }
            }
            // Stays false when no zone in the range has new server data.
            EncounterDataTable.Singleton.HasNewEncounterData = check;
        }
    }

    /// <summary>
    /// Every failure is logged first; battle result failures then clear IsWaitingNetwork and the
    /// network block.
    /// </summary>
    public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.INVALID)
    {
        ZENTATROLogger.Log(string.Concat("For FuncID: ", funcID, " Result: ", resultCode));

        if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_BATTLERESULT)
        {
            IsWaitingNetwork = false;
            UIWindow.CloseNetworkBlock();

            // A missing ID shows a reload message naming the subzone; any other code logs a loss
            // if one applies and reloads the "load" scene.
            if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode + " for SubzoneToPlay ID " + EncounterDataTable.Singleton.SubzoneToPlay.ID);
            }
            else
            {
                if (myIsForWin == false)
                {
                    string teamID = null;

                    if ( null != HenchTeamDataTable.Singleton )
                    {
                        if ( null != HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) )
                            teamID = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
						
                        if ( null != HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) )
                            teamID += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
                    }


                    // The event carries subzone, avatar, team, "Lost", the puzzle's total used
                    // skill count and a fixed last field.
                    AnalyticsManager.Singleton.TrackEventForReliance("Stage_Clear", new string[] { EncounterDataTable.Singleton.SubzoneToPlay.ID,   UIOptions.AVATAR_SPRITENAME, teamID, "Lost" , ""+TurnManager.Singleton.PuzzleManager.PuzzleEncount.TotalUsedSkill,"Bonus_Goad_NC"},
                        AnalyticsManager.RGACURRENCY.NONE);
                }

                // In PVE mode the current subzone is saved as the previous one before the reload.
                if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
                {
                    EncounterDataTable.Singleton.PreviouslySubzoneToPlay = EncounterDataTable.Singleton.SubzoneToPlay;
                }

                SceneLoader.Singleton.LoadScene("load", false);
            }
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_PVPRESULT)
        {
            IsWaitingNetwork = false;
            UIWindow.CloseNetworkBlock();

            if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                // Shows the opponent's user ID in a confirm box whose callback, OnNotExistedStage,
                // loads the "load" scene.
                string msg = string.Format(LocalizeUILabel.Get("31_DESCRIPTION", "MESSAGEBOX"), FriendDataTable.Singleton.PVPOpponent.UserID);
                UIWindow.ShowConfirmMessagebox(msg, OnNotExistedStage, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("31_YES", "MESSAGEBOX"));
            }
            else 
            {
                SceneLoader.Singleton.LoadScene("load", false);
            }
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT)
        {
            IsWaitingNetwork = false;
            UIWindow.CloseNetworkBlock();

            if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
            else
            {
                if (myIsForWin == false)
                {
                    string teamID = null;

                    if ( null != HenchTeamDataTable.Singleton )
                    {
                        if ( null != HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) )
                            teamID = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
						
                        if ( null != HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) )
                            teamID += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
                    }

                    AnalyticsManager.Singleton.TrackEventForReliance("Boss_Fight_Result", new string[] { UIOptions.AVATAR_SPRITENAME, teamID, "Lost" },
                        AnalyticsManager.RGACURRENCY.NONE);
                }

                SceneLoader.Singleton.LoadScene("load", false);
            }
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD)
        {
            {
                // Reports the world boss ID in the reload message; unlike the result failures, the
                // waiting flag and network block are left as they are.
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode + " for WorldBossToPlay ID " + WorldBossDataTable.Singleton.WorldBossToPlay.ID);
            }
        }
        else if (funcID == JaltaTo.FUNC_ID.FN_ID_GET_USER
            || funcID == JaltaTo.FUNC_ID.FN_ID_GET_PVPOPPONENT
            || funcID == JaltaTo.FUNC_ID.FN_ID_GET_ENCOUNTER
            || funcID == JaltaTo.FUNC_ID.FN_ID_GET_PVPRANKING
            || funcID == JaltaTo.FUNC_ID.FN_ID_GET_USREWORLDBOSS)
        {
            // These fetch calls share one handling: a reload message with the result code.
            NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
        }
        else if ( funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT )
        {
            IsWaitingNetwork = false;
            UIWindow.CloseNetworkBlock();

            if ( resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID )
            {
                NetworkComm.Singleton.ShowReloadMessagebox( funcID, resultCode + " for SubzoneToPlay ID " + SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID );
            }
            else
            {
                if ( myIsForWin == false )
                {
                    string teamID = null;

                    // The team for special battles comes from the team change window's selection,
                    // not from CurTeamData as in the other branches.
                    if ( null != TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam )
                    {
                        if ( null != TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam.GetMember( 0 ) )
                            teamID = TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam.GetMember( 0 ).HenchID;
						
                        if ( null != TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam.GetMember( 1 ) )
                            teamID += string.Format( "_{0}", TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam.GetMember( 1 ).HenchID );
                    }

                    // Zones up to SEVENTH_ZONE log as evolution fights, and SPECIAL logs as a
                    // special event. Any other zone leaves stageKind empty.
                    int zone = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID;
                    string stageID = string.Format( "{0}", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.StageID );
                    string stageKind = string.Empty;
                    // teamKind is the 1-based position of the selected team among all teams, e.g.
                    // index 2 gives "3"; a team not in the list gives "0".
                    string teamKind = "" + ( HenchTeamDataTable.Singleton.GetAll().IndexOf( TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam ) + 1 );

                    if ( zone <= (int)EncounterData.DungeonKind.SEVENTH_ZONE )
                    {
                        stageKind = "Evolution_Fight_Result";
                    }
                    else if ( zone == (int)EncounterData.DungeonKind.SPECIAL )
                    {
                        stageKind = "Special_Event_Result";
                    }

                    AnalyticsManager.Singleton.TrackEventForReliance( stageKind, new string[] { stageID, teamKind, UIOptions.AVATAR_SPRITENAME, teamID, "Lost" }, AnalyticsManager.RGACURRENCY.NONE );
                }

                // In SPECIAL mode the current special subzone is saved as the previous one before
                // the reload.
                if ( TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL )
                {
                    SpecialEncounterDataTable.Singleton.PreviouslySpecialSubzoneToPlay = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay;
                }

                SceneLoader.Singleton.LoadScene( "load", false );
            }
        }
    }
    #endregion
}
