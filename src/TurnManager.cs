/*
 * Runs one puzzle battle scene: static setters choose PVE, PVP, world boss or special play in the
 * shared data tables, and CurPlayMode reads that choice back on every access. Start, or the
 * tutorial path, calls Init, which picks the background and quest text, draws reward waves and
 * then runs three coroutines side by side: player spawn, enemy spawn, and a wave starter that
 * waits on the six completion flags those spawns fill in. Once a wave is running, the board's
 * delegates feed OnBoardEvent and the turn methods. NextWave then moves on to the next enemy wave
 * or ends the battle through the retry prompts, the last-bomb sequence and the result window.
 * Server replies come back through OnSuccessfulCall and OnFailedCall and lead either to
 * ReStartWave or to a lost result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook;

/// <summary>
/// 전투씬을 관장하는 매니저로서 싱글톤 됨.
/// 전투관련 변수 셋팅 처리 
/// </summary>

public class TurnManager : MonoBehaviour, JaltaTo.NetworkCaller
{
	/// <summary>
	/// Index into BGObject that holds the boss background: world boss battles turn it on, and
	/// IEnumProcessLastPang turns it off after a boss death scene.
	/// </summary>
	public const int BOSSBG_INDEX = 7;
    public PuzzleManager PuzzleManager;
    public EffectManager ManagerEffect;         // 효과연출

    private ACTION action;                      // 액션상태
    private CurTurn turn;                       // 현재 턴 진영

    /// <summary>
    /// Hit count of the latest board event, stored by OnBoardEvent; ShowDamage splits one damage
    /// value into this many labels.
    /// </summary>
    private int hitCount;

    public UILabel ShowPlayerHP;                // 아군 체력 출력
    public UILabel ShowEnemyHP;                 // 적군 체력 출력
    
    public GameObject ShowPlayerHP_Bar;         // 아군 체력바
    public GameObject ShowEnemyHP_Bar;          // 적군 체력바

    public UISlider ProgressHp_player = null;           // 아군 체력바 (슬라이더)
    public UISlider ProgressHp_Enemy = null;            // 적군 체력바 (슬라이더)
    public UISlider ProgressHp_first_player = null;    // 아군 체력바 피해보여주기 (슬라이더)
    public UISlider ProgressHp_first_enemy = null;     // 적군 체력바 피해보여주기 (슬라이더)

    public GameObject Target_toPlayer;          // 플레이어 기준점
    public GameObject EffectPointToPlayer;      // 플레이어 이펙트 기준점
    public GameObject Target_toEnemy;           // 적군 기준점
    public GameObject EffectPointToEnemy;       // 적군 이펙트 기준점

    public Hench Hench_player;                  // 플레이어 해치
    public Hench Hench_enemy;                   // 적군 해치
    /// <summary>
    /// Cached on first use by RunDamageEffect from Target_toPlayer and Target_toEnemy, so
    /// GetComponent runs only until a controller is found.
    /// </summary>
    private ShakeController myPlayerShaker = null;
    private ShakeController myEnemyShaker = null;

    public SkillManager SkillManager_player;    // 아군 스킬 매니져    
    public SkillManager SkillManager_enemy;     // 적군 스킬 매니져

    private string str_skill ;

    public HenchTeamData PlayerHenchTeam;
    public HenchTeamData EnemyHenchTeam;

    public TeamIcon playerTeamIcon;
    public TeamIcon enemyTeamIcon;
    
	public BossIcon bossIcon;

    public GameObject PrefabLabelDamage; //숫자 레이블 Clone 객체
    public GameObject PrefabCritical; //CRITICAL 객체
    
    public ResultManager ManagerResult;

    /// <summary>
    /// Set true only in NextWave when the enemy side falls; the retry requests, the last-bomb
    /// results and the failure callbacks all pass it on to the result window.
    /// </summary>
    private bool isWin;                                 // 스테이지 클리어 유무

    /// <summary>
    /// Raised when the INIT or INITFORWORLDBOOS wave setup finishes.
    /// </summary>
    public bool IsStarted;

	// 배경
	public GameObject[] BGObject;

	/// <summary>
	/// Set by Init and InitForWorldBoss only after their early returns, so a battle that aborts
	/// there leaves it null; OnDestroy clears it again.
	/// </summary>
	public static TurnManager Singleton = null;
    
    public EncounterQuestData EQData;           // 현재 스테이지를 위한 퀘스트 설명
    public string EQTitle;                      // 현재 스테이지를 위한 퀘스트 타이틀
    public UILabel EQDescription;               // 현재 스테이지를 위한 퀘스트 설명 Object

    #region Variables for Total Damage Label

    /// <summary>
    /// The one running-total label shown after combo hits; it is reused between hits and destroyed
    /// when DisplayHP shows a final value.
    /// </summary>
    private GameObject TotalDamageLabel = null; //숫자 레이블 Clone 객체

    /// <summary>
    /// False while a combo is still adding damage. FinishingTween then shows the running total
    /// after each hit label ends; DisplayHP sets it true to stop that.
    /// </summary>
    private bool IsLastDamage = false;
    #endregion //Variables for Total Damage Label

    public ACTION Action
    {
        get { return action; }
        set { action = value; }
    }

    public CurTurn Turn
    {
        get { return turn; }
        set { turn = value; }
    }

    /// <summary>
    /// Damage that CheckAction hands to SetDamage; it is reset to 0 at INIT and INITFORWORLDBOOS.
    /// </summary>
    public int TotalDamage { get; set; }

    /// <summary>
    /// Sent to the server with a world boss retry; it goes back to 0 at INIT, InitForWorldBoss and
    /// after a world boss retry succeeds.
    /// </summary>
    public int PlayTotlaDamageForWorldBoss { get; set; }

    /// <summary>
    /// Goes back to 0 at INIT and whenever NextWave moves to a new enemy wave; on a retry it is
    /// passed to the enemy's SetStats along with the wave factors.
    /// </summary>
    public int PlayToTalDamageForPVEandSpecial { get; set; }

	public EncounterData encounterData;

    public PlayerItemIcon PlayeritemIcon;

    /// <summary>
    /// Derived on each read by CurPlayMode rather than stored; NOTHING means none of the four
    /// tables has a target set.
    /// </summary>
    public enum PlayMode
    {
        NOTHING, 
        PVE,
        PVP,
        WORLDBOSS,
        SPECIAL,
    }

    /// <summary>
    /// Chooses how much StartWaveInit sets up: INIT and INITFORWORLDBOOS register the board
    /// delegates and reset totals, while NEXTWAVE and RESTARTWAVE only restart the result window's
    /// wave display.
    /// </summary>
    private enum WaveInitKind
    {
        NEXTWAVE,
        RESTARTWAVE,
        INIT,
        INITFORWORLDBOOS,
    }

    /// <summary>
    /// Checks the tables in a fixed order (subzone, world boss, PVP opponent, special subzone), so
    /// if more than one is set the earlier one wins; the SetFor methods clear the others to avoid
    /// that.
    /// </summary>
    public PlayMode CurPlayMode
    {
        get {

            if (EncounterDataTable.Singleton.SubzoneToPlay != null)
            {
                return PlayMode.PVE;
            }
            else if (WorldBossDataTable.Singleton.WorldBossToPlay != null)
            {
                return PlayMode.WORLDBOSS;
            }
            else if (FriendDataTable.Singleton.PVPOpponent != null)
            {
                return PlayMode.PVP;
            }
            else if (SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay != null)
            {
                return PlayMode.SPECIAL;
            }
            else
            {
                return PlayMode.NOTHING;
            }
        }
    }


	/// <summary>
	/// One flag per wave of the PVE or special stage, drawn by setRewardWave; it stays unset in PVP
	/// and world boss play.
	/// </summary>
	public bool[] RewardWave;

    /// <summary>
    /// Set by ReStartingWave so that StartGame gives the first move to the player instead of
    /// comparing speeds; StartGame clears it again.
    /// </summary>
    bool IsRestartWave;



    /// <summary>
    /// Raised before an HP bar animation and cleared when a ControllProgressHp coroutine ends; any
    /// bar that finishes clears both flags.
    /// </summary>
    public bool isWaitingForHPbar = false;
    public bool isWaitingForHPbar_Enemy = false;
    public bool isWaitingForSkillEffect = false;

    /// <summary>
    /// Local positions for the effect points, one pair per side. Each side uses the team position
    /// when members 1 or 2 exist and the leader position otherwise; TweenLabelDamage adds the
    /// difference back so that labels land in the same place either way.
    /// </summary>
    public readonly Vector3       EFFECTPOINT_PLAYER_POSITION_ONLY_FOR_LEADER = new Vector3(159f,  28f, -66f);
    public readonly Vector3       EFFECTPOINT_PLAYER_POSITION_FOR_TEAM = new Vector3(97f,  28f, -66f);
    public readonly Vector3       EFFECTPOINT_ENEMY_POSITION_ONLY_FOR_LEADER  = new Vector3(-160f,  28f, -66f);
    public readonly Vector3       EFFECTPOINT_ENEMY_POSITION_FOR_TEAM  = new Vector3(-98f,  28f, -66f);


    // 내 해치 3마리
    public GameObject[] Create_henches_playerTeam = new GameObject[3];

    // 상대 적군 3마리
    public GameObject[] Create_henches_enemyTeam = new GameObject[3];

    /// <summary>
    /// One flag per team slot, set true by a spawn callback or right away for an empty slot;
    /// StartWaveInit and both Setting coroutines poll them every 0.1 s.
    /// </summary>
    bool[] PlayerHenchComplete = new bool[3] { false, false, false};
    bool[] EnemyHenchComplete = new bool[3] { false, false, false };

	/// <summary>
	/// A single scale saved by each setHenchShadow call, so it holds the last hench shadowed;
	/// clearHenchShadow writes that value back to every shadow it clears.
	/// </summary>
	Vector3 henchOriginalScale = Vector3.zero;

    public bool IsTutorial = false;//튜토리얼 여부
    public PuzzleTutorialUtility tutorialUtility;
    public string NextTutorialState;
    public bool IsStartingTutorial = false;

    /// <summary>
    /// One-shot switch read by TurningOver: the next hand-off skips end-of-turn and start-of-turn
    /// processing, then the flag resets.
    /// </summary>
    public bool IsOppSkip = false;

    public WildRuneSystem wildRuneSystem;

	/// <summary>
	/// Team chosen by SettingPlayerHench for the current mode; NextWave reads it for the
	/// special-mode loss analytics.
	/// </summary>
	HenchTeamData curTeam;
	/// <summary>
	/// Teams already used in this special stage. The team change window is given this list on each
	/// respawn, and HaveAvailableTeam checks it against teams 1 to 4.
	/// </summary>
	List<HenchTeamData> UsedTeamForSpecial;

	#region Variables for retrieving enemy infomation

	/// <summary>
	/// The AI component added to enemy slot 0 for PVE, boss and world boss enemies; DespawnHenchs
	/// destroys it before the hench is despawned.
	/// </summary>
	private Component enemyAI;

	/// <summary>
	/// In PVE this keeps its previous value when encounterData is null; IEnumProcessLastPang reads
	/// it to decide whether to play the boss death window.
	/// </summary>
	public EncounterData.BossKind curEnemyKind;

	HenchUserData[] enemyHenchs;
	HenchTeamData enemyTeam;

	#endregion //Variables for retrieving enemy infomation

	/// <summary>
	/// Running combo total passed to DisPlayHP_First and shown by showTotalDamageLabel; a value of
	/// 0 shows no total label.
	/// </summary>
	private int accumulateDamage;
	/// <summary>
	/// Scales each side's HP ratio before the bar animates; nothing in this class changes either
	/// value from 1.
	/// </summary>
	private float player_ratio = 1f;
	private float enemy_ratio = 1f;

	#region Setting play mode

	/// <summary>
	/// Moves the current subzone into PreviouslySubzoneToPlay and clears the PVE, PVP and world
	/// boss targets. The special table is left as it is, so CurPlayMode then reads SPECIAL or
	/// NOTHING depending on it.
	/// </summary>
	public static void Reset()
	{
		EncounterDataTable.Singleton.PreviouslySubzoneToPlay = EncounterDataTable.Singleton.SubzoneToPlay;
		EncounterDataTable.Singleton.SubzoneToPlay = null;
		EncounterDataTable.Singleton.CurWave = 1;
		FriendDataTable.Singleton.PVPOpponent = null;
		WorldBossDataTable.Singleton.WorldBossToPlay = null;
	}

	/// <summary>
	/// Sets the PVE target and clears every other target, so CurPlayMode reads PVE; both wave
	/// counters restart at 1 and the previous subzone is dropped.
	/// </summary>
	public static void SetForPVE(EncounterData targetEP)
	{
		EncounterDataTable.Singleton.PreviouslySubzoneToPlay = null;
		EncounterDataTable.Singleton.SubzoneToPlay = targetEP;
		EncounterDataTable.Singleton.CurWave = 1;
		FriendDataTable.Singleton.PVPOpponent = null;
		WorldBossDataTable.Singleton.WorldBossToPlay = null;
		SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay = null;
		SpecialEncounterDataTable.Singleton.CurWave = 1;
	}

	/// <summary>
	/// Remembers the subzone that was playing before the PVP target is set, and clears the PVE,
	/// world boss and special targets.
	/// </summary>
	public static void SetForPVP(FriendData targetPlayer)
	{
		EncounterDataTable.Singleton.PreviouslySubzoneToPlay = EncounterDataTable.Singleton.SubzoneToPlay;
		EncounterDataTable.Singleton.SubzoneToPlay = null;
		EncounterDataTable.Singleton.CurWave = 1;
		FriendDataTable.Singleton.PVPOpponent = targetPlayer;
		WorldBossDataTable.Singleton.WorldBossToPlay = null;
		SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay = null;
		SpecialEncounterDataTable.Singleton.CurWave = 1;
	}

	/// <summary>
	/// With fromTown there is no prior subzone to keep, so the previous subzone is nulled.
	/// Otherwise the current subzone is remembered, and InitForWorldBoss later reads it as
	/// encounterData.
	/// </summary>
	public static void SetForWorldBoss(WorldBossData targetWorldBoss, bool fromTown = false)
	{
		if(fromTown)
		{
			EncounterDataTable.Singleton.PreviouslySubzoneToPlay = null;
		} else
		{
			EncounterDataTable.Singleton.PreviouslySubzoneToPlay = EncounterDataTable.Singleton.SubzoneToPlay;
		}
		EncounterDataTable.Singleton.SubzoneToPlay = null;
		EncounterDataTable.Singleton.CurWave = 1;
		FriendDataTable.Singleton.PVPOpponent = null;
		WorldBossDataTable.Singleton.WorldBossToPlay = targetWorldBoss;
		SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay = null;
		SpecialEncounterDataTable.Singleton.CurWave = 1;
	}

	/// <summary>
	/// Sets the special target and clears the PVE, PVP and world boss targets.
	/// PreviouslySubzoneToPlay in the encounter table is left as it is.
	/// </summary>
	public static void SetForSpecialPVE(SpecialEncounterData targetSEP)
	{
		SpecialEncounterDataTable.Singleton.PreviouslySpecialSubzoneToPlay = null;
		SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay = targetSEP;
		SpecialEncounterDataTable.Singleton.CurWave = 1;
		EncounterDataTable.Singleton.SubzoneToPlay = null;
		EncounterDataTable.Singleton.CurWave = 1;
		FriendDataTable.Singleton.PVPOpponent = null;
		WorldBossDataTable.Singleton.WorldBossToPlay = null;
	}

	#endregion //Setting play mode

	/// <summary>
	/// Runs as a coroutine, so the scene waits before any battle setup; setHenchShadow reads shadow
	/// materials from PuzzleEffectManager, which must be initialized first.
	/// </summary>
	public System.Collections.IEnumerator Start()
	{
        // Polls every 0.1 s until the effect manager exists and reports itself initialized.
        while (PuzzleEffectManager.Singleton == null || PuzzleEffectManager.Singleton.IsInitialize == false)
        {
            yield return new WaitForSeconds(0.1f);   
        }

		// A PVE stage counts as a tutorial when the main tutorial's current quest ID equals the
		// subzone ID, or, when no main tutorial manager exists, when the subzone ID is in the
		// table's tutorial encounter list.
		if((MainTutorialManager.Singleton != null && CurPlayMode == PlayMode.PVE  && !string.IsNullOrEmpty(MainTutorialManager.Singleton.CurrentTutorialEQuestID) && MainTutorialManager.Singleton.CurrentTutorialEQuestID.Equals(EncounterDataTable.Singleton.SubzoneToPlay.ID) )
            ||(MainTutorialManager.Singleton == null && CurPlayMode == PlayMode.PVE && EncounterDataTable.Singleton.TutorialEncounterID.Contains(EncounterDataTable.Singleton.SubzoneToPlay.ID )))
		{
			StartCoroutine(IEnumInitForTutorial());
		}else
		{
			Init();
		}
    }

    /// <summary>
    /// Sets the tutorial flags, then waits for the puzzle tutorial manager to exist and to finish
    /// initializing before it starts the tutorial step and calls Init.
    /// </summary>
    public IEnumerator IEnumInitForTutorial()
    {
        IsRestartWave = false;
        IsStartingTutorial = false;
        IsTutorial = true;

        tutorialUtility = new PuzzleTutorialUtility();

		while(PuzzleTutorialManager.Singleton == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (!PuzzleTutorialManager.Singleton.Initialized)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Uses the main tutorial's quest ID when that manager exists and falls back to the subzone
        // ID otherwise, the same rule as the check in Start.
        PuzzleTutorialManager.Singleton.ProcessTutorial((MainTutorialManager.Singleton != null ? MainTutorialManager.Singleton.CurrentTutorialEQuestID : EncounterDataTable.Singleton.SubzoneToPlay.ID ));
        yield return new WaitForEndOfFrame();

        Init();
        yield break;
    }

    #region Initialization Function

	/// <summary>
	/// Validates the PVP or world boss target, sets the background and the quest text, then starts
	/// the spawn and wave coroutines. The spawn coroutines reset their flags before their first
	/// yield, so StartWaveInit cannot see flags left over from an earlier spawn.
	/// </summary>
	public void Init()
	{
        #region Algorithm for BattleMode and Encounter Description, RewardFormula
        // An opponent without a leader in slot 0 stops setup here, before Singleton is set.
        if (CurPlayMode == PlayMode.PVP)
        {
            if (FriendDataTable.Singleton.PVPOpponent.HenchTeam.GetMember(0) == null)
            {
                ZENTATROLogger.Log("Current PVP Opponent doesn't have proper HenchTeamData", ZENTATROLogger.LEVEL.ERROR);
                return;
            }
            ZENTATROLogger.Log("Starting PVP Battle");
            EncounterDataTable.Singleton.CurWave = 1;
        }
        else if (CurPlayMode == PlayMode.WORLDBOSS)
        {
            if (WorldBossDataTable.Singleton.WorldBossToPlay == null)
            {
                ZENTATROLogger.Log("Current WorldBoss doesn't have proper HenchTeamData", ZENTATROLogger.LEVEL.ERROR);
                return;
            }
            ZENTATROLogger.Log("Starting WorldBoss Battle");
            EncounterDataTable.Singleton.CurWave = 1;
        }
        #endregion //Algorithm for BattleMode and Encounter Description, RewardFormula

        #region Initialization for BattleUI
        // Registered only after validation; code elsewhere in this class reaches the manager
        // through this field, for example IEnumProcessLastPang.
        Singleton = this;
		isWin = false;

        #endregion //Initialization for BattleUI

        // PVE uses the dungeon value as an index only when it is inside the array. PVP takes slot
        // 0 and the world boss takes BOSSBG_INDEX. Special adds ZoneID minus 1 to the dungeon, so
        // dungeon 2 in zone 3 selects index 4.
        if (CurPlayMode == PlayMode.PVE && (int)EncounterDataTable.Singleton.SubzoneToPlay.Dungeon < BGObject.Length)
			BGObject[(int)EncounterDataTable.Singleton.SubzoneToPlay.Dungeon].SetActive(true);
        else if (CurPlayMode == PlayMode.PVP)
            BGObject[0].SetActive(true);
        else if (CurPlayMode == PlayMode.WORLDBOSS)
            BGObject[BOSSBG_INDEX].SetActive(true);
        else if (CurPlayMode == PlayMode.SPECIAL)
            BGObject[(int)SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.Dungeon + (SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID - 1)].SetActive(true);

		// Skill charging is reset before the teams spawn, because the spawn coroutines then set
		// the maximum rune counts on the puzzle manager.
		this.PuzzleManager.InitSkillChargingInfo();	// 스킬 초기화 작업

		// encounterData is the PVE subzone, or null in other modes; setRewardWave and the boss AI
		// setup read it later.
		if (EncounterDataTable.Singleton != null)
			encounterData  = EncounterDataTable.Singleton.SubzoneToPlay;

		if (encounterData != null)
			EQData = EncounterQuestDataTable.Singleton.Find(encounterData.ID);

		// EQDescription is a Unity object, so it is tested by its implicit bool, which fails for a
		// destroyed label.
		if (EQData != null && EQTitle != null && EQDescription)
		{
			string curEQKind = null;

			// Quest kind order: an already cleared quest, then a count condition, then a bool
			// condition, then the no-score type; with none of these the label reads WIN.
			if (EQData.IsCleared == true)			// !Client EQuest decription
            {
				curEQKind = "LABEL_COMPLETE_EQ_DESCRIPTION";
            }
            else if (EQData.CountConditionKind != EncounterQuestData.CountCondKind.NONE)
            {
                curEQKind = EQData.CountConditionKind.ToString();
            }
            else if (EQData.BoolConditionKind != EncounterQuestData.BoolCondKind.NONE)
            {
                curEQKind = EQData.BoolConditionKind.ToString();
            }
            else if (EQData.Type == EncounterQuestData.EQuestType.NO_SCORE)
            {
                curEQKind = EncounterQuestData.EQuestType.NO_SCORE.ToString();
            }
           
            if (!String.IsNullOrEmpty(curEQKind))
			{
				EQTitle = LocalizeUILabel.Get(curEQKind, "UI_LABEL");

				// Only an uncleared count quest shows progress, for example "Title : 3 / 10" from
				// the current condition count and the target.
				if (EQData.CountConditionKind != EncounterQuestData.CountCondKind.NONE
					&& EQData.IsCleared == false)
				{							// !Client EQuest decription
					EQDescription.text = string.Format("{0} : {1} / {2}", EQTitle, PuzzleEncountQuest.GetEQConditionCount(EQData.CountConditionKind), EQData.CountCondition);
				} else
				{
					EQDescription.text = string.Format("{0}", EQTitle);
				}
			} else
			{
				EQDescription.text = "WIN";
			}
		} else
		{												// !Client EQuest decription
			EQTitle = LocalizeUILabel.Get("LABEL_COMPLETE_EQ_DESCRIPTION", "UI_LABEL");
			EQDescription.text = string.Format("{0}", EQTitle);
		}
		
		// Reward waves are drawn before spawning because setRewardWave needs only the stage's wave
		// total, not the spawned henches.
		setRewardWave();
		InitsettingHenchs();
		StartCoroutine(SettingPlayerHench());
		StartCoroutine(SettingEnemyHench());
		StartCoroutine(StartWaveInit(WaveInitKind.INIT));       // 스테이지 초기 배치
	}

	/// <summary>
	/// A separate entry for world boss play. It clears the PVP target and moves the current subzone
	/// to PreviouslySubzoneToPlay so that CurPlayMode reads WORLDBOSS, then follows the same spawn
	/// flow as Init with the INITFORWORLDBOOS wave kind.
	/// </summary>
	public void InitForWorldBoss()
	{
		TotalDamage = 0;
		PlayTotlaDamageForWorldBoss = 0;

		// These clears come first because the CurPlayMode checks below depend on them.
		FriendDataTable.Singleton.PVPOpponent = null;
		EncounterDataTable.Singleton.PreviouslySubzoneToPlay = EncounterDataTable.Singleton.SubzoneToPlay;
		EncounterDataTable.Singleton.SubzoneToPlay = null;
		
		// 해당stage에서 사용하는 아이템 콤보 초기 셋팅
		PlayeritemIcon.Reset();

		if (EncounterDataTable.Singleton.SubzoneToPlay != null)
			ZENTATROLogger.Log("Entering WorldBossBattle, right after EncounterPoint");

		#region Algorithm for BattleMode and Encounter Description, RewardFormula
		if (CurPlayMode == PlayMode.WORLDBOSS)
        {
            if (WorldBossDataTable.Singleton.WorldBossToPlay == null)
            {
                ZENTATROLogger.Log("Current WorldBoss doesn't have proper HenchTeamData", ZENTATROLogger.LEVEL.ERROR);
                return;
            }
            ZENTATROLogger.Log("Starting WorldBoss Battle");
            EncounterDataTable.Singleton.CurWave = 1;
        }
        #endregion //Algorithm for BattleMode and Encounter Description, RewardFormula

        #region Initialization for BattleUI
        Singleton = this;
		isWin = false;

        #endregion //Initialization for BattleUI

        // Any mode other than world boss after the clears above stops setup with an error.
        if (CurPlayMode == PlayMode.WORLDBOSS)
        {
            BGObject[BOSSBG_INDEX].SetActive(true);
        }
        else
        {
            ZENTATROLogger.Log("Invalid GameMode. Currently, both subZoneToPlay and PVPOpponent have been set", ZENTATROLogger.LEVEL.ERROR);
            return;
        }

        this.PuzzleManager.InitSkillChargingInfo();	// 스킬 초기화 작업
		// Runs after the general skill charging reset, so its world boss settings are applied
		// last.
		this.PuzzleManager.InitForWorldBossEvent();

		// encounterData comes from the previous subzone, the stage in progress before the world
		// boss battle.
		if (EncounterDataTable.Singleton != null)
			encounterData  = EncounterDataTable.Singleton.PreviouslySubzoneToPlay;

		setRewardWave();

		InitsettingHenchs();

		StartCoroutine(SettingPlayerHench());
		StartCoroutine(SettingEnemyHench());
		StartCoroutine(StartWaveInit(WaveInitKind.INITFORWORLDBOOS));       // 스테이지 초기 배치
	}

	/// <summary>
	/// Clears the static reference so that code elsewhere does not reach a destroyed manager after
	/// the scene unloads.
	/// </summary>
	void OnDestroy()
	{
		Singleton = null;

		if (tutorialUtility != null)
        {
            tutorialUtility = null;
        }
	}

	#region functions for Setting game variations

	/// <summary>
	/// Looks up the WildRuneSystem by the scene object named PuzzleManager when none is assigned,
	/// then initializes it with 3; INIT calls this, but the world boss and later wave setups do
	/// not.
	/// </summary>
	public void SetGameVariations()
	{
        if (wildRuneSystem == null)
        {
            wildRuneSystem = GameObject.Find("PuzzleManager").GetComponent<WildRuneSystem>();
        }

        if (wildRuneSystem != null)
        {
            wildRuneSystem.Init(3);
        }


	}

    #endregion //functions for Setting game variations

    #endregion //Initialization Function

    #region Function for complete initialize

	/// <summary>
	/// Marks all six slots as not spawned before the spawn coroutines start, so StartWaveInit waits
	/// for fresh callbacks.
	/// </summary>
	void InitsettingHenchs()
	{
		for(int i = 0; i < PlayerHenchComplete.Length; i++)
			PlayerHenchComplete[i] = false;
		for(int i = 0; i < EnemyHenchComplete.Length; i++)
			EnemyHenchComplete[i] = false;
		
	}


	/// <summary>
	/// Picks the player's team for the mode, starts the asset spawns, and waits until every slot
	/// reports in. It then sets rune costs and stats and moves the effect point. isRetry also
	/// refreshes the skill runes after a restarted wave.
	/// </summary>
	IEnumerator SettingPlayerHench(bool isRetry = false)
	{
		PlayerHenchComplete[0] = false;
		PlayerHenchComplete[1] = false;
		PlayerHenchComplete[2] = false;
		
		// The effect point is found once, as the child named EffectPoint under the player target's
		// parent, and is then kept.
		if(EffectPointToPlayer == null)
			EffectPointToPlayer = Target_toPlayer.transform.parent.FindChild("EffectPoint").gameObject;
		
		
		// PVE and world boss use the current team and PVP uses the PVP team; special play asks the
		// player to choose a team.
		if(CurPlayMode == PlayMode.PVE)
		{
			curTeam = HenchTeamDataTable.Singleton.CurTeamData;
		} else if(CurPlayMode == PlayMode.PVP)
		{
			curTeam = HenchTeamDataTable.Singleton.PVPTeamData;
		}
        else if (CurPlayMode == PlayMode.WORLDBOSS)
        {
            curTeam = HenchTeamDataTable.Singleton.CurTeamData;
        }
        else if (CurPlayMode == PlayMode.SPECIAL)
        {
			// The list is created on the first special spawn and then grows by one team per spawn,
			// so a team chosen for an earlier attempt stays excluded.
			if(UsedTeamForSpecial == null)
			{
				UsedTeamForSpecial = new List<HenchTeamData>();
			}
			ManagerResult.windowTeamChange.SetTeamInfo(UsedTeamForSpecial);
			ManagerResult.windowTeamChange.Open(false);
			yield return new WaitForEndOfFrame();

			// Polls the team change window every 0.1 s until it reports completion, so every later
			// step waits for the player's choice.
			while(!ManagerResult.windowTeamChange.IsCompelete)
			{
				yield return new WaitForSeconds(0.1f);
			}

			curTeam = ManagerResult.windowTeamChange.GetSelectedHenchTeam;
			UsedTeamForSpecial.Add(curTeam);
        }
		
		
		PlayerHenchTeam = curTeam;
		
		// A rented friend hench replaces slot 2 in PVE and special play only; PVP and world boss
		// teams are used unchanged.
		if(FriendDataTable.Singleton != null &&
				FriendDataTable.Singleton.FriendForRentingHench != null)
		{
			if(CurPlayMode == PlayMode.PVE || CurPlayMode == PlayMode.SPECIAL)
			{
				curTeam.SetMember(2, FriendDataTable.Singleton.FriendForRentingHench.HenchList[0]);
			}
		}

		// Each filled slot starts an asynchronous spawn whose callback sets that slot's flag; an
		// empty slot is marked done at once so the wait below can finish.
		if(curTeam.GetMember(0) != null)
		{
			PlayerHenchComplete[0] = false;
			AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, curTeam.GetMember(0).HenchID, PlayerHench1Spawn);
		} else
		{
			PlayerHenchComplete[0] = true;
		}
		
		if(curTeam.GetMember(1) != null)
		{
			PlayerHenchComplete[1] = false;
			AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, curTeam.GetMember(1).HenchID, PlayerHench2Spawn);
		} else
		{
			PlayerHenchComplete[1] = true;
		}
		
		if(curTeam.GetMember(2) != null)
		{
			PlayerHenchComplete[2] = false;
			AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, curTeam.GetMember(2).HenchID, PlayerHench3Spawn);
		} else
		{
			PlayerHenchComplete[2] = true;
		}
		
		
		// Stats are applied only after all three spawns have finished, since Hench_player is
		// assigned by the slot 0 callback.
		while(PlayerHenchComplete[0] == false || PlayerHenchComplete[1] == false || PlayerHenchComplete[2] == false)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// 블럭 콤보 초기  셋팅
		for (int i = 0; i < 4; i++)
		{
			// Each of the four skill slots that holds a skill gives its rune type and rune cost to
			// the puzzle manager as a collection maximum; false marks these as the player's
			// values.
			if(curTeam.GetSkill(i) != null)
			{
				PuzzleManager.SetCollectedMaxCount(curTeam.GetSkill(i).Rune, curTeam.GetSkill(i).RuneCost, false);
				this.PuzzleManager.SetMyCollectSkillMaxCount(i, curTeam.GetSkill(i).Rune, curTeam.GetSkill(i).RuneCost, false);
			}
		}
		// With no leader spawned there is nothing to apply stats to, so the rest of the setup is
		// skipped.
		if(Hench_player == null)
			yield break;
		Hench_player.SetStats(curTeam, 1.0f, 1.0f);
		SkillManager_player.SetSkill(Hench_player, curTeam);
		
		// A restarted wave needs the skill buttons rebuilt, since ReStartingWave removed the skill
		// components.
		if(isRetry == true)				//리트라이 할 경우 스킬 초기화 후 다시 스킬과 스킬버튼 업데이트
			this.PuzzleManager.setSkillUpdateRune(CurTurn.Player);
		
		// A team with any member in slot 1 or 2 uses the wider team effect position; a lone leader
		// uses the leader-only position.
		if(PlayerHenchTeam.GetMember(1) != null ||  PlayerHenchTeam.GetMember(2) != null)
		{
			EffectPointToPlayer.transform.localPosition = EFFECTPOINT_PLAYER_POSITION_FOR_TEAM;
		} else
		{
			EffectPointToPlayer.transform.localPosition = EFFECTPOINT_PLAYER_POSITION_ONLY_FOR_LEADER;
		}
	}
	
	/// <summary>
	/// Callback for slot 0: keeps the spawned object, makes its Hench the player's acting hench,
	/// and puts it under the player target on this object's layer with fixed local values before
	/// marking the slot done.
	/// </summary>
	void PlayerHench1Spawn(GameObject loadHench)
	{
		Create_henches_playerTeam[0] = loadHench;
		Hench_player = Create_henches_playerTeam[0].GetComponent<Hench>();
		NGUITools.SetLayer(Create_henches_playerTeam[0], this.gameObject.layer);
		Create_henches_playerTeam[0].transform.parent = Target_toPlayer.transform;
		Create_henches_playerTeam[0].transform.localScale = new Vector3(1f, 1f, 1f);
		Create_henches_playerTeam[0].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		// Fixed placements per slot: the leader is at (-199, -32, 127), slot 1 is nearer the
		// center and slot 2 further back. Enemy slots use the same values with x mirrored.
		Create_henches_playerTeam[0].transform.localPosition = new Vector3(-199, -32, 127);
		Create_henches_playerTeam[0].GetComponent<Hench>().SetPilot(CurTurn.Player);
		setHenchShadow(Create_henches_playerTeam[0], PlayerHenchTeam.GetMember(0).RaceToRuneType);
		
		PlayerHenchComplete[0] = true;
	}
	
	/// <summary>
	/// Same placement as slot 0 without taking the Hench reference, since only the leader acts in
	/// battle.
	/// </summary>
	void PlayerHench2Spawn(GameObject loadHench)
	{
		Create_henches_playerTeam[1] = loadHench;
		NGUITools.SetLayer(Create_henches_playerTeam[1], this.gameObject.layer);
		Create_henches_playerTeam[1].transform.parent = Target_toPlayer.transform;
		Create_henches_playerTeam[1].transform.localScale = new Vector3(1f, 1f, 1f);
		Create_henches_playerTeam[1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		Create_henches_playerTeam[1].transform.localPosition = new Vector3(-30, -40, 97);
		Create_henches_playerTeam[1].GetComponent<Hench>().SetPilot(CurTurn.Player);
		setHenchShadow(Create_henches_playerTeam[1], PlayerHenchTeam.GetMember(1).RaceToRuneType);

		PlayerHenchComplete[1] = true;
	}
	
	void PlayerHench3Spawn(GameObject loadHench)
	{
		Create_henches_playerTeam[2] = loadHench;
		NGUITools.SetLayer(Create_henches_playerTeam[2], this.gameObject.layer);
		Create_henches_playerTeam[2].transform.parent = Target_toPlayer.transform;
		Create_henches_playerTeam[2].transform.localScale = new Vector3(1f, 1f, 1f);
		Create_henches_playerTeam[2].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		Create_henches_playerTeam[2].transform.localPosition = new Vector3(-365, -46, -104);
		// Slot 2 first gets a unit scale and then this smaller one, so it always ends at 0.75.
		Create_henches_playerTeam[2].transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		Create_henches_playerTeam[2].GetComponent<Hench>().SetPilot(CurTurn.Player);
		setHenchShadow(Create_henches_playerTeam[2], PlayerHenchTeam.GetMember(2).RaceToRuneType);

		PlayerHenchComplete[2] = true;
	}
	

	/// <summary>
	/// Clears the old enemy dolls and checks the mode's target. It builds the enemy team from the
	/// wave or opponent data, spawns it and waits, then applies stats and skills and adds the AI
	/// for the mode. NextWave and ReStartingWave call it again for every wave.
	/// </summary>
	IEnumerator SettingEnemyHench(bool isRetry = false)
	{
		EnemyHenchComplete[0] = false;
		EnemyHenchComplete[1] = false;
		EnemyHenchComplete[2] = false;
		
		if(EffectPointToEnemy == null)
			EffectPointToEnemy = Target_toEnemy.transform.parent.FindChild("EffectPoint").gameObject;

		// Clears only the enemy side, including its AI components, so the player's henches stay in
		// place between waves.
		DespawnHenchs(true);	//적군 인형들만 정리

		// A missing target for the mode stops spawning here; the enemy flags stay false, so
		// StartWaveInit keeps waiting.
		if(CurPlayMode == PlayMode.PVE)
		{
			if(EncounterDataTable.Singleton.SubzoneToPlay == null)
			{
				ZENTATROLogger.Log("Subzone hasn't been set!", ZENTATROLogger.LEVEL.ERROR);
				yield break;
			}
		} else if(CurPlayMode == PlayMode.PVP)
		{
			if(FriendDataTable.Singleton == null)
			{
				ZENTATROLogger.Log("pvp hasn't been set!", ZENTATROLogger.LEVEL.ERROR);
				yield break;
			}
		} else if(CurPlayMode == PlayMode.WORLDBOSS)
        {
            if (WorldBossDataTable.Singleton == null)
            {
                ZENTATROLogger.Log("WorldBoss hasn't been set!", ZENTATROLogger.LEVEL.ERROR);
                yield break;
            }
        } else if(CurPlayMode == PlayMode.SPECIAL)
        {
			if(SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay == null)
			{
				ZENTATROLogger.Log("special hasn't been set!", ZENTATROLogger.LEVEL.ERROR);
				yield break;
			}
		}


		#region Building Enemy's HenchTeam

		// PVE and special build the team from the current wave number; PVP takes the opponent's
		// saved team; the world boss takes its single wave.
		if(CurPlayMode == PlayMode.PVE)
		{
            enemyHenchs = EncounterDataTable.Singleton.SubzoneToPlay.BuildWave(EncounterDataTable.Singleton.CurWave);
            enemyTeam = EncounterData.BuildHenchTeamData(enemyHenchs);
		} else if(CurPlayMode == PlayMode.PVP)
		{
			enemyTeam = FriendDataTable.Singleton.PVPOpponent.HenchTeam;
			enemyHenchs = enemyTeam.Member;
		} else if(CurPlayMode == PlayMode.WORLDBOSS)
        {
            enemyHenchs = WorldBossDataTable.Singleton.WorldBossToPlay.Wave.TeamMember;
			enemyTeam = EncounterData.BuildHenchTeamData(enemyHenchs);
		} else if(CurPlayMode == PlayMode.SPECIAL)
        {
			enemyHenchs = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.BuildWave(SpecialEncounterDataTable.Singleton.CurWave);
			enemyTeam = SpecialEncounterData.BuildHenchTeamData(enemyHenchs);
		}

		EnemyHenchTeam = enemyTeam;
			

		#endregion


		// Despawns any enemy object still held in a slot and nulls it before the new spawns fill
		// the slots.
		for (int i = 0; i < 3 ;i++)				//기존에 만들어진 적군 인형이 존재시 모두 초기화.
		{
			if(Create_henches_enemyTeam[i] != null)
			{
				AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, Create_henches_enemyTeam[i]);
				Create_henches_enemyTeam[i] = null;
			}
		}

		// Same spawn pattern as the player side: filled slots wait for their callbacks, empty
		// slots are marked done at once.
		if(enemyTeam.GetMember(0) != null)
		{
			EnemyHenchComplete[0] = false;
			AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, enemyTeam.GetMember(0).HenchID, EnemyHench1Spawn);
		} else
		{
			EnemyHenchComplete[0] = true;
		}
		
		if(enemyTeam.GetMember(1) != null)
		{
			EnemyHenchComplete[1] = false;
			AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, enemyTeam.GetMember(1).HenchID, EnemyHench2Spawn);
		} else
		{
			EnemyHenchComplete[1] = true;
		}
		
		if(enemyTeam.GetMember(2) != null)
		{
			EnemyHenchComplete[2] = false;
			AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, enemyTeam.GetMember(2).HenchID, EnemyHench3Spawn);
		} else
		{
			EnemyHenchComplete[2] = true;
		}
		
		
		// Polls every 0.1 s; the slot 0 callback sets Hench_enemy, which the stat and AI code
		// below relies on.
		while(EnemyHenchComplete[0] == false || EnemyHenchComplete[1] == false || EnemyHenchComplete[2] == false)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// The true argument marks these rune maximums as the enemy's values, separate from the
		// player's.
		for (int i = 0; i < 4; i++)
		{
			if(enemyTeam.GetSkill(i) != null)
			{
				PuzzleManager.SetCollectedMaxCount(enemyTeam.GetSkill(i).Rune, enemyTeam.GetSkill(i).RuneCost, true);
				PuzzleManager.SetMyCollectSkillMaxCount(i,enemyTeam.GetSkill(i).Rune, enemyTeam.GetSkill(i).RuneCost, true);
			}
		}
		
		
		// No enemy leader means no stats, skills or AI; the coroutine ends here.
		if(Hench_enemy == null)
			yield break;

		// PVE scales the enemy by the current wave's HP and damage factors, and a retry also
		// passes the damage total.
		if(CurPlayMode == PlayMode.PVE)
		{
			EncounterData.BattleWave wave = EncounterDataTable.Singleton.SubzoneToPlay.GetWave(EncounterDataTable.Singleton.CurWave);
			if(isRetry == false)
			{
				Hench_enemy.SetStats(enemyTeam, wave.HPFactor, wave.DamageFactor);
			}
			else
			{
				Hench_enemy.SetStats(enemyTeam, PlayToTalDamageForPVEandSpecial, wave.HPFactor, wave.DamageFactor);
			}
		} else if(CurPlayMode == PlayMode.PVP)
		{
			// PVP uses unscaled stats, with both factors at 1.
			Hench_enemy.SetStats(enemyTeam, 1, 1);
		} else if(CurPlayMode == PlayMode.WORLDBOSS)
        {
            // The world boss gets its maximum and current HP from the boss data, so its HP carries
            // over between world boss battles.
            WorldBossData worldBoss = WorldBossDataTable.Singleton.WorldBossToPlay;
			Hench_enemy.SetStatsForWorldBoss(enemyTeam, worldBoss.BossMaxHP, worldBoss.BossCurHP);
		} else if(CurPlayMode == PlayMode.SPECIAL)
		{
			SpecialEncounterData.BattleWave wave = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.GetWave(SpecialEncounterDataTable.Singleton.CurWave);
			if(isRetry == false)
			{
				Hench_enemy.SetStats(enemyTeam, wave.HPFactor, wave.DamageFactor);
			}
			else
			{
				Hench_enemy.SetStats(enemyTeam, PlayToTalDamageForPVEandSpecial, wave.HPFactor, wave.DamageFactor);
			}
		}
		// Skills are set after stats so the skill manager sees the hench with its final values.
		SkillManager_enemy.SetSkill(Hench_enemy, enemyTeam);

		// PVPAI or AI 컴포넌트 붙이기
		// PVP && PVE 모두가 포함된 공통 코드이다.
		if (CurPlayMode == PlayMode.PVP)
		{
			// The AI always goes on slot 0, the enemy leader. DespawnHenchs looks for PVPAI,
			// PVEAI, enemyAI and the other components there.
			PVPAI henchAI = Create_henches_enemyTeam[0].AddComponent<PVPAI>();
			henchAI.SetTeamData = enemyTeam;
		} 
		else if (CurPlayMode == PlayMode.PVE)
		{
			// The boss kind for this wave decides the AI component: NONE gets the plain PVE AI,
			// BOSS1 and BOSS2 get a script chosen by name.
			if(encounterData != null) 
			{
				curEnemyKind = encounterData.GetBossTypeForWave(EncounterDataTable.Singleton.CurWave);
			}

			if(curEnemyKind == EncounterData.BossKind.NONE)
			{
				enemyAI = Create_henches_enemyTeam[0].AddComponent<PVEAI>();
				if(enemyAI == null)
				{
					ZENTATROLogger.Log("Don't Add component", ZENTATROLogger.LEVEL.ERROR);
				}
			} else if(curEnemyKind == EncounterData.BossKind.BOSS1
				|| curEnemyKind == EncounterData.BossKind.BOSS2)
			{
				// The script name comes from the encounter data for this wave and the leader's
				// hench ID; the component is added by that name.
				string scriptName = encounterData.GetBossScriptName(EncounterDataTable.Singleton.CurWave, enemyTeam.GetMember(0).HenchID);
				enemyAI = Create_henches_enemyTeam[0].AddComponent(scriptName);
				if(enemyAI == null) {
					ZENTATROLogger.Log("Don't Add component", ZENTATROLogger.LEVEL.ERROR);
				}

				// Bosses are enlarged, by 1.2 for BOSS1 and 1.35 for BOSS2. setObjectScale also
				// moves the hench to a fixed boss position.
				if(curEnemyKind == EncounterData.BossKind.BOSS1)
				{
					setObjectScale(Create_henches_enemyTeam[0], 1.2f);
				} else if(curEnemyKind == EncounterData.BossKind.BOSS2)
				{
					setObjectScale(Create_henches_enemyTeam[0], 1.35f);
				}
			}
		}
		else if (CurPlayMode == PlayMode.WORLDBOSS)
        {
            // The world boss always uses its own kind and scale 1.5, whatever the encounter data
            // says.
            curEnemyKind = EncounterData.BossKind.WORLDBOSS;
            string scriptName = WorldBossDataTable.Singleton.WorldBossToPlay.GetBossScriptName();
			enemyAI = Create_henches_enemyTeam[0].AddComponent(scriptName);
            if (enemyAI == null)
            {
				ZENTATROLogger.Log("Don't add WorldBossAI component", ZENTATROLogger.LEVEL.ERROR);
			}
            setObjectScale(Create_henches_enemyTeam[0], 1.5f);
		}
		else if(CurPlayMode == PlayMode.SPECIAL)
		{
			// Special stages use the same boss rules as PVE but enlarge more, by 1.5 for BOSS1 and
			// 2 for BOSS2.
			curEnemyKind = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.GetBossTypeForWave(SpecialEncounterDataTable.Singleton.CurWave);
			
			if(curEnemyKind == EncounterData.BossKind.NONE)
			{
				enemyAI = Create_henches_enemyTeam[0].AddComponent<PVEAI>();
				if(enemyAI == null)
				{
					ZENTATROLogger.Log("Don't Add component", ZENTATROLogger.LEVEL.ERROR);
				}
			} else if(curEnemyKind == EncounterData.BossKind.BOSS1
			          || curEnemyKind == EncounterData.BossKind.BOSS2)
			{
				string scriptName = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.GetBossScriptName(SpecialEncounterDataTable.Singleton.CurWave, enemyTeam.GetMember(0).HenchID);
				enemyAI = Create_henches_enemyTeam[0].AddComponent(scriptName);
				if(enemyAI == null) {
					ZENTATROLogger.Log("Don't Add component", ZENTATROLogger.LEVEL.ERROR);
				}
				
				if(curEnemyKind == EncounterData.BossKind.BOSS1)
				{
					setObjectScale(Create_henches_enemyTeam[0], 1.5f);
				} else if(curEnemyKind == EncounterData.BossKind.BOSS2)
				{
					setObjectScale(Create_henches_enemyTeam[0], 2f);
				}
            }
        }

        // 적군이 PVPAI인 경우에는 EnemyAnchor를 끕니다.
        if (Create_henches_enemyTeam[0].GetComponent<PVPAI>() != null)
		{
			// The EnemyAnchor object is hidden while the enemy is PVP-controlled and shown for
			// every other AI; it is looked up by name each time.
			if(GameObject.Find("EnemyAnchor") != null)
				GameObject.Find("EnemyAnchor").SetActive(false);
        }
		else
		{
			if(GameObject.Find("EnemyAnchor") != null)
				GameObject.Find("EnemyAnchor").SetActive(true);
		}	

		// Same team or leader-only rule as the player side, using the enemy's mirrored positions.
		if(EnemyHenchTeam.GetMember(1) != null || EnemyHenchTeam.GetMember(2) != null)
		{
			EffectPointToEnemy.transform.localPosition = EFFECTPOINT_ENEMY_POSITION_FOR_TEAM;
		} else
		{
			EffectPointToEnemy.transform.localPosition = EFFECTPOINT_ENEMY_POSITION_ONLY_FOR_LEADER;
		}
	}
	
	
	/// <summary>
	/// Callback for enemy slot 0: makes the spawned object the acting enemy hench, places it under
	/// the enemy target, sets its pilot to Enemy and adds the shadow for its race.
	/// </summary>
	void EnemyHench1Spawn(GameObject loadHench)
	{
		Create_henches_enemyTeam[0] = loadHench;
		Hench_enemy = Create_henches_enemyTeam[0].GetComponent<Hench>();

		NGUITools.SetLayer(Create_henches_enemyTeam[0], this.gameObject.layer);
		Create_henches_enemyTeam[0].transform.parent = Target_toEnemy.transform;
		Create_henches_enemyTeam[0].transform.localScale = new Vector3(1f, 1f, 1f);
		Create_henches_enemyTeam[0].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		Create_henches_enemyTeam[0].transform.localPosition = new Vector3(199, -32, 127);

		Create_henches_enemyTeam[0].GetComponent<Hench>().SetPilot(CurTurn.Enemy);
		setHenchShadow(Create_henches_enemyTeam[0], enemyTeam.GetMember(0).RaceToRuneType);


		EnemyHenchComplete[0] = true;
	}
	
	void EnemyHench2Spawn(GameObject loadHench)
	{
		Create_henches_enemyTeam[1] = loadHench;

		NGUITools.SetLayer(Create_henches_enemyTeam[1], this.gameObject.layer);
		Create_henches_enemyTeam[1].transform.parent = Target_toEnemy.transform;
		Create_henches_enemyTeam[1].transform.localScale = new Vector3(1f, 1f, 1f);
		Create_henches_enemyTeam[1].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		Create_henches_enemyTeam[1].transform.localPosition = new Vector3(30, -40, 97);

		Create_henches_enemyTeam[1].GetComponent<Hench>().SetPilot(CurTurn.Enemy);
		setHenchShadow(Create_henches_enemyTeam[1], enemyTeam.GetMember(1).RaceToRuneType);


		EnemyHenchComplete[1] = true;
	}
	
	/// <summary>
	/// Like the player's slot 2, the unit scale is replaced by 0.75 straight away.
	/// </summary>
	void EnemyHench3Spawn(GameObject loadHench)
	{
		Create_henches_enemyTeam[2] = loadHench;

		NGUITools.SetLayer(Create_henches_enemyTeam[2], this.gameObject.layer);
		Create_henches_enemyTeam[2].transform.parent = Target_toEnemy.transform;
		Create_henches_enemyTeam[2].transform.localScale = new Vector3(1f, 1f, 1f);
		Create_henches_enemyTeam[2].transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		Create_henches_enemyTeam[2].transform.localPosition = new Vector3(365, -46, -104);
		Create_henches_enemyTeam[2].transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

		Create_henches_enemyTeam[2].GetComponent<Hench>().SetPilot(CurTurn.Enemy);
		setHenchShadow(Create_henches_enemyTeam[2], enemyTeam.GetMember(2).RaceToRuneType);

		EnemyHenchComplete[2] = true;
	}
	#endregion


	/// <summary>
	/// Waits until both teams have spawned, works out the wave counter and total for the mode, then
	/// sets up by kind. Only INIT and INITFORWORLDBOOS register the board delegates; later waves
	/// keep the ones already set.
	/// </summary>
	IEnumerator StartWaveInit(WaveInitKind kind)
	{

		// The player flags are checked first, then the enemy flags, both at 0.1 s intervals.
		while(PlayerHenchComplete[0] == false || PlayerHenchComplete[1] == false || PlayerHenchComplete[2] == false)
		{
			yield return new WaitForSeconds(0.1f);
		}
		while(EnemyHenchComplete[0] == false || EnemyHenchComplete[1] == false || EnemyHenchComplete[2] == false)
		{
			yield return new WaitForSeconds(0.1f);
		}

		int curWaveNumber = 0;
		int totalWaveNumber = 0;

		// PVE and special take their own wave counters and totals; PVP and the world boss use the
		// encounter table's counter with a total of 1.
		if(CurPlayMode == PlayMode.PVE)
		{
			curWaveNumber = EncounterDataTable.Singleton.CurWave;
			totalWaveNumber = EncounterDataTable.Singleton.SubzoneToPlay.TotalWave;
		} else if(CurPlayMode == PlayMode.PVP)
		{
			curWaveNumber = EncounterDataTable.Singleton.CurWave;
			totalWaveNumber = 1;
		}
        else if (CurPlayMode == PlayMode.WORLDBOSS)
        {
            curWaveNumber = EncounterDataTable.Singleton.CurWave;
            totalWaveNumber = 1;
        }
        else if (CurPlayMode == PlayMode.SPECIAL)
        {
            curWaveNumber = SpecialEncounterDataTable.Singleton.CurWave;
            totalWaveNumber = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.TotalWave;
        }


		// INIT starts the rock-paper-scissors icons, turns on the game variations, blocks input
		// until StartGame, registers the delegates and zeroes all three damage totals.
		if(kind == WaveInitKind.INIT)
		{

			playerTeamIcon.RockPaperScissor(CurTurn.Player);
			enemyTeamIcon.RockPaperScissor(CurTurn.Enemy);
			
			IsStarted = true;
			// The wild rune system is set up only on the first INIT, not on later waves.
			SetGameVariations();
			
			this.PuzzleManager.CanInput = false;
			
			// After this the board's events reach OnBoardEvent, and rune updates reach each side's
			// skill manager to fill its gauges.
			this.PuzzleManager.OnBoardEventDelegate = this.OnBoardEvent;		// 델리게이트 등록
			this.PuzzleManager.OnUpdateRuneEventDelegate = SkillManager_player.UpdateRune; // 플레이어 스킬 게이지 갱신 델리게이트 등록
			this.PuzzleManager.OnUpdateEnemyRuneEventDelegate = SkillManager_enemy.UpdateRune; // 적군 스킬 게이지 갱신 델리게이트 등록
			
			ManagerResult.StartWave(curWaveNumber, totalWaveNumber, PlayerHenchTeam, EnemyHenchTeam);	// 배틀 결과창
			
			// All three damage totals start at zero for a new battle; a retry resets only
			// PlayTotlaDamageForWorldBoss, in OnSuccessfulCall.
			TotalDamage = 0;
			PlayTotlaDamageForWorldBoss = 0;
			PlayToTalDamageForPVEandSpecial = 0;
			
			IsRestartWave = false;
		} else if(kind == WaveInitKind.INITFORWORLDBOOS)
		{
			
			
			
			// The world boss setup matches INIT but skips SetGameVariations, and resets only
			// TotalDamage; InitForWorldBoss has already zeroed PlayTotlaDamageForWorldBoss.
			playerTeamIcon.RockPaperScissor(CurTurn.Player);
			enemyTeamIcon.RockPaperScissor(CurTurn.Enemy);
			
			IsStarted = true;
			this.PuzzleManager.CanInput = false;
			this.PuzzleManager.OnBoardEventDelegate = this.OnBoardEvent;		// 델리게이트 등록
			this.PuzzleManager.OnUpdateRuneEventDelegate = SkillManager_player.UpdateRune; // 플레이어 스킬 게이지 갱신 델리게이트 등록
			this.PuzzleManager.OnUpdateEnemyRuneEventDelegate = SkillManager_enemy.UpdateRune; // 적군 스킬 게이지 갱신 델리게이트 등록
			
			ManagerResult.StartWave(curWaveNumber, totalWaveNumber, PlayerHenchTeam, EnemyHenchTeam);	// 배틀 결과창
			
			TotalDamage = 0;
		} else if(kind  == WaveInitKind.NEXTWAVE)
		{
			// A next or restarted wave only refreshes the result window's wave display with the
			// current teams.
			ManagerResult.StartWave(curWaveNumber, totalWaveNumber, PlayerHenchTeam, EnemyHenchTeam);	// 배틀 결과창
		} else if(kind == WaveInitKind.RESTARTWAVE)
		{
			ManagerResult.StartWave(curWaveNumber, totalWaveNumber, PlayerHenchTeam, EnemyHenchTeam);	// 배틀 결과창
		}
	}

	/// <summary>
	/// Marks which waves give a reward. The total of reward henches and reward formulas is spread
	/// over the stage's waves, and RewardWave gets one flag per wave.
	/// </summary>
	void setRewardWave()
	{
		// PVP and world boss battles have no reward waves, so RewardWave is left unchanged.
		if(CurPlayMode == PlayMode.PVP || CurPlayMode == PlayMode.WORLDBOSS)
		{
			return;
		} 

		// Reseeds Unity's random generator from the tick count, so each battle draws a different
		// pattern.
		UnityEngine.Random.seed = System.Environment.TickCount;
		int rewardHench = 0;
        int rewardFormula = 0;

        if (CurPlayMode == PlayMode.PVE)
        {
			rewardHench = EncounterDataTable.Singleton.RewardHenchNum;
			rewardFormula = EncounterDataTable.Singleton.RewardFormulaNum;
        }
        else if (CurPlayMode == PlayMode.SPECIAL)
        {
			rewardHench = SpecialEncounterDataTable.Singleton.RewardHenchNum;
			rewardFormula = SpecialEncounterDataTable.Singleton.RewardFormulaNum;
        }

		// Example: 1 reward hench and 1 reward formula give a total of 2 to place over the waves.
		int rewardTotal = rewardHench + rewardFormula;

		int loopCount = 0;
		if(CurPlayMode == PlayMode.PVE)
		{
			loopCount = encounterData.TotalWave;
		} else if(CurPlayMode == PlayMode.SPECIAL)
		{
			loopCount = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.TotalWave;
		}

		// A new array per battle; every entry starts false.
		RewardWave = new bool[loopCount];

		for(int i = 0; i < RewardWave.Length; i++)
		{
			RewardWave[i] = false;
			// The coin is flipped before the stop check, so a draw is taken even on the iteration
			// that ends the loop.
			int rand = UnityEngine.Random.Range(0, 2);

			// Once every reward is placed the loop stops, and the remaining waves keep their
			// default false.
			if(rewardTotal <= 0)
			{
				break;
			}

			// A 1 on the coin gives this wave a reward.
			if(rand == 1)
			{
				RewardWave[i] = true;
				rewardTotal--;
            }
            else
            {
                // On a 0 the wave still gets a reward while its index is at most the rewards left.
                // With 3 waves and 1 reward, wave 0 passes 0 <= 1 on either coin and takes it, and
                // the loop then stops at wave 1.
                if (i <= rewardTotal)
                {
                    RewardWave[i] = true;
                    rewardTotal--;
                }
            }
        }
    }

	// 캐릭터 크기 조절 하기
	private void setObjectScale(GameObject _object, float _factor)
	{
		// Multiplies the current scale, so it depends on the spawn callback having set the scale
		// first; the position is fixed for any boss, whatever the slot.
		_object.transform.localScale *= _factor;
		_object.transform.localPosition = new Vector3(50, -43, 73);
	}

	// 캐릭터 그림자 효과 연출
	void setHenchShadow( GameObject henchs, SkillData.RuneType runeType)
	{
		// Henches without a HenchScale child or without a shadow quad get no shadow and no tweens.
		if(henchs == null)	return;
		if(henchs.GetComponentInChildren<HenchScale>() == null)	return;
		if(henchs.GetComponentInChildren<HenchScale>().quadShadow == null)	return;
		MeshRenderer quadInHench = henchs.GetComponentInChildren<HenchScale>().quadShadow.GetComponent<MeshRenderer>();
		
		// Maps the six race rune types to shadow materials 0 to 5; any other type keeps 0. Index 6
		// is used by clearHenchShadow.
		int runeTypeFlag = 0;
		if (runeType == SkillData.RuneType.DRAGON) {
			runeTypeFlag = 0;
		} else if (runeType == SkillData.RuneType.ELEMENTAL) {
			runeTypeFlag = 1;
		} else if (runeType == SkillData.RuneType.AQUA) {
			runeTypeFlag = 2;
		} else if (runeType == SkillData.RuneType.DEVIL) {
			runeTypeFlag = 3;
		} else if (runeType == SkillData.RuneType.MACHINE) {
			runeTypeFlag = 4;
		} else if (runeType == SkillData.RuneType.NATURE) {
			runeTypeFlag = 5;
		}
		
		if(quadInHench != null)
		{
			// Materials come from the effect manager, which Start waits on before any spawn.
			quadInHench.material = PuzzleEffectManager.Singleton.HenchShadowList[runeTypeFlag];
			Vector3 oriScale = quadInHench.gameObject.transform.localScale;
			// Saves the quad's scale before the tween changes it, so clearHenchShadow can write it
			// back.
			henchOriginalScale.x = quadInHench.gameObject.transform.localScale.x;
			henchOriginalScale.y = quadInHench.gameObject.transform.localScale.y;
			henchOriginalScale.z = quadInHench.gameObject.transform.localScale.z;
			// The shadow pulses 30 units larger on every axis and back, while a second tween spins
			// it in a loop around z.
			int plus = 30;
			TweenScale ts = quadInHench.gameObject.AddComponent<TweenScale>();
			ts.from = oriScale;
			ts.to = new Vector3(oriScale.x + plus, oriScale.y + plus, oriScale.z + plus);
			ts.style = UITweener.Style.PingPong;
			
			Vector3 oriRotate = quadInHench.gameObject.transform.localEulerAngles;
			TweenRotation tr = quadInHench.gameObject.AddComponent<TweenRotation>();
			tr.from = oriRotate;
			tr.to = new Vector3(oriRotate.x, oriRotate.y, 360);
			tr.style = UITweener.Style.Loop;
		}
	}

	/// <summary>
	/// Writes back the saved scale, switches to material 6 and removes the pulse and spin tweens
	/// added by setHenchShadow.
	/// </summary>
	void clearHenchShadow( GameObject henchs)
	{
		if(henchs.GetComponentInChildren<HenchScale>() == null)	return;
		if(henchs.GetComponentInChildren<HenchScale>().quadShadow == null)	return;
		MeshRenderer quadInHench = henchs.GetComponentInChildren<HenchScale>().quadShadow.GetComponent<MeshRenderer>();
		// The scale written here is the one saved by the most recent setHenchShadow call, whatever
		// hench it came from.
		quadInHench.gameObject.transform.localScale = henchOriginalScale;
		
		if(quadInHench != null)
		{
			// Material 6 sits outside the six race materials, so a cleared hench shows none of the
			// race shadows.
			quadInHench.material = PuzzleEffectManager.Singleton.HenchShadowList[6];
			
			TweenScale ts = quadInHench.gameObject.GetComponent<TweenScale>();
			
			if(ts != null)
			{
				Destroy(ts);
			}
			
			TweenRotation tr = quadInHench.gameObject.GetComponent<TweenRotation>();
			
			if(tr != null)
			{
				Destroy(tr);
			}
		}
	}

	/// <summary>
	/// Returns the spawned henches to the asset bundle manager and nulls their slots; with
	/// despawnOnlyEnemy the player's team is kept. It finishes by shrinking the enemy target to
	/// zero scale.
	/// </summary>
	public void DespawnHenchs(bool despawnOnlyEnemy = false)
	{
		for(int i = 0; i < 3; i++)
		{
			// The player side only needs its shadow cleared before the despawn.
			if(despawnOnlyEnemy == false)
			{
				if(Create_henches_playerTeam[i] != null)
				{
					clearHenchShadow(Create_henches_playerTeam[i]);
					AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, Create_henches_playerTeam[i]);
					Create_henches_playerTeam[i] = null;
				}
			}
			// Enemy slot 0 also carries the AI, the boss damage icon and the obstacle rune
			// component; these are destroyed before the object is handed back.
			if(Create_henches_enemyTeam[i] != null)
			{

				// AI 컴포넌트 끄기
				if(i == 0)
				{
					// PVP
					PVPAI setAI = Create_henches_enemyTeam[0].GetComponent<PVPAI>();
					if(setAI != null)
					{
						Destroy(setAI);
					}

					// PVE
					PVEAI setPVEAI = Create_henches_enemyTeam[0].GetComponent<PVEAI>();
					if(setPVEAI != null)
					{
						Destroy(setPVEAI);
					}

					// PVE Boss
					if(enemyAI != null)
					{
						Destroy(enemyAI);
					}

					// PVE Boss Damage Icon
					BossDamageRate bossDamage = Create_henches_enemyTeam[0].GetComponent<BossDamageRate>();
					// The boss icon is closed before its owning component is destroyed, so it does
					// not stay on screen.
					if(bossDamage != null)
					{
						bossDamage.bossIcon.Close();
						Destroy(bossDamage);
					}
					// 잠기는 룬 초기화
					obstacleRuneSystem setObstacle = Create_henches_enemyTeam[0].GetComponent<obstacleRuneSystem>();
					if(setObstacle != null)
					{
						Destroy(setObstacle);
					}
				}

				clearHenchShadow(Create_henches_enemyTeam[i]);
				AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, Create_henches_enemyTeam[i]);
				Create_henches_enemyTeam[i] = null;
			}
		}
		// Hides the enemy target until enableEnemySpwanAni(true) plays the appear animation.
		enableEnemySpwanAni(false);
	}

	/// <summary>
	/// pilot names the side that fell: Enemy means the enemy wave was beaten. Another wave then
	/// spawns when one remains; otherwise the battle ends through the win or loss paths below.
	/// </summary>
	public void NextWave(CurTurn pilot)
	{
		// Only PVE and special have more than one wave, so PVP and the world boss always take the
		// ending path.
		bool nextWaveExist = false;
		if(CurPlayMode == PlayMode.PVE)
			nextWaveExist = EncounterDataTable.Singleton.SubzoneToPlay.TotalWave > EncounterDataTable.Singleton.CurWave;
		else if(CurPlayMode == PlayMode.SPECIAL)
			nextWaveExist = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.TotalWave > SpecialEncounterDataTable.Singleton.CurWave;

		// Example: with 3 waves and the counter at 2, 3 > 2 holds, so a beaten enemy brings in
		// wave 3.
		if(nextWaveExist && pilot == CurTurn.Enemy)
		{
			// 적군이 웨이브를 넘어가는 경우 아군 각성상태를 초기화
			for( int i = 0; i < Hench_player.SkillList.Count; i ++ )
				Hench_player.SkillList[ i ].ApplyBuffForWave( true );

			this.PuzzleManager.CanInput = false;

			// Resets the enemy's ten rune counters and maximums, indices 0 to 9, because the next
			// enemy team sets new rune costs.
			for(int i = 1; i < 11; i++)
			{
				this.PuzzleManager.blockCount_Enemy[i-1] = 0;
				this.PuzzleManager.MaxRuneCount_Enemy[i-1] = 0;
			}

			// The old enemy's skill components go before the new team spawns, and the damage total
			// starts over for the new wave.
			SkillManager_enemy.RemoveSkillComponent(EnemyHenchTeam);

			PlayToTalDamageForPVEandSpecial = 0;

			ManagerEffect.OffDim();

			if (CurPlayMode == PlayMode.PVE)
			{
				// The wave counter goes up before SettingEnemyHench runs, because the spawn reads
				// it to build the next wave.
				EncounterDataTable.Singleton.CurWave++;
			}
			else if (CurPlayMode == PlayMode.SPECIAL)
			{
				SpecialEncounterDataTable.Singleton.CurWave++;
			}

			// Spawning and the wave setup run side by side; StartWaveInit waits on the enemy flags
			// that SettingEnemyHench resets at once.
			StartCoroutine(SettingEnemyHench());
			StartCoroutine(StartWaveInit(WaveInitKind.NEXTWAVE));
		}
		else
        {
			// Effects on both effect points are removed and any tooltip is hidden before the
			// end-of-battle window appears.
			DetachSkillEffect();
			UITooltip.ShowText(null);
			// The enemy falling with no wave left is the only case that sets a win.
			if(pilot == CurTurn.Enemy)
			{
				isWin = true;
			}

			// On a loss each player skill gets its wave-end buff call; if any call returns false
			// the battle is not lost yet: the turn passes to the enemy and this method returns.
			if(isWin == false)
			{
			   // 아군이 웨이브에서 패배하는 경우 각성상태 초기화
			   for( int i = 0; i < Hench_player.SkillList.Count; i ++ )
			   {
					if(Hench_player.SkillList[ i ].ApplyBuffForWave( true ) == false) {
						TurnOver(CurTurn.Enemy);
						return;
				   	}
				}
			}

			// The retry price is read once here; PVE compares it with the player's gems.
			RetryData gemRetry = RetryDataTable.Singleton.Find(RetryData.RetryKind.RETRY_BATTLE.ToString());

			if(isWin == false)
			{
				if(CurPlayMode == PlayMode.PVE)
				{
					// PVE with too few gems offers a gem purchase; with enough gems it shows the
					// retry prompt with the gem price in its button.
					if(UserDataTable.Singleton.Player.Gems < gemRetry.CostGem)
					{
						UIWindow.ShowMessagebox("Do you want purchase gem?", CallbackPurchaseGemMessagebox, "NOTICE", "YES", "NO", true);
					}
					else if(UserDataTable.Singleton.Player.Gems >= gemRetry.CostGem)
					{
						UIWindow.ShowMessagebox(	LocalizeUILabel.Get("34_DESCRIPTION", "MESSAGEBOX"),
                		                   			"icon_gemBig",
		                   							CallbackPuzzleRetry,
                            	                   	LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
													string.Format(LocalizeUILabel.Get("34_YES", "MESSAGEBOX"), gemRetry.CostGem),
                                					LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
					}
				}
				else if(CurPlayMode == PlayMode.PVP)
				{
					// A lost PVP battle has no retry and goes straight to the result.
					MasterAudio.PlaySound("You_lose_1");
					DespawnHenchs();
					ManagerResult.StartResult(null, isWin);
				}
				else if(CurPlayMode == PlayMode.WORLDBOSS)
				{
					// The world boss retry costs stamina: too little ends the battle, enough shows
					// a retry prompt with the stamina cost.
					if(UserDataTable.Singleton.Player.Stamina < WorldBossDataTable.Singleton.WorldBossToPlay.CostStamina)
					{
						MasterAudio.PlaySound("You_lose_1");
						DespawnHenchs();
						ManagerResult.StartResult(null, isWin);
					}else if(UserDataTable.Singleton.Player.Stamina >= WorldBossDataTable.Singleton.WorldBossToPlay.CostStamina)
					{
						UIWindow.ShowMessagebox(	LocalizeUILabel.Get("35_DESCRIPTION", "MESSAGEBOX"),
						                        	"icon_stamina",
						                        	CallbackPuzzleRetry,
						                        	LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						                        	string.Format(LocalizeUILabel.Get("35_YES", "MESSAGEBOX"),WorldBossDataTable.Singleton.WorldBossToPlay.CostStamina),
						                        	LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
					}
				}
                else if (CurPlayMode == PlayMode.SPECIAL)
                {
					// A special stage continues with another team while any of teams 1 to 4 is
					// unused and has a leader; otherwise the loss is final.
					bool nextSpecialTimeExist = HaveAvailableTeam();

					if(nextSpecialTimeExist == false)
					{
						string logString = null;
						if(curTeam != null)
						{
							if(curTeam.GetMember(0) != null)
							{
								logString = curTeam.GetMember(0).HenchID;
							}
							if(curTeam.GetMember(1) != null)
							{
								logString += string.Format("_{0}", curTeam.GetMember(1).HenchID);
							}
						}
						// The event name depends on the zone: IDs up to 7 use the evolution event,
						// 8 uses the special event, and higher IDs send an empty name.
						int stageType = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID;
						int teamIndex = ManagerResult.windowTeamChange.SelectedIndex + 1;
						string stageID = string.Format("{0}", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.StageID);
						string eventName = string.Empty;
						if(stageType <= 7)
						{
							eventName = "Evolution_Fight_Lost_KO";
						}
						else if(stageType == 8)
						{
							eventName = "Special_Event_Lost_KO";
						}

						// The log string joins the leader ID and, if present, slot 1's ID with an
						// underscore, for example "A_B".
						AnalyticsManager.Singleton.TrackEventForReliance(eventName, new string[] { stageID, teamIndex.ToString(), UIOptions.AVATAR_SPRITENAME, logString }, AnalyticsManager.RGACURRENCY.NONE);
						MasterAudio.PlaySound("You_lose_1");
						DespawnHenchs();
						ManagerResult.StartResult(null, isWin);
					}else
					{
						ReStartWave();

					}
				}
			}
			else 
                if(CurPlayMode == PlayMode.PVE)
				{
					// Only the tutorial for quest "00001" sends the first-time win event.
					if(IsTutorial  && MainTutorialManager.Singleton != null && (MainTutorialManager.Singleton.CurrentTutorialEQuestID.Equals("00001")))
					{
						AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[]{"Win"}, AnalyticsManager.RGACURRENCY.NONE);
					}

				// Achievements are reported only for encounters listed in the achievement map and
				// only on their first clear.
				if(AchievementsList.ClearEncounterDictionary.ContainsKey(Convert.ToInt32(EncounterDataTable.Singleton.SubzoneToPlay.ID)) == true
				   && EncounterDataTable.Singleton.SubzoneToPlay.IsCleared == false
				   )
				{
					// The map's value is one-based, so 1 is subtracted to index the achievement
					// array.
					GameServiceManager.Singleton.GameServiceReportAchievement(GameServiceManager.Singleton.Achievements[AchievementsList.ClearEncounterDictionary[Convert.ToInt32(EncounterDataTable.Singleton.SubzoneToPlay.ID)]-1]);
					// 페이스북
					M3FacebookComm.Singleton.CallFacebookAchievement(FacebookComm.ACHIEVEMENTKIND.STAGE, AchievementsList.ClearEncounterDictionary[Convert.ToInt32(EncounterDataTable.Singleton.SubzoneToPlay.ID)].ToString(),Language.LanguageNameToCode(Application.systemLanguage),CallbackFacebookAchievement);
				}


				// PVE and special wins go through the last-bomb sequence before the result; PVP
				// and world boss wins skip it.
				StartCoroutine(IEnumProcessLastPang());
			}
			else if(CurPlayMode == PlayMode.PVP)
			{
				StartCoroutine(IEnumProcessDontLastpang());
			}
			else if(CurPlayMode == PlayMode.WORLDBOSS)
			{
				StartCoroutine(IEnumProcessDontLastpang());
			}
			else if(CurPlayMode == PlayMode.SPECIAL)
			{
				StartCoroutine(IEnumProcessLastPang());
			}
		}
	}

	/// <summary>
	/// Destroys every child of both effect points. Unity's Destroy takes effect at the end of the
	/// frame, so childCount stays the same while the loop runs.
	/// </summary>
	void DetachSkillEffect()
	{
		if(EffectPointToPlayer != null)
		{
			for (int i = 0; i < EffectPointToPlayer.transform.childCount; i++) {
					Destroy(EffectPointToPlayer.transform.GetChild(i).gameObject);
			}
		}
		if(EffectPointToEnemy != null)
		{
			for (int i = 0; i < EffectPointToEnemy.transform.childCount; i++) {
				Destroy(EffectPointToEnemy.transform.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// 라스트팡이 없는 결과 처리
	/// </summary>
	/// <returns>The process dont lastpang.</returns>
	IEnumerator IEnumProcessDontLastpang()
	{
		// Plays the win sound, despawns everything and opens the result with no subzone, the same
		// for PVP and the world boss.
		MasterAudio.PlaySound("You_win_1");
		DespawnHenchs();
		ManagerResult.StartResult(null, isWin);
		yield break;
	}

	/// <summary>
	/// After a boss death scene it restores the dungeon background, then despawns and steps the
	/// puzzle manager's last-bomb states one frame at a time until END, then shows the ad and the
	/// result.
	/// </summary>
	IEnumerator IEnumProcessLastPang()
	{
		// 보스 기연연출
		if(curEnemyKind == EncounterData.BossKind.BOSS1
			|| curEnemyKind == EncounterData.BossKind.BOSS2)
		{
			// The boss death window is opened and polled once per frame until it reports
			// completion, then closed.
			ManagerResult.WindowBossDeathInfo.Open();
			while(ManagerResult.WindowBossDeathInfo.getComplete == false)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			ManagerResult.WindowBossDeathInfo.Close();
			yield return new WaitForEndOfFrame();

			// Goes through Singleton, which stays null if Init returned early or the scene was
			// destroyed during the wait.
			if(Singleton != null)
			{
				Singleton.BGObject[BOSSBG_INDEX].SetActive(false);
				
				// PVE and special take the dungeon index with no zone offset added.
				if(CurPlayMode == PlayMode.PVE)
				{
					Singleton.BGObject[(int)EncounterDataTable.Singleton.SubzoneToPlay.Dungeon].SetActive(true);
				} else if(CurPlayMode == PlayMode.SPECIAL)
				{
					Singleton.BGObject[(int)SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.Dungeon].SetActive(true);
				}
				else
				{
					ZENTATROLogger.Log("Invalid CurPlayMode : " + CurPlayMode.ToString(), ZENTATROLogger.LEVEL.ERROR);
				}
			}
			yield return new WaitForEndOfFrame();
		}
		// The henches are despawned before the last bombs go off, so only the board stays on
		// screen.
		DespawnHenchs();


		// Tutorials skip straight to END, so no last bombs are played.
		if(IsTutorial)//튜토리얼일때는 바로 끝
		{
			this.PuzzleManager.lastbombstate = PuzzleManager.LASTBOMBSTATE.END;
		}
		// Polled once per frame: SHOWLASTPANG, then LASTBOMB, then SKILLBOMB, then END. SHOWLASTPANG with
		// nothing to detonate goes straight to END.
		while(this.PuzzleManager.lastbombstate != PuzzleManager.LASTBOMBSTATE.END) 
		{
			if(this.PuzzleManager.lastbombstate == PuzzleManager.LASTBOMBSTATE.SHOWLASTPANG)
			{
				if(this.PuzzleManager.LastSerchBomb(true) > 0 ||
				   this.PuzzleManager.LastSkillBombCounting() > 0)
				{
					ManagerResult.StartLastPang();
				}else{// 시작하고 터질 폭탄이 없을땐 END로
					this.PuzzleManager.lastbombstate = PuzzleManager.LASTBOMBSTATE.END;

				}
			}else if(this.PuzzleManager.lastbombstate == PuzzleManager.LASTBOMBSTATE.LASTBOMB)
			{
				if(this.PuzzleManager.IsPlayLastBomb == false)
				{
					// While no bomb is playing, finding more bombs starts another pop; none found
					// moves on to the skill bombs.
					if(this.PuzzleManager.LastSerchBomb(false) > 0)
					{
						this.PuzzleManager.CurPuzzleState = PuzzleManager.PUZZLESTATE.RUNE_POP;
					}else{
						this.PuzzleManager.lastbombstate = PuzzleManager.LASTBOMBSTATE.SKILLBOMB;
					}
				}

			}else if(this.PuzzleManager.lastbombstate == PuzzleManager.LASTBOMBSTATE.SKILLBOMB)
			{
				if(this.PuzzleManager.IsPlayLastBomb == false)
				{
					// The skill bomb stage ends when the effect call reports nothing left.
					if(this.PuzzleManager.LastSkillBombEffect() <= 0)
					{
						this.PuzzleManager.lastbombstate = PuzzleManager.LASTBOMBSTATE.END;
					}
				}
			}
			yield return new WaitForEndOfFrame();
		}
		
		// This holds once the loop above has ended.
		if(this.PuzzleManager.lastbombstate == PuzzleManager.LASTBOMBSTATE.END)
		{

			// The level-complete ad comes before the win sound and the result.
			AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.LEVEL_COMPLETE);
			MasterAudio.PlaySound("You_win_1");
			if(this.PuzzleManager.PuzzleEncount != null)
			{
				this.PuzzleManager.PuzzleEncount.SetRacial(PlayerHenchTeam.GetMember(0).RaceToRuneType);
			}
			if(CurPlayMode == PlayMode.PVE)
			{
				ManagerResult.StartResult(EncounterDataTable.Singleton.SubzoneToPlay, isWin);
			}else if(CurPlayMode == PlayMode.SPECIAL)
			{
				ManagerResult.StartResult(null, isWin);
			}
		}
		yield break;
	}
	
    #region Options for GameFlow

	/// <summary>
	/// Answer to the retry prompt. Yes sends analytics and the matching retry request, whose
	/// success comes back through OnSuccessfulCall; No sends analytics and opens the lost result.
	/// </summary>
	public void CallbackPuzzleRetry(bool isReRry)
	{
		if(isReRry == true)
		{
			if(CurPlayMode == PlayMode.PVE)
			{
				// Gives the analytics the price and the expected balance: 50 gems with a cost of
				// 10 logs 40.
				RetryData gemRetry = RetryDataTable.Singleton.Find(RetryData.RetryKind.RETRY_BATTLE.ToString());
				string curTeamString = null;
				if(HenchTeamDataTable.Singleton != null)
				{
					if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
					{
						curTeamString = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
					}
					if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
					{
						curTeamString += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
					}
				}
				int userGems = UserDataTable.Singleton.Player.Gems - gemRetry.CostGem;
				
				if(CurPlayMode == PlayMode.PVE)
				{
					AnalyticsManager.Singleton.TrackEventForReliance("Stage_Fail_Retry", new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID, UIOptions.AVATAR_SPRITENAME, curTeamString, "Yes"}, AnalyticsManager.RGACURRENCY.DIAMOND, gemRetry.CostGem.ToString(), userGems.ToString());
				}
				
				UIWindow.OpenNetworkBlock();
				// Input is blocked until the server answers; OnSuccessfulCall or OnFailedCall
				// decides what happens next.
				ClientNetwork.RETRY_BATTLE(this);
			}else if(CurPlayMode == PlayMode.WORLDBOSS)
			{
				RetryData gemRetry = RetryDataTable.Singleton.Find(RetryData.RetryKind.RETRY_BATTLE.ToString());
				string curTeamString = null;
				if(HenchTeamDataTable.Singleton != null)
				{
					if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
					{
						curTeamString = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
					}
					if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
					{
						curTeamString += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
					}
				}
				// Computed here, but the world boss event logs the stamina cost and balance
				// instead.
				int userGems = UserDataTable.Singleton.Player.Gems - gemRetry.CostGem;
				if(CurPlayMode == PlayMode.WORLDBOSS)
				{
					AnalyticsManager.Singleton.TrackEventForReliance("Boss_Fight_Fail_Retry", new string[]{UIOptions.AVATAR_SPRITENAME, curTeamString, WorldBossDataTable.Singleton.WorldBossToPlay.CostStamina.ToString(),  "Yes"}, AnalyticsManager.RGACURRENCY.GAMESTAMINA, WorldBossDataTable.Singleton.WorldBossToPlay.CostStamina.ToString(), UserDataTable.Singleton.Player.Stamina.ToString());
				}
				
				UIWindow.OpenNetworkBlock();
				// The world boss retry also sends the damage dealt so far and the win flag.
				ClientNetwork.RETRY_WORLDBOSS_BATTLE(this, WorldBossDataTable.Singleton.WorldBossToPlay.ID, PlayTotlaDamageForWorldBoss, isWin);
			}
		}else if(isReRry == false)
        {
			// Declining ends the battle as a loss; the result is opened with the PVE subzone,
			// which is null in other modes.
			MasterAudio.PlaySound("You_lose_1");

			string curTeamString = null;
			if(HenchTeamDataTable.Singleton != null)
			{
				if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
				{
					curTeamString = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				}
				if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
				{
					curTeamString += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
				}
			}
			if(CurPlayMode == PlayMode.PVE)
            {
				AnalyticsManager.Singleton.TrackEventForReliance("Stage_Fail_Retry", new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID, UIOptions.AVATAR_SPRITENAME, curTeamString, "No", "Lost"}, AnalyticsManager.RGACURRENCY.NONE);
			}else if(CurPlayMode == PlayMode.WORLDBOSS)
            {
				AnalyticsManager.Singleton.TrackEventForReliance("Boss_Fight_Fail_Retry", new string[]{UIOptions.AVATAR_SPRITENAME, curTeamString,  "No"}, AnalyticsManager.RGACURRENCY.NONE);
			}
			if(this.PuzzleManager.PuzzleEncount != null)
			{
				this.PuzzleManager.PuzzleEncount.SetRacial(PlayerHenchTeam.GetMember(0).RaceToRuneType);
			}
			DespawnHenchs();
			ManagerResult.StartResult(EncounterDataTable.Singleton.SubzoneToPlay, isWin);
        }
	}

	// Gem 부족해서 구매하러가는 창
	void CallbackPurchaseGemMessagebox(bool isYes)
	{
		// Yes opens the gem store, and a completed purchase brings back the retry prompt through
		// OnSuccessfulCall; No ends the battle as a loss.
		if(isYes == true)
		{
			ManagerResult.windowGemStore.Open();
		}else
		{
			MasterAudio.PlaySound("You_lose_1");
			if(this.PuzzleManager.PuzzleEncount != null)
			{
				this.PuzzleManager.PuzzleEncount.SetRacial(PlayerHenchTeam.GetMember(0).RaceToRuneType);
			}
			DespawnHenchs();

			ManagerResult.StartResult(EncounterDataTable.Singleton.SubzoneToPlay, isWin);
		}
	}

	// 재화 구매 실패창
	void CallbackPurchaseGemFail(bool isYes)
	{
		// A failed purchase always ends the battle as a loss, whatever the button.
		MasterAudio.PlaySound("You_lose_1");
		if(this.PuzzleManager.PuzzleEncount != null)
		{
			this.PuzzleManager.PuzzleEncount.SetRacial(PlayerHenchTeam.GetMember(0).RaceToRuneType);
		}
		DespawnHenchs();

		ManagerResult.StartResult(EncounterDataTable.Singleton.SubzoneToPlay, isWin);
	}

	/// <summary>
	/// A PVE retry the server refused runs the last-bomb flow, which ends in a result without the
	/// win flag.
	/// </summary>
	void OnCantRetry(bool isOk)
	{
		StartCoroutine(IEnumProcessLastPang());
	}
	/// <summary>
	/// A refused world boss retry ends the same way as declining it.
	/// </summary>
	void OnCantRetryWorldboss(bool isOk)
	{
		CallbackPuzzleRetry(false);
	}
	//스테미너 부족시
	void OnNotEnoughStamina(bool isYes)
	{
		// Yes buys stamina when the gem balance covers the first stamina product's price;
		// otherwise it shows a notice that leads to a loss.
		if(isYes == true)
		{
			// Only the first stamina product is used for the price.
			StoreData[] storeData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
			int usedGem = storeData[0].CostGem;

			if(UserDataTable.Singleton.Player.Gems < usedGem)
			{
				// The message box callback turns this into a lost result; with enough gems the
				// purchase request goes out instead.
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("29_DESCRIPTION", "MESSAGEBOX"), OnCantRetryWorldboss, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX") , "No",true);
			}else
				ClientNetwork.PURCHASE_STAMINA(this);
			return;
		}
		CallbackPuzzleRetry(false);
	}

	#endregion

    #region Buttons for ManageGameFlow

	//전투중지
	public void PauseGame()
	{
		// Pausing and resuming only pass through to the puzzle manager.
		this.PuzzleManager.Pause();
	}

	//전투중 나가기
	public void QuitGame()
	{
		// Leaving mid-battle counts as a loss; the final true argument tells the result window the
		// player quit.
		MasterAudio.PlaySound("You_lose_1");
		DespawnHenchs();
		DetachSkillEffect();

		isWin = false;
		if(CurPlayMode == PlayMode.PVE)
		{
			ManagerResult.StartResult(EncounterDataTable.Singleton.SubzoneToPlay, isWin, true);
		} else
		{
			ManagerResult.StartResult(null, isWin, true);
		}
	}

	//전투 재개
	public void ResumGame()
	{
		this.PuzzleManager.Resume();
    }

	/// <summary>
	/// Starts play once the wave is set up. The main tutorial may veto the start; a tutorial or
	/// restarted wave gives the player the first move; otherwise the faster hench starts, and equal
	/// speed is decided by a coin flip.
	/// </summary>
	public void StartGame()
	{

		// When the tutorial manager returns false for the startPuzzle step, the battle does not
		// start yet.
		if(MainTutorialManager.Singleton != null)
			if(!MainTutorialManager.Singleton.OnEndOfChangeScene("startPuzzle")) return;

		// In a tutorial the player always moves first.
		if(IsTutorial == true && CurPlayMode == PlayMode.PVE)
        {
			this.PuzzleManager.CanInput = true;
			this.PuzzleManager.Turn = turn = CurTurn.Player;
			IsStartingTutorial = true;
			return;
        }else if(IsRestartWave == true)
		{
			this.PuzzleManager.CanInput = true;
			this.PuzzleManager.Turn = turn = CurTurn.Player;
			IsRestartWave = false;
			return;
		}
        
        // Reseeded so the tie-break below differs between battles.
        UnityEngine.Random.seed = System.Environment.TickCount;
        // Example: player speed 12 against enemy speed 9 gives the player the first move with
        // input on; the reverse starts the enemy AI and turns input off.
        if (Hench_player.spd > Hench_enemy.spd)
		{
			this.PuzzleManager.CanInput = true;
			this.PuzzleManager.Turn = turn = CurTurn.Player;
		}
		else if (Hench_enemy.spd > Hench_player.spd)
		{
			this.PuzzleManager.CanInput = false;
			action = ACTION.ATTACK;
			this.PuzzleManager.Turn = turn = CurTurn.Enemy;
			BaseAI enemyAI = Create_henches_enemyTeam[0].GetComponent<BaseAI>();
			
			if(enemyAI != null)	enemyAI.Play();
		}
		else 
		{
			// A 0 from Range(0, 2) gives the player the first move, a 1 gives it to the enemy, at
			// even odds.
			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				this.PuzzleManager.CanInput = true;
				this.PuzzleManager.Turn = turn = CurTurn.Player;
			}
			else
			{
				this.PuzzleManager.CanInput = false;
				action = ACTION.ATTACK;
				this.PuzzleManager.Turn = turn = CurTurn.Enemy;
				BaseAI enemyAI = Create_henches_enemyTeam[0].GetComponent<BaseAI>();
				
				if(enemyAI != null)	enemyAI.Play();

			}
		}
	}

	/// <summary>
	/// Records whose turn it is on both this manager and the board, then plays the current action
	/// on the acting side's hench.
	/// </summary>
	public void CheckTurn(CurTurn _turn)
    {
		this.PuzzleManager.Turn = turn = _turn;

		// Any value other than Player is treated as the enemy and stored as Enemy.
		if((int)turn == (int)CurTurn.Player)
        {
            Hench_player.SetAnimation(action);
        }
		else
        {
			turn = CurTurn.Enemy;
            Hench_enemy.SetAnimation(action);
        }
    }

	/// <summary>
	/// Runs the hand-off as a coroutine because the board may need to be shuffled first.
	/// </summary>
	public void TurnOver(CurTurn _turn)
    {
		StartCoroutine(TurningOver(_turn));
    }
    
	/// <summary>
	/// _turn is the side finishing its turn. Its ProcessForEndTurn result decides the next side:
	/// true hands the turn over, false gives that side another turn, and IsOppSkip bypasses both
	/// checks once.
	/// </summary>
	IEnumerator TurningOver(CurTurn _turn)
	{
		// Shuffles every 0.5 s until the board has a valid move, so no side is given a turn it
		// cannot play.
		while (this.PuzzleManager.SearchWay() == false)
		{
            
			this.PuzzleManager.ShuffleRunes();

			yield return new WaitForSeconds(0.5f);
		}

		this.PuzzleManager.Turn = turn = _turn;

        // Skips end-of-turn and start-of-turn processing: _turn simply gets the turn, and the
        // enemy's plain PVE AI plays at once.
        if (IsOppSkip)
        {
            if (turn == CurTurn.Player)
            {
                this.PuzzleManager.CanInput = true;
            }
            else
            {
                this.PuzzleManager.CanInput = false;
                Create_henches_enemyTeam[0].GetComponent<PVEAI>().Play();
            }
            IsOppSkip = false;
            yield break;
        }
        // Input stays off during the player's end-of-turn processing and comes back only if the
        // player keeps the turn.
        if (turn == CurTurn.Player)
		{
			this.PuzzleManager.CanInput = false;
			// True passes the turn to the enemy: the screen dims, the enemy starts its turn and
			// its AI plays. False gives the player another turn with input on.
			if (Hench_player.ProcessForEndTurn())
			{
				ManagerEffect.OnDim();
				
				Hench_enemy.ProcessForStartTurn();
				this.PuzzleManager.Turn = turn = CurTurn.Enemy;
				BaseAI enemyAI = Create_henches_enemyTeam[0].GetComponent<BaseAI>();
				
				if(enemyAI != null)	enemyAI.Play();
			}
			else
			{
				Hench_player.ProcessForStartTurn();
				this.PuzzleManager.Turn = turn = CurTurn.Player;
				this.PuzzleManager.CanInput = true;
				ManagerEffect.OffDim();
			}
		}
		else
		{
			// For the enemy, true gives the turn to the player with input and the screen undimmed;
			// false gives the enemy another move.
			if (Hench_enemy.ProcessForEndTurn())
			{
				Hench_player.ProcessForStartTurn();
				this.PuzzleManager.Turn = turn = CurTurn.Player;
				this.PuzzleManager.CanInput = true;
				ManagerEffect.OffDim();
			}
			else
			{
				ManagerEffect.OnDim();
				
				Hench_enemy.ProcessForStartTurn();
				this.PuzzleManager.Turn = turn = CurTurn.Enemy;
				BaseAI enemyAI = Create_henches_enemyTeam[0].GetComponent<BaseAI>();
				
				if(enemyAI != null)	enemyAI.Play();
			}
		}
	}

    #endregion

    #region Variables for Damage

    #region Task for Sharing damage value

	/// <summary>
	/// Board callback registered in StartWaveInit: keeps the hit count, sets the attack action,
	/// dims the screen and plays the attack animation on the acting side.
	/// </summary>
	public void OnBoardEvent(int _hitCount, int _type, CurTurn curTurn)
	{
		hitCount = _hitCount;
        action = ACTION.ATTACK;

        #region For DayLight Effect
        // The screen dims for every board event, not only the enemy's.
        ManagerEffect.OnDim();
        #endregion

        CheckTurn(curTurn);
    }

	#endregion // Task for Sharing damage value

    #region Functions for Views

    /// <summary>
    /// 전투 외 엔진 또는 연출 관련 호출로 인한 연쇄 데미지 분할노출로 인한 문제점을 보완
    /// 연쇄가 없음에 따라
    /// OnBoardEvent 로 나머지 내용들이 추가 보정되어 데미지값만 구분하도록 함.
    /// 현재는 DisPlayHP_First, DisplayHP 가 차례대로 출력되지 않아 생기는 문제.
    /// 몬스터의 현재체력이 게이지 표기에 문제없이 노출된다.
    /// </summary>
    /// <param name="show">Show.</param>
    /// <param name="damage">Damage.</param>
    /// <param name="hasCritical">If set to <c>true</c> has critical.</param>
	public void DisplayHP(CurTurn show, int damage = 0, bool hasCritical = false)
    {
        // Shows the final HP for one side: updates the number, animates the main bar to the new
        // ratio, shows a damage label, and shakes for positive damage. It also removes the combo
        // total, since this value ends the combo.
        int nowHP = 0;
        int baseHP = 0;
        float ratio = 0;
        
        // The combo total is removed and IsLastDamage is set, so label tweens still finishing do
        // not bring the total back.
        DesyroyTotalDamageLabel();
        IsLastDamage = true;
        
        if (show == CurTurn.Enemy && Hench_enemy != null)
        {
            nowHP = Hench_enemy.GetHp();
            baseHP = Hench_enemy.baseHp;
            ShowEnemyHP.text = nowHP.ToString();

            // Example: 300 of 1200 HP gives 0.25; the bar moves there at 0.01 per step.
            ratio = (float)nowHP / (float)baseHP;
            ratio *= enemy_ratio;

            // Any caller waiting on isWaitingForHPbar_Enemy is held until ControllProgressHp
            // finishes.
            isWaitingForHPbar_Enemy = true;
            StartCoroutine(ControllProgressHp(ProgressHp_Enemy, ratio));

			if (damage != 0 && PrefabLabelDamage != null)
			{
				TweenLabelDamage(Hench_enemy.gameObject, damage, CurTurn.Enemy, hasCritical); //데미지 레이블 연출
			}
        }
        else
        {
            nowHP = Hench_player.GetHp();
            baseHP = Hench_player.baseHp;
            ShowPlayerHP.text = nowHP.ToString();

            ratio = (float) nowHP / (float) baseHP;
            ratio *= player_ratio;

            isWaitingForHPbar = true;
            StartCoroutine(ControllProgressHp(ProgressHp_player, ratio));

			if (damage != 0 && PrefabLabelDamage != null)
			{
				TweenLabelDamage(Hench_player.gameObject, damage, CurTurn.Player, hasCritical); //데미지 레이블 연출
			}
        }

        // Only positive damage shakes; zero or healing values change the bar without a shake.
        if (damage > 0)
        {
            RunDamageEffect(show, hasCritical);
        }
    }

	/// <summary>
	/// The first stage of HP display: moves the second, "first" bar for one side and stores the
	/// combo total. With _combo it shows a label for each hit and keeps the total label going until
	/// DisplayHP ends the combo.
	/// </summary>
	public void DisPlayHP_First(CurTurn show, int damage = 0, int _accumulateDamage = 0, bool hasCritical = false, bool _combo = false)
	{
		int nowHP = 0;
		int baseHP = 0;
		float ratio = 0;
		
		// showTotalDamageLabel later reads this total when a hit label finishes.
		accumulateDamage = _accumulateDamage;
		
		// Only a combo hit keeps IsLastDamage false, so FinishingTween shows the running total.
		if (_combo == true) {
			IsLastDamage = false;
		} else {
			IsLastDamage = true;
		}
		
		if (show == CurTurn.Enemy && Hench_enemy != null) {
			nowHP = Hench_enemy.GetHp ();
			baseHP = Hench_enemy.baseHp;
			
			ratio = (float)nowHP / (float)baseHP;
			ratio *= enemy_ratio;
			
			// This moves the first slider, not the main one, and raises no waiting flag.
			StartCoroutine(ControllProgressHp(ProgressHp_first_enemy, ratio));
			
			// Labels here appear only for combo hits; a single hit gets its label from DisplayHP.
			if (damage != 0 && PrefabLabelDamage != null && _combo == true) {
				TweenLabelDamage(Hench_enemy.gameObject, damage, CurTurn.Enemy); //데미지 레이블 연출
			}
		} else {
			nowHP = Hench_player.GetHp ();
			baseHP = Hench_player.baseHp;
			
			ratio = (float)nowHP / (float)baseHP;
			ratio *= player_ratio;
			
			StartCoroutine(ControllProgressHp(ProgressHp_first_player, ratio));
			
			if (damage != 0 && PrefabLabelDamage != null && _combo == true) {
				TweenLabelDamage(Hench_player.gameObject, damage, CurTurn.Player); //데미지 레이블 연출
			}
		}
		
		if (damage > 0)
			RunDamageEffect(show);
	}

	/// <summary>
	/// 체력 슬라이더를 목표값까지 서서히 이동한다.
	/// </summary>
	/// <returns>The progress hp.</returns>
	/// <param name="curSlider">Current slider.</param>
	/// <param name="to">To.</param>
	IEnumerator ControllProgressHp(UISlider curSlider, float to)
	{
		// Steps the slider by 0.01 every 0.01 s in the direction of the target; moving from 1.0 to
		// 0.25 takes 75 steps. The last step can pass the target by up to 0.01.
		bool isUp = curSlider.value > to ? false : true;

		while(isUp ? curSlider.value < to : curSlider.value > to)
		{
			yield return new WaitForSeconds(0.01f);

			curSlider.value += 0.01f * (isUp ? 1 : -1);
		}

		// Both waiting flags are cleared by whichever slider finishes, whatever side it belongs
		// to.
		if(isWaitingForHPbar == true)
		{
			isWaitingForHPbar = false;
		}
		if(isWaitingForHPbar_Enemy == true)
		{
			isWaitingForHPbar_Enemy = false;
		}
	}

	#region local probable function tryed once

	/// <summary>
	/// Shakes the damaged side's target. A critical shakes twice as hard, five times over 0.15 s,
	/// and adds the effect manager's damage effect for 0.25 s; a normal hit shakes three times over
	/// 0.1 s.
	/// </summary>
	public void RunDamageEffect(CurTurn forTurn, bool hasCritical = false)
	{
		ShakeController shaker = null;
		
		if (forTurn == CurTurn.Player)
		{
			// The controller is looked up once; a target without one gives no shake.
			if(myPlayerShaker == null)
			{
				myPlayerShaker = Target_toPlayer.GetComponent<ShakeController>();
			}
			if(myPlayerShaker != null)
			{
				shaker = myPlayerShaker;
			}
			
		} 
		else
		{
			if(myEnemyShaker == null)
			{
				myEnemyShaker = Target_toEnemy.GetComponent<ShakeController>();
			}

			if(myEnemyShaker != null)
			{
				shaker = myEnemyShaker;
			}
		}
		
		if(shaker != null)
		{
			if (hasCritical == true)
			{
				shaker.ShakeAmount = new Vector3(0.2f, 0.2f, 0.2f);
				shaker.ShakeNumber = 5;
				shaker.ShakeTime = 0.15f;
                //크리티컬은 연출 유지
                ManagerEffect.RunDamageEffect(0.25f);
			}
			else {
				shaker.ShakeAmount = new Vector3(0.1f, 0.1f, 0.1f);
				shaker.ShakeNumber = 3;
				shaker.ShakeTime = 0.1f;
			}
			shaker.SHAKE_IT = true;
		}
	}
	#endregion local probable function tryed once

	/// <summary>
	/// Shows hitCount labels with an equal share each, 0.1 s apart and each 15 units higher, then
	/// the full value at 150. Example: 100 over 3 hits gives three labels of 33, then one of 100.
	/// </summary>
	IEnumerator ShowDamage(GameObject forHenchGame, int damage, CurTurn showTarget, bool hasCritical = false)
	{
		int showCount = hitCount;
		// Integer division drops the remainder, so the parts can add up to less than damage.
		int showDamage = damage / showCount;

		for (int i = 0; i < showCount; i++)
		{
			TweenLabelDamage(forHenchGame, showDamage, showTarget, hasCritical, i * 15f);

			yield return new WaitForSeconds(0.1f);
		}

		TweenLabelDamage(forHenchGame, damage, showTarget, hasCritical, 150f);
	}

	/// <summary>
	/// True when that side has a member in slot 1 or 2, the same team test used to place the effect
	/// points.
	/// </summary>
	public bool HasMemeber(CurTurn forSideTurn)
	{
		bool hasMember = false;
		if (forSideTurn == CurTurn.Player)
		{
			hasMember = PlayerHenchTeam.GetMember(1) != null || PlayerHenchTeam.GetMember(2) != null;
		} else {
			hasMember = EnemyHenchTeam.GetMember(1) != null || EnemyHenchTeam.GetMember(2) != null;
		}
		
		return hasMember;
	}

	/// <summary>
	/// Creates one floating damage label on the target side's effect point, with an optional
	/// CRITICAL marker. It grows and rises for 0.35 s, and iTween then calls OnTweenFinished on
	/// this object with the label.
	/// </summary>
	void TweenLabelDamage(GameObject forHenchGame, int damage, CurTurn showTarget, bool hasCritical = false, float plus = 0f) //마지막 파라미터는 멀티 히트 구현참조용
	{
		bool hasMemeber = HasMemeber(showTarget);
		
		// The prefab's own local position and scale are saved before parenting and applied again
		// afterwards.
		GameObject label = Instantiate(PrefabLabelDamage) as GameObject;
		
		Vector3 temppos = label.transform.localPosition;
		Vector3 tempscale = label.transform.localScale;
		
		label.transform.parent = showTarget == CurTurn.Player ? EffectPointToPlayer.transform : EffectPointToEnemy.transform;
		
		// A side without members adds the difference between team and leader positions to cancel
		// the effect point's move, so labels land in the same place. For the player that is
		// (97-159) = -62 on x, plus -40 on x and plus on y.
		label.transform.localPosition = temppos + (showTarget == CurTurn.Player ? (hasMemeber ? new Vector3(0, 0, 0) : (EFFECTPOINT_PLAYER_POSITION_FOR_TEAM - EFFECTPOINT_PLAYER_POSITION_ONLY_FOR_LEADER)) : (hasMemeber ? new Vector3(0, 0, 0) : (EFFECTPOINT_ENEMY_POSITION_FOR_TEAM - EFFECTPOINT_ENEMY_POSITION_ONLY_FOR_LEADER))) + (showTarget == CurTurn.Player ? new Vector3(-40f, plus, 0) : new Vector3(40f, plus, 0));
		label.transform.localScale = tempscale;
		UILabel temp = label.GetComponent<UILabel>();
		// Non-negative damage gets the first color tag and shows negated, so 120 reads "-120"; a
		// negative value gets the second tag, so -30 reads "+30". The closing tag ends the color.
		temp.text = (damage >= 0 ? "[FF0000]" : "[00FF00]") + (damage < 0 ? "+" + damage * -1 : "" + damage *-1) + "[-]";
		// Player labels are anchored on the left and enemy labels on the right.
		temp.pivot = showTarget == CurTurn.Player ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
		
		if (hasCritical == true)
		{
			// The marker goes on the same effect point, moved by plus, and is destroyed after the
			// effect lifetime EffectManager reports.
			GameObject labelCritical = Instantiate(PrefabCritical) as GameObject;
			
			Vector3 tempposCricital = labelCritical.transform.localPosition;
			Vector3 tempscaleCricital = labelCritical.transform.localScale;
			
			labelCritical.transform.parent = showTarget == CurTurn.Player ? EffectPointToPlayer.transform : EffectPointToEnemy.transform;

			NGUITools.SetLayer(labelCritical, labelCritical.transform.parent.gameObject.layer);
			
			labelCritical.transform.localPosition = tempposCricital + (showTarget == CurTurn.Player ? new Vector3(0, 0, 0) : new Vector3(0, 0, 0)) + new Vector3(0, plus, 0);
			labelCritical.transform.localScale = tempscaleCricital;
			Destroy(labelCritical, EffectManager.GetEffectLifeTime(labelCritical));
		}
		
		// Criticals grow to 2 and normal hits to 1.5 on x and y.
		iTween.ScaleTo(label, new Vector3(hasCritical ? 2f : 1.5f, hasCritical ? 2f : 1.5f, 1f), 0.35f);
		// The label rises 150 units in local space over 0.35 s; the finish callback is sent by
		// name to this object with the label as its argument.
		iTween.MoveTo(label, iTween.Hash("islocal", true, "position", new Vector3(0, 150, 0) + label.transform.localPosition, "time", 0.35f, "oncompletetarget", gameObject, "oncomplete", "OnTweenFinished", "oncompleteparams", label));
	}
	
	/// <summary>
	/// Shows accumulateDamage in the single reused total label, placed where a finished hit label
	/// was. It returns null and shows nothing when the total is 0.
	/// </summary>
	private GameObject showTotalDamageLabel(Transform _transform, Vector3 _Pos, Vector3 _Scale, UIWidget.Pivot _pivot)
	{
		if (accumulateDamage == 0) return null;
		
		// Created on first use and then reused until DesyroyTotalDamageLabel removes it.
		if (TotalDamageLabel == null)
		{
			TotalDamageLabel = Instantiate(PrefabLabelDamage) as GameObject;
		}

		TotalDamageLabel.transform.parent = _transform;
		TotalDamageLabel.transform.localPosition = _Pos;
		TotalDamageLabel.transform.localScale = _Scale;
		
		UILabel temp = TotalDamageLabel.GetComponent<UILabel>();
		// Same sign and color rule as TweenLabelDamage: a total of 250 reads "-250".
		temp.text = (accumulateDamage >= 0 ? "[FF0000]" : "[00FF00]") + (accumulateDamage < 0 ? "+" + accumulateDamage * -1 : "" + accumulateDamage * -1) + "[-]";
		temp.pivot = _pivot;

		return TotalDamageLabel;
	}
	
	/// <summary>
	/// Destroys the total label at once rather than at the end of the frame, so a total shown later
	/// in the same frame starts from a fresh object.
	/// </summary>
	private void DesyroyTotalDamageLabel()
	{
		if (TotalDamageLabel != null)
		{
			DestroyImmediate(TotalDamageLabel);
			TotalDamageLabel = null;
		}
	}
	
	/// <summary>
	/// Called by iTween by name when a label's move ends; the removal waits 0.2 s longer.
	/// </summary>
	void OnTweenFinished(GameObject label)
	{
		StartCoroutine (FinishingTween (label, 0.2f));
	}

	/// <summary>
	/// Waits the interval frame by frame, then removes the label and, during a combo, shows the
	/// running total 60 units above where the label ended, at scale 2.
	/// </summary>
	IEnumerator FinishingTween(GameObject label, float interval)
	{
		float timeDelta = 0;
		while (timeDelta < interval) {
			timeDelta += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}


		// 데미지 레이블 Destroy, Display 버튼 업뎃
		Transform temptransform = PuzzleManager.IsCom ? EffectPointToPlayer.transform : EffectPointToEnemy.transform;
		// Position and pivot are read before Destroy, since the label is gone afterwards.
		Vector3 tempVecPos = label.transform.localPosition + new Vector3(0, 60f, 0);
		Vector3 tempVecScale = new Vector3(2f, 2f, 2f);
		UIWidget.Pivot pivot = label.GetComponent<UILabel>().pivot;
		
		Destroy(label);
		
		// Only combo hits, which set IsLastDamage false, lead to the total label.
		if (IsLastDamage == false)
		{
			showTotalDamageLabel(temptransform, tempVecPos, tempVecScale, pivot);
			IsLastDamage = false;
		}
	}

	private void EndDisplayHP()
	{
	}
    #endregion

    #region Functions for Calculation

	/// <summary>
	/// Shows TotalDamage on whichever side is not the given turn. MidAttackCalculate has already
	/// taken it from that side's hp; as board damage, SetDamage only shows it and ends the turn.
	/// </summary>
	public void CheckAction(CurTurn _turn)
	{
		// Also sets the board's turn, so later turn checks see the same side.
		this.PuzzleManager.Turn = turn = _turn;
		
		if (turn == CurTurn.Player) {
			int _damage = TotalDamage;
			Hench_enemy.SetDamage(_damage, false, true);
		} else {
			int _damage = TotalDamage;
			Hench_player.SetDamage(_damage, false, true);
		}
	}

	/// <summary>
	/// Same-type bonus: when the attacker's type equals the rune type the damage is multiplied by
	/// 1.25 and truncated, so 60 becomes 75; otherwise it is unchanged.
	/// </summary>
	public int AdvantageDamage(int att, int runeType, int damage)
	{
        if (att == runeType)
        {
            damage = (int)(damage * 1.25f);
        }
		return damage;
	}

	/// <summary>
	/// Multiplies by the hench's rock-paper-scissors bonus and truncates; tutorials skip the bonus.
	/// </summary>
	public int RPCDamageBonus(Hench hench, int damage)
	{
		if(IsTutorial == true)
		{
			return damage;
		}
		damage = (int)(damage * hench.RPCBonus);
		
		return damage;
	}
	
	/// <summary>
	/// Base damage from attack and rune count, divided by 6 in integer math. Attack 90 with 4 runes
	/// gives 360 / 6 = 60; zero or fewer runes give 0.
	/// </summary>
	public int Attack(int att, int _hitCount)
	{
		int total = 0;
		if (_hitCount <= 0) return total;
		total = att * _hitCount / 6;
        return total;
	}

	#endregion
    #region 전투 데미지 연출

	/// <summary>
	/// Runs the restart as a coroutine because it waits frames between clearing and respawning.
	/// </summary>
	public void ReStartWave()
	{
		StartCoroutine(ReStartingWave());
	}
	/// <summary>
	/// Resets the rune and skill counters, removes both sides' skill components, despawns both
	/// teams and spawns them again with isRetry, then restarts the wave display. IsRestartWave
	/// gives the player the first move after that.
	/// </summary>
	private IEnumerator ReStartingWave()
	{
		
		// The enemy's ten rune counters always reset; the player's reset only in special play,
		// where the player may have picked a different team.
		for(int i = 1; i < 11; i++)
        {
			this.PuzzleManager.blockCount_Enemy[i-1] = 0;
			this.PuzzleManager.MaxRuneCount_Enemy[i-1] = 0;
			if(CurPlayMode == PlayMode.SPECIAL)
			{
				this.PuzzleManager.blockCount[i-1] = 0;
				this.PuzzleManager.MaxRuneCount[i-1] = 0;
			}
		}
		// The player's old charging counts always reset; the current counts reset only in special
		// play, below.
		for(int i = 0; i < this.PuzzleManager.SkillChargingCount.Length; i++)
		{
			this.PuzzleManager.SkillChargingCount[i].SkillChargingOldCount = 0;
		}
		for(int i = 0; i < this.PuzzleManager.SkillChargingCount_Enemy.Length; i++)
		{
			this.PuzzleManager.SkillChargingCount_Enemy[i].SkillChargingCurCount = 0;
			this.PuzzleManager.SkillChargingCount_Enemy[i].SkillChargingOldCount = 0;
		}
		if(CurPlayMode == PlayMode.SPECIAL)
		{
			for(int i = 0; i < this.PuzzleManager.SkillChargingCount.Length; i++)
			{
				this.PuzzleManager.SkillChargingCount[i].SkillChargingCurCount = 0;
				this.PuzzleManager.SkillChargingCount[i].SkillChargingOldCount = 0;
			}
		}
		// Skill components go before the henches do, so SettingPlayerHench and SettingEnemyHench
		// can add them again.
		SkillManager_enemy.RemoveSkillComponent(EnemyHenchTeam);
        SkillManager_player.RemoveSkillComponent(PlayerHenchTeam);       
		IsRestartWave = true;

		yield return new WaitForEndOfFrame();

		// Both teams are despawned and their flags cleared before the respawn coroutines start.
		DespawnHenchs();
		InitsettingHenchs();
		
		yield return new WaitForEndOfFrame();

		// The true argument makes the player side rebuild its skill buttons and the enemy side
		// reuse the damage total in SetStats.
		StartCoroutine(SettingPlayerHench(true));
        StartCoroutine(SettingEnemyHench(true));
		StartCoroutine(StartWaveInit(WaveInitKind.RESTARTWAVE));
	}

	/// <summary>
	/// Server success handler. Retries restart the wave, and a stamina purchase sends the world
	/// boss retry. A gem purchase confirms the item, closes the store and shows the retry prompt
	/// again.
	/// </summary>
	public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
	{
		if(funcID == FUNC_ID.FN_ID_RETRY_BATTLE)
		{
			UIWindow.CloseNetworkBlock();
			ReStartWave();
		}else if(funcID == FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE)
		{
			UIWindow.CloseNetworkBlock();
			ReStartWave();
			// The world boss damage total is cleared after the restart starts.
			PlayTotlaDamageForWorldBoss = 0;
		}else if(funcID == FUNC_ID.FN_ID_PURCHASE_STAMINA)
        {
			// Logs the spend using the price of the first stamina product.
			StoreData[] storeData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
			int usedGem = storeData[0].CostGem;
			AnalyticsManager.Singleton.TrackEventForReliance("Home", new string[]{"Game_Stamina"}, AnalyticsManager.RGACURRENCY.DIAMOND, usedGem.ToString(), (UserDataTable.Singleton.Player.Gems).ToString());//스테미나 구입

			// The retry is sent only after the stamina purchase succeeds; its own answer returns
			// here as FN_ID_RETRY_WORLDBOSS_BATTLE.
			ClientNetwork.RETRY_WORLDBOSS_BATTLE(this, WorldBossDataTable.Singleton.WorldBossToPlay.ID, PlayTotlaDamageForWorldBoss, isWin);

		}else if(funcID == FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)
        {
			// The purchased item's ID is looked up in the store table to get its product type.
			NetworkComm.PurchasedStoreItem purchaseItem = param as NetworkComm.PurchasedStoreItem;
			StoreData storeItem = StoreDataTable.Singleton.Find(purchaseItem.ID);

			if(storeItem.Type == StoreData.ProductType.GEM)
			{
				// Only gem products continue here: the item is confirmed and the retry prompt is
				// shown again with the current price.
				IAPManager.Singleton.ConsumeItem(storeItem.IAP_ID);

				ManagerResult.windowGemStore.Close();
				
				RetryData gemRetry = RetryDataTable.Singleton.Find(RetryData.RetryKind.RETRY_BATTLE.ToString());
				UIWindow.ShowMessagebox(	LocalizeUILabel.Get("34_DESCRIPTION", "MESSAGEBOX"),
	                   						"icon_gemBig",
	                   						CallbackPuzzleRetry,
	                   						LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
											string.Format(LocalizeUILabel.Get("34_YES", "MESSAGEBOX"), gemRetry.CostGem),
	                                   		LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
				
				int userGems = 0;
				if(UserDataTable.Singleton != null)
				{
					userGems = UserDataTable.Singleton.Player.Gems;
				}
				
				int l_rewardGem = purchaseItem.RewardGem;
				AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[]{storeItem.IAP_ID}, AnalyticsManager.RGACURRENCY.DIAMOND, l_rewardGem.ToString(), userGems.ToString());
				// Keeps only digits and dots in the localized price, so "₩1,200" becomes "1200"
				// for the second analytics call.
				string priceString = Regex.Replace(storeItem.localizationPrice , "[^.0-9]", "");
				AnalyticsManager.Singleton.TrackEventForAppsFlyer(storeItem.IAP_ID, priceString);
				
				
			}
		}
		
	}

	/// <summary>
	/// Server failure handler. A refused retry shows a notice that ends the battle, missing stamina
	/// offers a stamina purchase, and a failed gem purchase shows a notice that ends the battle.
	/// Any other code shows the reload message.
	/// </summary>
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.SUCCESS)
	{
		if(funcID == FUNC_ID.FN_ID_RETRY_BATTLE)
		{
			// Too few coins or gems for a PVE retry show a notice whose callback runs the
			// last-bomb flow and the lost result.
			if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("28_DESCRIPTION", "MESSAGEBOX"), OnCantRetry, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"), "No", true);
				return;
			}else if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("29_DESCRIPTION", "MESSAGEBOX"), OnCantRetry, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"), "No", true);
				return;
			}else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
				return;
			}
		}else if(funcID == FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE)
		{
			if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("28_DESCRIPTION", "MESSAGEBOX"), OnCantRetryWorldboss, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"), "No", true);
				return;
			}else if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("29_DESCRIPTION", "MESSAGEBOX"), OnCantRetryWorldboss, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"), "No", true);
				return;
			}else if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_STAMINA)
			{
				// Too little stamina offers a purchase at the price of the first stamina product;
				// the answer goes to OnNotEnoughStamina.
				int usedGem = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA)[0].CostGem;
				
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("15_DESCRIPTION", "MESSAGEBOX"),
				                   						"icon_gemBig",
				                   						OnNotEnoughStamina,
				                   						LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
				                                       	string.Format(LocalizeUILabel.Get("15_YES", "MESSAGEBOX"), usedGem),
				                                       	LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
				
				return;
			}else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
				return;
			}
		}else if(funcID == FUNC_ID.FN_ID_PURCHASE_STAMINA)
        {
			// A failed stamina purchase ends the world boss battle through OnCantRetryWorldboss.
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("88_DESCRIPTION", "MESSAGEBOX"), OnCantRetryWorldboss, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"), "No", true);
		}else if(funcID == FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)
        {
			// Each known failure code gets its own notice, and every notice ends in
			// CallbackPurchaseGemFail and a lost result.
			if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("59_DESCRIPTION", "MESSAGEBOX"), CallbackPurchaseGemFail, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				
			}else if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("58_DESCRIPTION", "MESSAGEBOX"), CallbackPurchaseGemFail, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				
			}else if(resultCode == RESULT_CODE.FAIL_ALREADY_HANDLED)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("78_DESCRIPTION", "MESSAGEBOX"), CallbackPurchaseGemFail, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				
			}else if(resultCode == RESULT_CODE.FAIL_INVALID_RECEIPT)
			{
				string desString = string.Format(LocalizeUILabel.Get("79_DESCRIPTION", "MESSAGEBOX"));
				UIWindow.ShowConfirmMessagebox(desString, CallbackPurchaseGemFail, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				
			}else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
	}

	/// <summary>
	/// 도전 탭 데미지 연출
	/// </summary>
	/// <param name="_attack">Attack.</param>
	/// <param name="_runeCount">Rune count.</param>
	/// <param name="_runeType">Rune type.</param>
	public int calculateDamage(Hench _attack, int _runeCount, int _runeType)
    {
        // Chains base damage, the rock-paper-scissors bonus and the same-type bonus, truncating at
        // each step. Example: attack 90 with 4 runes gives 60; a bonus of 1.0 keeps 60; a type
        // match gives 75.
        int damage = 0;

		damage = Attack(_attack.att, _runeCount);
		damage = RPCDamageBonus(_attack, damage);
        damage = AdvantageDamage((int)_attack.HenchType, _runeType, damage);

        return damage;
    }

	public void enableEnemySpwanAni(bool isEnable)
	{
		if(isEnable == true)
		{
			Target_toEnemy.transform.localScale = new Vector3(1f, 1f, 1f);
			// Rewinds the appear animation to its start and fades into it over 0.1 s, so the enemy
			// grows in from the zero scale DespawnHenchs left.
			Target_toEnemy.GetComponent<Animation>()["appear_enemyhench"].time = 0f;
			Target_toEnemy.GetComponent<Animation>().CrossFade("appear_enemyhench", 0.1f);
		}else
		{
			// Zero scale hides the enemy target and everything under it without deactivating it.
			Target_toEnemy.transform.localScale = new Vector3(0f, 0f, 0f);
		}
	}

	#endregion // 전투 데미지 연출
    #region Functios for Quest

	//퀘스트 Gem 아이템을 구매 or 로그인으로 표시하기 위해서
	public void UpdateEQDescription()
	{
		// Refreshes only count-condition progress, so a title-only description stays as Init left
		// it.
		if(EQDescription != null && EQData != null)
		{
			if(EQData.CountConditionKind != EncounterQuestData.CountCondKind.NONE)
			{							// !Client EQuest decription
				EQDescription.text = string.Format("{0} : {1} / {2}", EQTitle, PuzzleEncountQuest.GetEQConditionCount(EQData.CountConditionKind), EQData.CountCondition);
			}
		}
	}

	/// <summary>
	/// 특수 이벤트에서 목표 탭을 모두 완수 했는지 확인한다.
	/// </summary>
	/// <returns><c>true</c>If you do not select all the tab<c>false</c> is return.</returns>
	bool HaveAvailableTeam()
	{
		// Looks through team IDs "1" to "4" and returns true at the first team that has a leader
		// and is not yet in UsedTeamForSpecial; if no team qualifies it returns false.
		bool isHaveAvailableTeam = false;

		HenchTeamData tempData = null;
		// Each pass starts at true and is cleared by an empty leader slot or by a match in the
		// used list, so only the team that ends the loop decides the result.
		for (int i = 1; i <= 4; i++) {
			
			isHaveAvailableTeam = true;
			
			tempData = HenchTeamDataTable.Singleton.Find(i.ToString ());
			
			if (tempData.GetMember(0) == null) {
				isHaveAvailableTeam = false;
				continue;
			}
			
			for (int j = 0; j < UsedTeamForSpecial.Count; j++) {
				if (tempData.ID.Equals(UsedTeamForSpecial[j].ID)) {
					isHaveAvailableTeam = false;
					break;
				}
			}
			
			if (isHaveAvailableTeam == true)
				break;

		}
		
		return isHaveAvailableTeam;
	}

    #endregion //Functios for Quest
	
	/// <summary>
	/// Logs a warning with the error text when the achievement report fails, and a success line
	/// otherwise; nothing else depends on the result.
	/// </summary>
	void CallbackFacebookAchievement(FBResult result)
	{
		if(!String.IsNullOrEmpty(result.Error))
		{
			ZENTATROLogger.Log("Error Facebook Achievement : " + result.Error, ZENTATROLogger.LEVEL.WARNING);
			return;
		}
		
		ZENTATROLogger.Log("Success Facebook Achievement");
	}
    #endregion //Variables for Damage
}
