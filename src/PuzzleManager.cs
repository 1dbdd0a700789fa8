/*
 * Runs a 6 by 6 rune-matching board as a per-frame state machine. The player drags through
 * adjacent runes of one type, and the computer feeds rune objects to GameInput instead. Releasing
 * a chain of three or more sets CurPuzzleState to RUNE_POP. Update then steps through pop, drop,
 * bomb make and bomb explosion states, with ByCall recording what caused each drop, until no
 * queued bombs remain; BOMB_LOOP_END then resets the per-turn fields and reports the turn to
 * TurnManager. The board is runeList, one list per column with the list index as the row; deleted
 * runes become null in place and are removed only when MoveItem refills and drops the column.
 * Popped runes feed per-type damage, skill gauges, bomb counts and a queue of mid-turn damage
 * entries that CheckBoltList releases once bolt effects finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Most paths read TurnManager.Singleton, so Start waits for it before building the board, and
/// delegate fields let other components hook into init, mouse down and up, board events and bomb
/// creation.
/// </summary>
public class PuzzleManager : MonoBehaviour {
    /// <summary>
    /// 책에서 쓰는 룬 블럭 한 변의 크기
    /// </summary>
#region 변수

    public enum GAMEKIND
    {
        PUZZLEGAME,
        MIXGAME,
        EVOLVEGAME,
    }
    /// <summary>
    /// Grid pitch in local units. Cell i sits at i * 85 - 212.5, so the six slots run from -212.5
    /// to 212.5 and the board is centred on this object's origin.
    /// </summary>
    public const float Rune_width = 85;
    /// <summary>
    /// Start sets this to PUZZLEGAME. MIXGAME and EVOLVEGAME always get the bomb tooltips while
    /// dragging, while PUZZLEGAME shows them only outside tutorials or when the tutorial allows
    /// tooltips.
    /// </summary>
    public GAMEKIND CurGameKind = GAMEKIND.PUZZLEGAME;
    /// <summary>
    /// Update runs the handler for each state once per entry. RUNE_DROPING is set only by CheckMove
    /// while some rune is still moving, and it has no handler of its own.
    /// </summary>
    public enum PUZZLESTATE
    {
        NOTHING,
        RUNE_POP,
        RUNE_DROP,
        RUNE_DROPING,
        BOMB_EXPLOSION,
        BOMB_MAKE,
        BOMB_LOOP_END,
    }
    /// <summary>
    /// Written by the handlers, by CheckMove, by MyComputingRune on release and by LastSkillBomb;
    /// NOTHING is the only state in which input is read.
    /// </summary>
    public PUZZLESTATE CurPuzzleState = PUZZLESTATE.NOTHING;
    /// <summary>
    /// The state whose handler last ran. Update returns early while CurPuzzleState equals it,
    /// except for NOTHING, so a handler does not repeat every frame until something else changes
    /// the state.
    /// </summary>
    public PUZZLESTATE LastPuzzleState = PUZZLESTATE.NOTHING;
    /// <summary>
    /// Tells CheckMove what to do once a drop settles: RUNE_POP_CALL and BOMB_POP_CALL lead to
    /// BOMB_MAKE, LOOP_END leads to BOMB_LOOP_END, and SKILL_POP_CALL returns straight to NOTHING.
    /// </summary>
    public enum RUNEDROPCALL
    {
        NOTHING = 0,
        RUNE_POP_CALL,
        BOMB_POP_CALL,
        SKILL_POP_CALL,
        LOOP_END,
    }
    /// <summary>
    /// MyBombMake also reads this to choose the next state: after a rune pop it goes to
    /// BOMB_EXPLOSION, after a bomb pop back to RUNE_POP.
    /// </summary>
    public RUNEDROPCALL ByCall = RUNEDROPCALL.NOTHING;
    public bool InsertQueue = true;
    /// <summary>
    /// 컴퓨터가 플레이 하고 있는지 판단하는 변수
    /// </summary>
    public bool IsCom = false;
    /// <summary>
    /// 게임오버여부
    /// </summary>
    private bool myIsGameOver = false;
    public bool ISGameOver {
        get { return myIsGameOver; }
        set { myIsGameOver = value; }
    }
    /// <summary>
    /// 초기화 체크 변수
    /// </summary>
    private bool myIsInited = false;
    public bool MyIsInit {
        get { return myIsInited; }
        set { myIsInited = value; }
    }
    /// <summary>
    /// 블럭 생성 중에 다음 블럭이 생성되면 위치를 못잡는 문제를 방지
    /// </summary>
    public bool IsCreating = false;
    /// <summary>
    /// 폭탄 생성 함수 델리게이
    /// </summary>
    public delegate void DelegateCreateBomb(BombData _bombData, int nAvailableBombCount, bool IsBoostBomb = false);
    /// <summary>
    /// Called by MyCreateBomb with the bomb data and how many bombs the chain earned; for the
    /// player the data is nUserBombData captured during the drag, for the computer it comes from
    /// the enemy team.
    /// </summary>
    public DelegateCreateBomb OnCreateBomb;
    public delegate void DelegateMakeBomb();
    /// <summary>
    /// Invoked by MyBombMake right after MyCreateBomb, before the per-drag bomb counters are
    /// cleared.
    /// </summary>
    public DelegateMakeBomb OnMakeBomb;
    public delegate void OnBoardEvent(int _hitcount, int _type, CurTurn curTurn);
    /// <summary>
    /// Fired by Action when a chain of three or more is released; in that path the hit-count
    /// argument is always 0 and the type is the chain's rune type.
    /// </summary>
    public OnBoardEvent OnBoardEventDelegate;
    public delegate void OnUpdateRuneEvent(SkillData.RuneType runeType, int runeNum, int oldNum);
    public OnUpdateRuneEvent OnUpdateRuneEventDelegate;
    public delegate void OnExpansionSystemEvent();
    /// <summary>
    /// Invoked at the end of Init, after all 36 runes exist and posRuneOnWorld is filled.
    /// </summary>
    public OnExpansionSystemEvent OnInitEventDelegate;
    /// <summary>
    /// Fired once per drag on the first accepted rune; IsSetHit guards it and MyComputingInit fires
    /// the matching mouse-up delegate.
    /// </summary>
    public OnExpansionSystemEvent OnMouseDownEventDelegate;
    public OnExpansionSystemEvent OnMouseUpEventDelegate;
    public OnExpansionSystemEvent OnMouseUpBeforeDeleteEventDelegate;
    public delegate System.Collections.IEnumerator AfterEffectDelegate();
    /// <summary>
    /// Started as a coroutine by the RUNE_POP handler only when the pop came from a bomb, then set
    /// to null, so each assignment runs at most once.
    /// </summary>
    public AfterEffectDelegate EventDelegateAfterBombEffect;
    public OnUpdateRuneEvent OnUpdateEnemyRuneEventDelegate;
    public delegate bool OnCreatedSpecialEvent(int x, int y);
    public PuzzleManager.OnCreatedSpecialEvent OnCheckSpecialRune;
    public delegate System.Collections.IEnumerator OnChainExplosionEvent(bool isCom);
    /// <summary>
    /// Started as a coroutine after each bomb finishes in OnlyDeleteBomb; the current IsCom value
    /// is passed.
    /// </summary>
    public OnChainExplosionEvent OnBombsExplsionEventDelegate;
    public delegate void CreateEventRune();
    /// <summary>
    /// Invoked at BOMB_LOOP_END and after ShuffleRunes, once the board holds a full set of runes.
    /// </summary>
    public CreateEventRune OnCreateEventRune;
    public delegate void OrderRuneEffect();
    /// <summary>
    /// When set, it replaces the default MidAttackCalculate plus OnlyDeleteRune pair in the
    /// RUNE_POP handler.
    /// </summary>
    public OrderRuneEffect OrderRuneEffectDelegate;
    /// <summary>
    /// Pairs a rune GameObject with its Rune component. Assigning Rune looks the component up, so
    /// it must be given a non-null object.
    /// </summary>
    public class RuneInfo
    {
        private GameObject myRune;
        /// <summary>
        /// 룬 오브젝트
        /// </summary>
        public GameObject Rune {
            get { return myRune; }
            set {
                myRune = value;
                RuneComp = myRune.GetComponent<Rune>();
            }
        }
        /// <summary>
        /// 룬의 스크립트
        /// </summary>
        public Rune RuneComp;

        // constructor function -------------------------------------------------
        public RuneInfo()
        {
            
        }
    }
    // runeInfo를 관리하는 리스트를 만듬
    private List<RuneInfo>[] runeList;
    /// <summary>
    /// Treats two entries as equal when their rune objects share a name. CreateRune names each
    /// object after its creation cell, such as "2, 5", so equality follows creation coordinates
    /// rather than object identity.
    /// </summary>
    public class RuneInfoComparer : IEqualityComparer<RuneInfo>
    {
        public bool Equals(RuneInfo first, RuneInfo second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            // Two nulls were already matched by ReferenceEquals, so reaching here with one null
            // means exactly one side is null.
            if (first == null || second == null)
            {
                return false;
            }

            return (first.RuneComp.name.Equals(second.RuneComp.name));
        }

        public int GetHashCode(RuneInfo obj)
        {
            // Null hashes to 0, in line with Equals treating only null and null as equal.
            if (obj == null)
            {
                return 0;
            }

            return obj.RuneComp.name.GetHashCode();
        }
    }
    // 룬이 있어야될 위치좌표
    private Vector3[,] posRune = new Vector3[6, 6];
    /// <summary>
    /// World positions of the initial 36 runes, captured in Init. posRune instead holds the local
    /// slot positions MoveItem drops runes into. LastSkillBombEffect aims bolts at these world
    /// positions.
    /// </summary>
    public Vector3[,] posRuneOnWorld = new Vector3[6, 6];
    /// <summary>
    /// 룬 프리팹
    /// </summary>
    public GameObject PrefabRune;
    
    /// <summary>
    /// 스킬로 강제적으로 폭탄 생성할 개수
    /// </summary>
    public int nBombConditionbySkill = 0;

	/// <summary>
	/// Computer-side versions of nLastSelectRune and nLastRuneCount. GameInput fills them for
	/// computer input, and MyCreateBomb reads them when isCom is true.
	/// </summary>
	SkillData.RuneType nEnemyLastSelectRune = (SkillData.RuneType)0;
	int nEnemyLastRuneCount = 0;
	
	/// <summary>
	/// 만들어질 버튼에 sprite를 갱신하기 위한 bombdata
	/// </summary>
	public BombData nUserBombData = null;
	
	/// <summary>
	/// 마우스를 move하며 선택시 임시로 폭탄이만들어질 개수
	/// </summary>
	public int nLastRuneCount = 0;

	/// <summary>
    /// 마우스를 move하며 선택시 임시로 폭탄이 만들어질 개수
	/// </summary>
	public int nLastBombCount = 0;
	
	/// <summary>
	/// 마우스를 move하며 드래그할 때 현재 최신 룬의 타입
	/// </summary>
	public SkillData.RuneType nLastSelectRune = (SkillData.RuneType)0;
	
	/// <summary>
	/// Last position of the chain's newest rune seen by UpdateBombMakeTooltip; when that rune
	/// changes, the hint delay restarts.
	/// </summary>
	private Vector3 vecLastMousePos = new Vector3();

	/// <summary>
    /// 마우스를 move하며 선택시 Bomb이 만들어질 수 있는 표시가 보여질 위치 
	/// </summary>
	public Vector3 BombTooltipPos = new Vector3();
	
    /// <summary>
    /// Init fills it with three empty entries. UpdateBombMakeTooltip replaces the whole array with
    /// the team's data once its early checks pass.
    /// </summary>
    protected BombData[] PlayerAllBombData;
    /// <summary>
    /// Pool of boost bomb candidates, loaded in Init only for plain puzzle boards with a subzone to
    /// play; setBoostBomb picks one entry at random.
    /// </summary>
    private BombData[] BoostBombData;
    
    private const float fBombMakeTooltipTime = 0.5f; // 폭탄 조건이 충족되기까지의 대기 시간 
    /// <summary>
    /// Counts down toward zero while the chain's newest rune stays the same, and is reset to 0.5
    /// whenever the hint is hidden or that rune changes.
    /// </summary>
    private float fBombMakeTooltipTimeCount = fBombMakeTooltipTime;
    
    /// <summary>
    /// Multiplier for skill charge from popped runes of type getRuneTypeTimes. For example, with
    /// times 2 and a matching type, each such rune adds 2 to increaseRune instead of 1.
    /// CheckGetRuneBuff sets both values, and MyComputingInit resets them to 1 and INVALID.
    /// </summary>
    private int getRuneTimes = 1;

	/// <summary>
	/// 특정 짝수가 나오면 그 나온 갯수에 따른 데미지 수치
	/// </summary>
    public int[] MidDamageCounts;
	
	/// <summary>
	/// 각 점 분류에 따른 현재 턴에 해당되는 데미지 계산용
	/// </summary>
    public SkillData.RuneType curCalculateRuneType = SkillData.RuneType.INVALID;
    
    /// <summary>
    /// Weights for the six normal rune types, read as a cumulative distribution by CreateRandom;
    /// Init may rebalance them for the current dungeon.
    /// </summary>
    private float[] probability_rune = new float[] { 1.0f / 6, 1.0f / 6, 1.0f / 6, 1.0f / 6, 1.0f / 6, 1.0f / 6 };

    /// <summary>
    /// Draws the drag line: GameInput adds a point per accepted rune and calls BackLine when
    /// backtracking, and release calls Delete.
    /// </summary>
    public LineDraw LineDraw;
	/// <summary>
	/// 마우스의 입력을 받아 처리 할건지 말건지를 판단하는 변수 참 거짓에 따라 마우스 이벤트 배제
	/// </summary>
    public bool CanInput = false;
	/// <summary>
	/// SetSelectBlock uses it to pick which bomb permission counts as usable while dimming.
	/// </summary>
	public CurTurn Turn = CurTurn.Player;
    /// <summary>
    /// 마우스가 눌렸을 때의 이벤트가 한번만 발생되기 위해 쓰는 변수
    /// </summary>
    private bool isSetHit = false;
	
	/// <summary>
	/// 스킬시전 시 현재 보드에 있는 룬에 해당하는 것 스킬에 의존하며 보정되기도 한다.
	/// </summary>
    private int hitType = 0;
	
	/// <summary>
	/// 색상별로 수집할 룬 갯수를 담고 있는 리스트
	/// </summary>
    public int[] LineCreateRuneNum;
	/// <summary>
	/// 캐릭터별 수집되어야 할 맥스룬 개수
	/// </summary>
    public int[] MaxRuneCount;
    /// <summary>
    /// The player's collected rune totals, ten slots indexed by rune type minus one. SetRuneCount
    /// clamps them to MaxRuneCount.
    /// </summary>
    public int[] blockCount;
	/// <summary>
	/// 색 때 낸 콤보의 룬갯수 저장용.분류별로 들어간다.
	/// </summary>
    public int[] increaseRune;
	/// <summary>
	/// 현재 색때서 짝수로 만든 룬 갯수
	/// </summary>
    public int TotalRune = 0;

    /// <summary>
    /// Enemy counterpart of MaxRuneCount, also grown additively by SetCollectedMaxCount.
    /// </summary>
    public int[] MaxRuneCount_Enemy;
    /// <summary>
    /// Enemy counterpart of blockCount, filled by SetRuneCountEnemy.
    /// </summary>
    public int[] blockCount_Enemy;

    /// <summary>
    /// 룬갯수 추적용 변수 현재 hitcount와 역할이 똑같다.
    /// </summary>
    private int hitCount = 0;
	/// <summary>
	/// 캐릭터별 스킬게이지보여주는 배열
	/// </summary>
	public SkillChargingStruct[] SkillChargingCount;
	/// <summary>
	/// 몬스터 캐릭터별 스킬게이지보여주는 배열
	/// </summary>
	public SkillChargingStruct[] SkillChargingCount_Enemy;

	
	/// <summary>
	/// Running sum of every mid-attack damage this turn, possibly raised by a critical hit;
	/// TurnOver hands it to TurnManager and zeroes it.
	/// </summary>
	public int TotalDamage {get ; set;}
    /// <summary>
    /// Runes in the current drag, in the order they were chained; backtracking removes the tail and
    /// MyComputingInit clears it.
    /// </summary>
    public List<PuzzleManager.RuneInfo> hitObj = null;
 	/// <summary>
 	/// Runes waiting to pop. The drag adds to it alongside hitObj, LastSerchBomb adds every bomb on
 	/// the board, and MidAttackCalculate and OnlyDeleteRune both read it during RUNE_POP.
 	/// </summary>
 	public List<PuzzleManager.RuneInfo> RuneObjList = null;
    /// <summary>
    /// Bombs split off from RuneObjList by OnlyDeleteRune and DeleteRuneForHeal; OnlyDeleteBomb
    /// detonates them one at a time from the end.
    /// </summary>
    public List<PuzzleManager.RuneInfo> BombObjList = null;
    /// <summary>
    /// Bolt effect objects. While any is active, CheckBoltList holds Update back, and inactive ones
    /// are pruned from the list.
    /// </summary>
    public List<GameObject> RuneBoltList;
    /// <summary>
    /// Shows how many bombs the current drag will make, next to the pointer.
    /// </summary>
    public GameObject BOMB_INFO_TOOLTIP = null;
    /// <summary>
    /// Shows the bomb condition for the dragged type next to the chain's newest rune, after a short
    /// delay.
    /// </summary>
    public GameObject BOMB_MAKE_INFO_TOOLTIP = null;

    /// <summary>
    /// 폭탄에 의해 터진 룬의 데미지인지 여부
    /// </summary>
    private bool isBombDamage = false;
    /// <summary>
    /// The rune type that gets the getRuneTimes multiplier; INVALID matches no rune.
    /// </summary>
    private SkillData.RuneType getRuneTypeTimes = SkillData.RuneType.INVALID;

    /// <summary>
    /// The rune type SearchWay is currently growing a group for; SearchWayFromPos compares
    /// neighbours against it.
    /// </summary>
    private int selectRuneType = 0; // 스킬 적용을 가리키는 타입
    /// <summary>
    /// Set once any group of three or more is found. Every loop in SearchWay and SearchWayFromPos
    /// returns as soon as it is true.
    /// </summary>
    private bool IsSearchFinished;
    /// <summary>
    /// Set true in SearchWayFromPos when a neighbour joins the group.
    /// </summary>
    private bool isFirst;
    /// <summary>
    /// Set true when a group is recorded; the next neighbour step clears both flags once both are
    /// true.
    /// </summary>
    private bool isEnd;
    /// <summary>
    /// Mid-turn damage entries, added by MidAttackCalculate and taken one at a time by
    /// CheckBoltList once bolts finish; MyComputingInit discards whatever is left.
    /// </summary>
    private Queue<MidDamageData> myQueue = new Queue<MidDamageData>();

    // 이벤트 던전에서 파워 규석이 터질 하는 경우 진행이 어려워지므로 파워 규석이 터졌다 판단하기 위해 사용함.
    public PuzzleEncountQuest PuzzleEncount;
    /// <summary>
    /// Steps of the end-of-stage bomb sequence. BOMB_LOOP_END moves LASTBOMB to SKILLBOMB and
    /// clears IsPlayLastBomb, and moves SKILLBOMB to END; Init and InitForWorldBossEvent reset it
    /// to SHOWLASTPANG.
    /// </summary>
    public enum LASTBOMBSTATE
    {
        SHOWLASTPANG,
        LASTBOMB,
        SKILLBOMB,
        END,
    }
    public LASTBOMBSTATE lastbombstate = LASTBOMBSTATE.SHOWLASTPANG;
    /// <summary>
    /// While true, popped runes give no skill charge, damage or rune counts and boost bombs are not
    /// made; each popped normal rune instead adds one bonus coin to PuzzleEncount.
    /// </summary>
    public bool IsPlayLastBomb = false;
    public int CurTrunCombo = 0;                                                    // 콤보 표시를 위함.이전의 콤보 카운트 보여질 skillcounting보다 적게 나오는 버그 있어 콤보로 판정.
    /// <summary>
    /// Cleared after every RUNE_POP.
    /// </summary>
    public bool IsComboInc = false;
    private int nTotalRunesCount = 0; // 이번 턴에 만들어진 Total 룬 개수
	/// <summary>
	/// Maps each bomb kind to an array of rune thresholds per level; CheckBoostBomb and
	/// CreateBoostBomb index it with BombLevel minus one.
	/// </summary>
	public BoostBombCondition BoostCondition = null;
    public BombData SelectBoostBomb = null;                                         // TurnManager.Singleton.PlayerHenchTeam.GetAllBombdataForBoost(); 에서 리턴 되는 BombData
    private List<Vector2> LastSkillBombVec = new List<Vector2>(); // 스킬 효과를 가지는 이펙트 시작 좌표
    
    #endregion
    // INSTANCE METOD-------------------------------------------------
    public void SetRuneInfo(int x, int y, RuneInfo runeInfo = null) {
        // Writing null marks a slot empty without shrinking the column, as the delete paths do.
        runeList[x][y] = runeInfo;
    }
    /// <summary>
    /// There is no bounds check: x is a column from 0 to 5 and y an index into that column's list.
    /// </summary>
    public RuneInfo GetRuneInfo(int x, int y) {
        return runeList[x][y];
    }
    public List<RuneInfo> GetRuneList(int x)
    {
        return runeList[x];
    }
    public List<RuneInfo>[] GetRuneListArray()
    {
        // Returns the live array, so changes made by callers change the board directly.
        return this.runeList;
    }
    
    public int HitRuneType {
        // hitType is -1 after MyComputingInit, meaning no chain; otherwise it is the type of the
        // last rune chained.
        get { return hitType; }
        set { hitType = value; }
    }
    
    public int HitCount {
        get { return hitCount; }
        set { hitCount = value; }
    }
    
    public List<RuneInfo> GetHitObjList {
        get { return hitObj; }
    }
    public bool IsSetHit {
        get { return isSetHit; }
        set { isSetHit = value; }
    }
   
    public int GetRuneTimes {
        get { return getRuneTimes; }
        set { getRuneTimes = value; }
    }
    public SkillData.RuneType GetRuneTypeTimes {
        get { return getRuneTypeTimes; }
        set { getRuneTypeTimes = value; }
    }
    /// <summary>
    /// Reseeds Unity's random generator from the tick count, then copies a random pool entry into
    /// SelectBoostBomb only when its kind or level is INVALID, so a pending choice is kept.
    /// SelectBoostBomb must not be null and the pool must not be empty.
    /// </summary>
    void setBoostBomb()
    {
        UnityEngine.Random.seed = System.Environment.TickCount;
        int ran1 =  UnityEngine.Random.Range(0, BoostBombData.Length);
        if (SelectBoostBomb.BombKind == BOMB.INVALID || SelectBoostBomb.BombLevel == BOMB_LEVEL.INVALID)
        {
            SelectBoostBomb.BombCondition = BoostBombData[ran1].BombCondition;
            SelectBoostBomb.BombKind = BoostBombData[ran1].BombKind;
            SelectBoostBomb.BombLevel = BoostBombData[ran1].BombLevel;
            SelectBoostBomb.ExplosionType = BoostBombData[ran1].ExplosionType;
            SelectBoostBomb.RuneType = BoostBombData[ran1].RuneType;
        }
    }
    /// <summary>
    /// True when a valid boost bomb is pending and this turn's rune total reaches its threshold.
    /// For example, thresholds {10, 20, 30} with level 2 use index 1, so 20 runes are needed. If
    /// the kind is not in the dictionary, setBoostBomb is called and the result is false.
    /// </summary>
    bool CheckBoostBomb()
    {
        if (SelectBoostBomb == null)
            return false;
        if (SelectBoostBomb.BombKind == BOMB.INVALID || SelectBoostBomb.BombLevel == BOMB_LEVEL.INVALID)
            return false;
        if (!BoostCondition.BombConditionDictionary.ContainsKey(SelectBoostBomb.BombKind))
        {
            this.setBoostBomb();
            return false;
        }
        if (nTotalRunesCount >= BoostCondition.BombConditionDictionary[SelectBoostBomb.BombKind][(int)SelectBoostBomb.BombLevel - 1]) // 폭탄 조건 충족되면 볼트만 만들고 폭탄은 보류 
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Asks the BombSystem on the object named PuzzleManager to create the pending boost bomb. It
    /// then subtracts the threshold so extra runes carry over (25 runes against 20 leave 5), and
    /// invalidates the choice so setBoostBomb picks a new one.
    /// </summary>
    void CreateBoostBomb()
    {
        UnityEngine.Random.seed = System.Environment.TickCount;
        BombSystem bombPuzzle = GameObject.Find("PuzzleManager").GetComponent<BombSystem>();
        bombPuzzle.ConditionCreateBomb(SelectBoostBomb, true);
        nTotalRunesCount -= BoostCondition.BombConditionDictionary[SelectBoostBomb.BombKind][(int)SelectBoostBomb.BombLevel-1];    // 룬 개수 초기화
        SelectBoostBomb.BombKind = BOMB.INVALID;
        SelectBoostBomb.BombLevel = BOMB_LEVEL.INVALID;

        this.setBoostBomb();
    }
    /// <summary>
    /// Returns true to hold Update back. While any bolt is active it holds, and inactive ones are
    /// pruned. When the list has just emptied, the next queued damage entry is shown and Update may
    /// continue; with no entry it holds for this one frame, and next frame the empty list returns
    /// false.
    /// </summary>
    bool CheckBoltList() // 폭탄이랑 랜덤 볼트 생성이랑 순서 고려 
    {
        if (RuneBoltList.Count > 0)
        {
            RuneBoltList.RemoveAll(child => { return !child.activeSelf; });
            if (RuneBoltList.Count > 0)
            {
                return true;
            }
            else
            {
                // 모두 이펙트 재생한 경우
                MidDamageData Temp = this.getMidDamage();
                if (Temp != null)
                {
                    TurnManager.Singleton.DisPlayHP_First(Temp.turn, Temp.nDamage, Temp.accumulateDamage, Temp.IsCritical, Temp.IsCombo);
                    return false;
                }
                else
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 스타트 함수 임의의 게임 오브젝트에 컴포넌트로 추가하여 사용하려는 용도로 제작됨
    /// </summary>
    public virtual IEnumerator Start() {
        // Polls every 0.01 seconds until TurnManager exists and has started, because Init reads
        // team and dungeon data from it.
        while (true) {
            yield return new WaitForSeconds(0.01f);
            if (TurnManager.Singleton == null || TurnManager.Singleton.IsStarted == false) {
                continue;
            }
            break;
        }
        Init();
        CurGameKind = GAMEKIND.PUZZLEGAME;
        // Single-touch input keeps one pointer driving the mouse-based drag.
        Input.multiTouchEnabled = false;
    }
    /// <summary>
    /// Rebuilds the board like Start does but without waiting for TurnManager, resetting the
    /// last-bomb sequence before Init.
    /// </summary>
    public void InitForWorldBossEvent()
    {
        this.lastbombstate = LASTBOMBSTATE.SHOWLASTPANG;
        this.IsPlayLastBomb = false;
        CurGameKind = GAMEKIND.PUZZLEGAME;
        Init();
    }
    /// <summary>
    /// 초기화
    /// </summary>
    public void Init() {
        // Removes runes from a previous board. Unity defers Destroy to the end of the frame, so
        // the old objects are still children while the new ones are created.
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            GameObject.Destroy(this.gameObject.transform.GetChild(i).gameObject);
        }
        
        lastbombstate = LASTBOMBSTATE.SHOWLASTPANG;
        IsPlayLastBomb = false;
        
        // Runes to create per column on the next refill; the delete paths increment it and
        // MyCreateRune counts it back to zero.
        LineCreateRuneNum = new int[6];
        for (int i = 0; i < LineCreateRuneNum.Length; i++) {
            LineCreateRuneNum[i] = 0;
        }
        // Only a plain puzzle board, with neither MixGame nor EvolveGame attached and with a
        // subzone to play, gets boost bombs and dungeon-weighted rune odds.
        if (this.GetComponent<MixGame>() == null && this.GetComponent<EvolveGame>() == null && EncounterDataTable.Singleton.SubzoneToPlay != null)
        {
            BoostBombData = TurnManager.Singleton.PlayerHenchTeam.GetAllBombdataForBoost();
            SkillData.RuneType _get = EncounterData.DungeonKindToRuneType(EncounterDataTable.Singleton.SubzoneToPlay.Dungeon);
            // The dungeon's rune type gets 1/5 and each of the other five gets 0.16, which sums to
            // 1.0. For example, a dungeon mapped to type 3 sets slot 2 to 0.2.
            for (int i = 0; i < (int)SkillData.RuneType.ELEMENTAL; i++)
            {
                if (i + 1 == (int)_get)
                    this.probability_rune[(int)_get - 1] = 1 / 5f;
                else
                    this.probability_rune[i] = 0.16f;
            }
            setBoostBomb();     // 이벤트 룬 찬스 먹었을 때 폭탄 뭐할 지 하나는 정해지게 함 
        }
        // 룬을 담을 리스트 초기화
        runeList = new List<RuneInfo>[6];
        // Fills each column from bottom to top; CreateRune appends each rune, so its list index
        // equals its row and posRune[i, j] is its resting place.
        for (int i = 0; i < runeList.Length; i++) 
        {
            runeList[i] = new List<RuneInfo>();
            // 룬의 위치 옵셋 값
            for (int j = 0; j < 6; j++) 
            {
                // 룬이 있어야될 위치 6 x 6 배열에 등록
                this.posRune[i, j] = new Vector3(i * Rune_width - 212.5f, j * Rune_width - 212.5f, 1);
                // 룬 생성
                this.CreateRune(i, j);
            }
        }
        // 각 룬의 예약 위치를 6 x 6 에 등록
        for(int i = 0; i < this.runeList.Length; i++) 
        {
            // Taken right after creation, before anything moves, so these are the world positions
            // of the resting slots.
            for(int j = 0; j < this.runeList [i].Count; j++) {
                    this.posRuneOnWorld[i,j] = this.runeList[i][j].Rune.transform.position;
            }    
        }
        if (this.OnInitEventDelegate != null) 
        {
            this.OnInitEventDelegate();
        }
        // Resets the drag and turn state so a rebuilt board starts on the player's turn with no
        // chain.
        this.IsSetHit = false;
        this.hitCount = 0;
	    TotalDamage = 0; 
        this.CurTrunCombo = 0;
        this.hitObj = new List<RuneInfo>();
        this.RuneObjList = new List<RuneInfo>();
        this.BombObjList = new List<RuneInfo>();
        this.Turn = CurTurn.Player;
        // Ten slots per per-type array, indexed by rune type minus one, which is wider than the
        // six normal types.
        this.blockCount = new int[10];
        for (int i = 0; i < this.blockCount.Length; i++) {
            this.blockCount[i] = 0;
        }
        this.blockCount_Enemy = new int[10];
        for (int i = 0; i < this.blockCount_Enemy.Length; i++)
        {
            this.blockCount_Enemy[i] = 0;
        }
        this.increaseRune = new int[10];
        for (int i = 0; i < increaseRune.Length; i++) {
            this.increaseRune[i] = 0;
        }
        // Three placeholder bomb entries until UpdateBombMakeTooltip loads the team's data.
        this.PlayerAllBombData = new BombData[3];
        for (int i = 0; i < PlayerAllBombData.Length; i++)
        {
            this.PlayerAllBombData[i] = new BombData();
        }
        this.MidDamageCounts = new int[10];
        for (int i = 0; i < this.MidDamageCounts.Length; i++)
        {
            this.MidDamageCounts[i] = 0;
        }
        nUserBombData = null;
        // Kept across rebuilds if it already exists, so bolts still in flight are not lost.
        if (RuneBoltList == null)
            RuneBoltList = new List<GameObject>();
        fBombMakeTooltipTimeCount = PuzzleManager.fBombMakeTooltipTime;
    }
    /// <summary>
    /// 수집되어야 할 맥스 룬 개수를 초기화한다.
    /// </summary>
    /// <param name="skillRuneType"></param>
    /// <param name="Max"></param>
    public void SetCollectedMaxCount(SkillData.RuneType skillRuneType, int Max, bool isCom = false)
    {
        // Adds Max to the per-type cap instead of replacing it, so calling twice for one type sums
        // the caps (5 then 3 gives 8). An empty array is first widened to ten zero slots.
        if (!isCom)
        {
            if (MaxRuneCount.Length == 0)
            {
                MaxRuneCount = new int[10];
                for (int i = 0; i < MaxRuneCount.Length; i++)
                {
                    MaxRuneCount[i] = 0;
                }
            }
            MaxRuneCount[((int)skillRuneType) - 1] += Max;
        }
        else
        {
            if (MaxRuneCount_Enemy.Length == 0)
            {
                MaxRuneCount_Enemy = new int[10];
                for (int i = 0; i < MaxRuneCount_Enemy.Length; i++)
                {
                    MaxRuneCount_Enemy[i] = 0;
                }
            }
            MaxRuneCount_Enemy[((int)skillRuneType) - 1] += Max;
        }
    }
    
    /// <summary>
    /// 스킬게이즈 정보 초기화
    /// 게임 시작 시 한번만 호출하여 스킬 정보를 초기화 한다.
    /// </summary>
    public void InitSkillChargingInfo()
    {
        // One gauge per skill slot for each side. This must run before any charge update or
        // last-bomb count, since those read every slot.
        SkillChargingCount = new SkillChargingStruct[(int)SkillData.SkillCnt.MAX_SKILL_CNT];
        for (int i = 0; i < SkillChargingCount.Length; i++)
        {
            SkillChargingCount[i] = new SkillChargingStruct();
        }

        SkillChargingCount_Enemy = new SkillChargingStruct[(int)SkillData.SkillCnt.MAX_SKILL_CNT];
        for (int i = 0; i < SkillChargingCount_Enemy.Length; i++)
        {
            SkillChargingCount_Enemy[i] = new SkillChargingStruct();
        }
    }
    /// <summary>
    /// 스킬의 최대 충전량 셋팅.
    /// 스킬게이지가 몇번을 채워야 스킬이 켜지는 지 확인
    /// </summary>
    /// <param name="index"></param>
    /// <param name="skillRuneType"></param>
    /// <param name="Max"></param>
    public void SetMyCollectSkillMaxCount(int index, SkillData.RuneType skillRuneType, int Max, bool isCom = false)
    {
        // Binds a skill slot to the rune type that charges it and sets the charge that fills it;
        // an empty slot is created first.
        if (!isCom)
        {
            if (SkillChargingCount[index] == null)
            {
                SkillChargingCount[index] = new SkillChargingStruct();
            }
            SkillChargingCount[index].runeType = skillRuneType;
            SkillChargingCount[index].SkillChargingMaxCount = Max;
        }
        else
        {
            if (SkillChargingCount_Enemy[index] == null)
            {
                SkillChargingCount_Enemy[index] = new SkillChargingStruct();
            }
            SkillChargingCount_Enemy[index].runeType = skillRuneType;
            SkillChargingCount_Enemy[index].SkillChargingMaxCount = Max;
        }
    }
    
    // 시작 시 해당된다.
	private void OnEnable()
    {
    }
    /// <summary>
    /// 퍼즐게임이 더이상 필요 없을 때
    /// 룬도 다같이 파괴되어야 하므로 비우는 작업이 필요 할 것으로 예측
    /// </summary>
    void OnDisable()
    {
        // Destroys every rune object, walking each column from the end so RemoveAt does not shift
        // entries not yet visited; null entries are skipped and left in place.
        if (runeList == null)
        {
            return;
        }
        for(int i = 0; i < runeList.Length; i++)
        {
            if (runeList[i] == null)
                continue;
            for (int j = runeList[i].Count - 1; j >= 0; j--)
            {
                if (runeList[i][j] == null || runeList[i][j].Rune == null)
                    continue;
                // 임시로 파괴함.
                Destroy(runeList[i][j].Rune);
                runeList[i].RemoveAt(j);
            }
        }
    }
    /// <summary>
    /// 컴퓨터가 턴을 진행하고 있는지 판단하고 턴을 진행했으면 판단 준비를 시작한다.
    /// 게임 시작 : 입력 대기
    /// 입력 : 중간 중간 잡히는 점들을 오브젝트화 하여 나중에 판단을 한다.
    /// 입력 후 : 판단
    /// 판단 : 같은 속성의 점인지 계속 검사하여 잡힌 점을 삭제 시킨다.
    /// 판단 후 : 윗 쪽에 점들이 점이 사라진 쪽으로 떨어짐
    /// 판단 선 중간에 폭탄 조건과 같은 것이 필요하므로 폭탄 조건 대기를한다.
    /// 폭탄 조건 대기 시간이 끝남
    /// 폭탄 조건 판단 후 : 조건이 만족할 시 폭탄 제조
    /// 폭탄 효과 대기 시간 : 연쇄 폭탄을 이어받아 터지게 한다.
    /// 폭탄 효과가 끝난 뒤 
    /// 황금 오브젝트(폭탄을 다 터지게 하면 특수 조각이 떨어진다. 폭탄 터트릴 때 필요한 것은?)
    ///  
    /// 무작위 오브젝트 추가 생성 
    /// </summary>
    public virtual void Update()
    {
        // CheckMove runs first on every frame, even when the handler below is skipped, because it
        // advances the state after a drop: RUNE_DROPING while anything moves, then BOMB_MAKE or
        // BOMB_LOOP_END when movement ends.
        bool isMove = this.CheckMove();
        // 이동상태는 루프 밖에서 처리한다.
        if (this.CurPuzzleState != PUZZLESTATE.NOTHING && this.CurPuzzleState == LastPuzzleState) {
            return;
        }
        // RUNE_DROP runs MoveItem before the movement check. Right after a pop the emptied slots
        // are null and CheckMove reports movement, which would otherwise keep blocking the refill.
        if (this.CurPuzzleState == PUZZLESTATE.RUNE_DROP) {
            this.LastPuzzleState = PUZZLESTATE.RUNE_DROP;
            this.MoveItem();
        }
        // 이동중이면 여기서 처리를 멈춘다.
        if (isMove || this.CheckBoltList())
        {
            return;
        }
        if (this.CurPuzzleState == PUZZLESTATE.BOMB_MAKE) {
            // Boost bombs come first, but not during the last-bomb sequence or tutorials.
            // LastPuzzleState is not set on that branch, so BOMB_MAKE runs again next frame and
            // can make another boost bomb before MyBombMake finally runs.
            if (CheckBoostBomb() == true && this.IsPlayLastBomb == false && TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial == false)
            {
                CreateBoostBomb(); 
            }
            else
            {
                this.LastPuzzleState = PUZZLESTATE.BOMB_MAKE;
                this.MyBombMake();
            }
        } else if (this.CurPuzzleState == PUZZLESTATE.RUNE_POP) {
            this.LastPuzzleState = PUZZLESTATE.RUNE_POP;
            if (this.OrderRuneEffectDelegate != null) {
                this.OrderRuneEffectDelegate();
            } else {
                if (!IsPlayLastBomb)
                {
                    // Damage is computed before OnlyDeleteRune because both read the same
                    // RuneObjList and the deletion moves bombs out of it; no damage is dealt
                    // during the last-bomb sequence.
                    this.MidAttackCalculate(this.IsCom);
                }
                this.OnlyDeleteRune(this.IsCom);
            }
            // Starts the after-effect only for pops caused by a bomb, then drops it so it cannot
            // fire twice.
            if (this.EventDelegateAfterBombEffect != null && ByCall == RUNEDROPCALL.BOMB_POP_CALL) {
                StartCoroutine(this.EventDelegateAfterBombEffect());
                this.EventDelegateAfterBombEffect = null;
            }
            
            // Folds this pop's increaseRune totals into the rune counts and skill gauges of
            // whichever side moved, and zeroes increaseRune.
            if (!IsPlayLastBomb)
            {
                if (!IsCom)
                {
                    this.SetRuneCount();
                }
                else
                {
                    this.SetRuneCountEnemy();
                }
            }
            
            // Every pop leads to a drop flagged RUNE_POP_CALL, so once the board settles CheckMove
            // moves on to BOMB_MAKE.
            this.CurPuzzleState = PUZZLESTATE.RUNE_DROP;
            this.ByCall = RUNEDROPCALL.RUNE_POP_CALL;
            this.RuneObjList.Clear();
            IsComboInc = false;
        } else if (this.CurPuzzleState == PUZZLESTATE.BOMB_EXPLOSION) {
            this.LastPuzzleState = PUZZLESTATE.BOMB_EXPLOSION;
            // Runs as a coroutine because each bomb waits for its explosion; that coroutine sets
            // the next state when the explosion is done.
            StartCoroutine(this.OnlyDeleteBomb(this.IsCom));
        } else if (this.CurPuzzleState == PUZZLESTATE.BOMB_LOOP_END) {
            if(TurnManager.Singleton != null) {
                TurnManager.Singleton.UpdateEQDescription();
            }
            // Order matters here. MyComputingInit clears the chain and returns the state to
            // NOTHING before TurnOver reports the turn, and the last-bomb steps advance only after
            // that.
            this.LastPuzzleState = PUZZLESTATE.BOMB_LOOP_END;
            this.BombLoopEnd();
            if (this.OnCreateEventRune != null) {
                this.OnCreateEventRune();
            }
            this.MyComputingInit();
            if (TurnManager.Singleton != null
                && TurnManager.Singleton.IsTutorial
                && string.IsNullOrEmpty(TurnManager.Singleton.NextTutorialState) == false) {
                FiniteStateMachine.FSMManager.Singleton.SetState(PuzzleTutorialManager.Singleton,
                                                                 TurnManager.Singleton.NextTutorialState);
                TurnManager.Singleton.NextTutorialState = null;
            }
            this.TurnOver(this.IsCom);
            if (lastbombstate == LASTBOMBSTATE.LASTBOMB)
            {
                IsPlayLastBomb = false;
                lastbombstate = LASTBOMBSTATE.SKILLBOMB;
            }
            else if (lastbombstate == LASTBOMBSTATE.SKILLBOMB)
            {
                lastbombstate = LASTBOMBSTATE.END;
            }
        } else if (CanInput && this.CurPuzzleState == PUZZLESTATE.NOTHING) {
            if (Input.GetMouseButton(0)) {
                if (TurnManager.Singleton != null) {
                    if (TurnManager.Singleton.IsTutorial) {
                        // Dragging is ignored while tutorial highlights, HP bar animations or
                        // skill effects are pending, or while the main camera is disabled.
                        if (TurnManager.Singleton.tutorialUtility.wildRuneHighlighting || TurnManager.Singleton.tutorialUtility.bombHighlighting)
                            return;
                    }
                    if (TurnManager.Singleton.isWaitingForHPbar || TurnManager.Singleton.isWaitingForHPbar_Enemy)
                        return;
                    if (TurnManager.Singleton.isWaitingForSkillEffect == true)
                        return;
                    if (Camera.main.enabled == false)
                        return;
                }
                this.GameInput();
                DrawLines(false);
                if (TurnManager.Singleton != null && CurGameKind == GAMEKIND.PUZZLEGAME) { // 튜토리얼에서 한번 더 가이드를 할 시 툴팁이 올라오거나 잘못 갱신되므로 예외 인정한 코드 추가 
                    if (TurnManager.Singleton.IsTutorial == false || TurnManager.Singleton.tutorialUtility.IsTooltipShow)
                    {
                        this.UpdateBombTooltip();
                        this.UpdateBombMakeTooltip();
                    }
                } else if(CurGameKind == GAMEKIND.MIXGAME || CurGameKind == GAMEKIND.EVOLVEGAME) {
                    this.UpdateBombTooltip();
                    this.UpdateBombMakeTooltip();
                }
            } else if (Input.GetMouseButtonUp(0)) {
                if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial)
                {
                    if (TurnManager.Singleton.tutorialUtility.wildRuneHighlighting || TurnManager.Singleton.tutorialUtility.bombHighlighting)
                        return;
                    if (PuzzleTutorialManager.Singleton.OnMouseEvent(EventType.MouseUp) == false && TurnManager.Singleton.tutorialUtility.IsFinishedTutorial == false)
                    {
                        TutorialDragCancle();
                        return;
                    }
                }
                // MyComputingRune either starts a pop or cancels the chain; both bomb tooltips are
                // hidden afterwards.
                this.MyComputingRune();
                this.RuneInfoInit();
            }
        }
    }

    /// <summary>
    ///  드래그 했을 때 스킬 툴팁이 보여지지 않게 초기화
    /// </summary>
    private void RuneInfoInit()
    {
        // Each tooltip is null-checked because either may be unassigned.
        if (BOMB_MAKE_INFO_TOOLTIP != null) {
            BOMB_MAKE_INFO_TOOLTIP.SetActive(false);
        }
        if (BOMB_INFO_TOOLTIP != null) {
            BOMB_INFO_TOOLTIP.SetActive(false);
        }
    }
    /// <summary>
    /// 마우스 위치를 활용하여 폭탄을 생성할 수 있는 조건이 검사된다.
    /// </summary>
    void UpdateBombTooltip() {
        // Needs both tooltip objects. The position is built in a local variable from the mouse;
        // the public BombTooltipPos field is not changed here.
        if (BOMB_INFO_TOOLTIP == null) {
            return;
        }
        if (BOMB_MAKE_INFO_TOOLTIP == null) {
            return;
        }
		float y_dif = 0;

        Vector3 BombTooltipPos = Input.mousePosition;
        BombTooltipPos = Camera.main.ScreenToWorldPoint(BombTooltipPos);
        BombTooltipPos.y = BombTooltipPos.y + y_dif;
        BombTooltipPos.z = BOMB_INFO_TOOLTIP.transform.position.z;
        if (nUserBombData != null) {
			// A zero or negative condition returns early, which also keeps the division below from
			// dividing by zero.
			if(nUserBombData.BombCondition <= 0) {
                return;
            }
            // Integer division: 7 chained runes plus a skill bonus of 1 against a condition of 4
            // gives 2 bombs. A result of 0 leaves the tooltip in whatever state it was already in.
            int _numOfBombCanCreate = (nLastRuneCount + nBombConditionbySkill) / nUserBombData.BombCondition;

			if(_numOfBombCanCreate > 0 && nUserBombData.RuneType == nLastSelectRune) {
				BOMB_INFO_TOOLTIP.SetActive(true);
				BOMB_MAKE_INFO_TOOLTIP.SetActive(false);
				BOMB_INFO_TOOLTIP.transform.position = BombTooltipPos;
                // The tooltip's first child is the count label and its second child the bomb
                // sprite.
                BOMB_INFO_TOOLTIP.transform.GetChild(0).GetComponent<UILabel>().text = _numOfBombCanCreate.ToString();
                BOMB_INFO_TOOLTIP.transform.GetChild(1).GetComponent<UISprite>().spriteName = PuzzleEffectManager.getBombSpriteName(nUserBombData);
			}
        } else {
            // With no bomb data captured during this drag, the count tooltip is hidden.
            BOMB_INFO_TOOLTIP.SetActive(false);
        }
	}
    /// <summary>
    /// 마우스 위치를 활용하여 폭탄을 생성할 수 있는 조건이 검사된다.
    /// </summary>
    void UpdateBombMakeTooltip() {
        if (BOMB_MAKE_INFO_TOOLTIP == null) {
            return;
        }
		float y_dif = 0;
        // The hint appears only while a chain exists and the bomb-count tooltip is hidden;
        // otherwise it is hidden and the delay restarts.
        if (this.hitObj.Count <= 0 || BOMB_INFO_TOOLTIP.activeSelf == true)
        {
            this.BOMB_MAKE_INFO_TOOLTIP.SetActive(false);
            vecLastMousePos = Vector3.zero;
            fBombMakeTooltipTimeCount = PuzzleManager.fBombMakeTooltipTime;
            return;
        }

        Vector3 BombTooltipPos = new Vector3();
        BombTooltipPos.x = this.hitObj[hitObj.Count - 1].RuneComp.transform.position.x;
        BombTooltipPos.y = this.hitObj[hitObj.Count - 1].RuneComp.transform.position.y + y_dif;
        BombTooltipPos.z = BOMB_MAKE_INFO_TOOLTIP.transform.position.z;
        // When the chain's newest rune has a different position than the remembered one, that
        // position is stored and the 0.5 second delay restarts, so the hint appears only after the
        // pointer stays on one rune.
        if (BombTooltipPos.x != vecLastMousePos.x || BombTooltipPos.y != vecLastMousePos.y)
        {
            vecLastMousePos.x = this.hitObj[hitObj.Count - 1].RuneComp.transform.position.x;
            vecLastMousePos.y = this.hitObj[hitObj.Count - 1].RuneComp.transform.position.y + y_dif;
            vecLastMousePos.z = BOMB_MAKE_INFO_TOOLTIP.transform.position.z;
            this.BOMB_MAKE_INFO_TOOLTIP.SetActive(false);
            fBombMakeTooltipTimeCount = PuzzleManager.fBombMakeTooltipTime;
            return;
        }
        if (TurnManager.Singleton != null)
        {
            PlayerAllBombData = TurnManager.Singleton.PlayerHenchTeam.GetAllBombDataForCreat();
        }
        bool isFind = false;
        int typeIndex = 0;
        // Uses the first bomb entry whose rune type matches the dragged type; if none matches,
        // nothing changes.
        for (int num = 0; num < PlayerAllBombData.Length; num++)
        {
            if (PlayerAllBombData[num] == null)
            {
                continue;
            }
            if (PlayerAllBombData[num].RuneType == nLastSelectRune)
            {
                typeIndex = num;
                isFind = true;
                break;
            }

        }
        if (!isFind)
        {
            return;
        }
        if (fBombMakeTooltipTimeCount <= 0)
        {
            BOMB_MAKE_INFO_TOOLTIP.SetActive(true);
            BOMB_MAKE_INFO_TOOLTIP.transform.position = vecLastMousePos;
            // Shows the bomb's condition minus the skill bonus; for example, a condition of 6 with
            // a bonus of 2 shows 4.
            int _remainPang = PlayerAllBombData[typeIndex].BombCondition - nBombConditionbySkill;
            BOMB_MAKE_INFO_TOOLTIP.transform.GetChild(0).GetComponent<UILabel>().text = _remainPang.ToString();
            BOMB_MAKE_INFO_TOOLTIP.transform.GetChild(3).GetComponent<UISprite>().spriteName = PuzzleEffectManager.getRuneSpriteName(PlayerAllBombData[typeIndex].RuneType);
            BOMB_MAKE_INFO_TOOLTIP.transform.GetChild(2).GetComponent<UISprite>().spriteName = PuzzleEffectManager.getBombSpriteName(PlayerAllBombData[typeIndex]);
        }
        else
        {
            // Counts down by Time.fixedDeltaTime on each call rather than by frame time, so the
            // wait is measured in Update calls.
            fBombMakeTooltipTimeCount -= Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// 게임을 멈추어도 마우스 이벤트가 받아들여짐으로 CanInput = false를 두개 필요
    /// </summary>
    public virtual void Pause() {
        // Setting timeScale to 0 does not stop Update or mouse reads, so CanInput is cleared as
        // well.
        Time.timeScale = 0;
        this.CanInput = false;
    }
    /// <summary>
    /// 게임의 재실행
    /// </summary>
    public virtual void Resume() {
        // Input comes back only if it is not the enemy's turn; without a TurnManager, CanInput
        // keeps its current value.
        Time.timeScale = 1;
        if (TurnManager.Singleton != null) {
            this.CanInput = TurnManager.Singleton.Turn == CurTurn.Enemy ? false : true;
        }
    }
    /// <summary>
    /// 게임의 종료
    /// </summary>
    public virtual void Quit() {
    }
    #region function
  

    /// <summary>
    /// Instantiates one rune under this manager, names it "x, y", places it at the cell's slot and
    /// appends it to or inserts it into column x. IsCreating turns a re-entrant call into a no-op.
    /// Tutorial boards take the type from the tutorial layout when one is set, and type 0
    /// otherwise; any type outside DRAGON to ELEMENTAL is rerolled with CreateRandom.
    /// </summary>
    public void CreateRune(int x, int y, bool addList = true) {
        if (this.IsCreating == false) {
            this.IsCreating = true;
            RuneInfo runeInfo = new RuneInfo();
            runeInfo.Rune = UnityEngine.Object.Instantiate(this.PrefabRune) as GameObject;
            NGUITools.SetLayer(runeInfo.Rune, this.gameObject.layer);
            runeInfo.Rune.transform.parent = this.transform;
            runeInfo.Rune.transform.name = x.ToString() + ", " + y.ToString();
            runeInfo.Rune.transform.localScale = new Vector3(1, 1, 1);
            int _type = 0;
            // 튜토리얼인 경우 특정 패턴에 의해서만 룬이 만들어진다. TURN 중인지 판단도 필요할 것으로 예상됨.
            if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial)
            {
                if (TurnManager.Singleton.tutorialUtility != null && TurnManager.Singleton.tutorialUtility.IsRuneSetting)
                {
                    _type = TurnManager.Singleton.tutorialUtility.GetRuneType(x, y);
                }
            }
            else
            {
                _type = CreateRandom();
            }
            if(_type > (int)SkillData.RuneType.ELEMENTAL || _type < (int)SkillData.RuneType.DRAGON)
            {
                _type = CreateRandom();
            }
            // y can exceed 5 during refills, which places the new rune above the board for
            // MoveItem to drop. For example, y 6 gives 6 * 85 - 212.5 = 297.5.
            runeInfo.RuneComp.SetRune(new Vector3(x * Rune_width - 212.5f, y * Rune_width - 212.5f, 0), x, y, _type);
            // Appending keeps list order equal to stacking order; inserting at y puts the rune at
            // that row index and pushes the runes above it up one.
            if (addList) {
                this.runeList[x].Add(runeInfo);
            } else {
                this.runeList[x].Insert(y, runeInfo);
            }
            this.IsCreating = false;
        }
    }
    /// <summary>
    /// 룬 삭제에서 리스트에 메모리를 제거만함.
    /// </summary>
    public virtual void OnlyDeleteRune(bool isCom = false) { //isCom 은 현재 룬을 생성하는 입장에서 
        // Walks RuneObjList from the end. Bombs that are not playing their laser are moved to
        // BombObjList for later, obstacle runes run their own delete, and normal runes add skill
        // charge, start their delete effect, request a refill for their column and empty their
        // grid slot.
        int objX = -1;
        int objY = -1;
        BaseObstacleRune _obstacleRune = null;
        // 해당 되는 룬들을 hitObj에 저장되었으므로 순차적으로 삭제한다.
        for (int i = RuneObjList.Count - 1; i >= 0; i--) {
            if (i < 0 || i >= RuneObjList.Count) {			// 존재하지 않는 룬 방어
                continue;
			}
			if (RuneObjList[i].RuneComp != null &&
                RuneObjList[i].Rune != null &&
                RuneObjList[i] != null &&
                RuneObjList[i].RuneComp.kindType == Rune.KINDTYPE.BOMB &&
                RuneObjList[i].Rune.GetComponent<Bomb>().IsRazerPlay == false)
            {
                BombObjList.Add(RuneObjList[i]);
            }
            else
            {
                objX = RuneObjList[i].RuneComp.PosX;
                objY = RuneObjList[i].RuneComp.PosY;
                _obstacleRune = RuneObjList[i].Rune.GetComponent<BaseObstacleRune>();
                if (_obstacleRune  != null)      // rune이 장애물이면 추가 연산
                {
                    // The final-rune flag is true for index Count - 1, which the reverse loop
                    // visits first.
                    RuneObjList[i].RuneComp.myDeleteObstacleRune(0, false, isCom, i == RuneObjList.Count - 1 ? true : false, true);
                }
                else
                {
                    if (IsPlayLastBomb == false)
                    {
                        // Each rune counts once toward charge, or getRuneTimes times when its type
                        // matches getRuneTypeTimes.
                        int _sum = 1;
                        if ((int)this.getRuneTypeTimes == RuneObjList[i].RuneComp.Type)
                        {
                            _sum = this.getRuneTimes;
                        }
                        increaseRune[RuneObjList[i].RuneComp.Type - 1] += _sum; // 스킬 충전량
                    }
                    else if(IsPlayLastBomb == true && this.PuzzleEncount != null)
                    {
                        this.PuzzleEncount.BounsCoin += 1;  // 연출되는 코인 개수
                    }
                    RuneObjList[i].RuneComp.myDeleteRune(0, false, isCom, i == RuneObjList.Count - 1 ? true : false, true);

                    // The slot becomes null rather than being removed, so list indexes stay equal
                    // to rows for the rest of this pop; MoveItem later appends one new rune per
                    // count and strips the nulls.
                    LineCreateRuneNum[objX]++;
                    if (this.runeList[objX][objY] != null) {
                        this.runeList[objX][objY] = null;
                    }
                }
            }
        }
        
    }

    
    /// <summary>
    /// 폭탄을 생성하는 함수  
    /// </summary>
    public virtual void MyCreateBomb(bool isCom = false) {
        // Chains of two or fewer never make bombs. The enemy's bomb data and count come from the
        // computer's last type and run length, the player's from nUserBombData and the drag
        // counters; both counts include nBombConditionbySkill.
        if (!(this.HitCount > 2)) {
            return;
        }
        if(isCom == true)
        {
            if (this.OnCreateBomb != null)
            {
                this.OnCreateBomb(TurnManager.Singleton.EnemyHenchTeam.GetBomb(this.nEnemyLastSelectRune), TurnManager.Singleton.EnemyHenchTeam.GetNumOfBombCanCreate(nEnemyLastSelectRune, nEnemyLastRuneCount + nBombConditionbySkill));
            }
        }
        else
        {
            if (this.OnCreateBomb != null)                                  // 활성화 시 폭탄 만드는 것 체크
            {
                this.OnCreateBomb(nUserBombData, TurnManager.Singleton.PlayerHenchTeam.GetNumOfBombCanCreate(nLastSelectRune, nLastRuneCount + nBombConditionbySkill));
            }
        }
        return;
    }
    private void BombLoopEnd()
    {
        if(this.BombObjList == null)
        {
            return;
        }

        if(this.BombObjList.Count <= 0)
        {
            this.BombObjList.Clear();
        }
    }

    /// <summary>
    /// 룬 삭제에서 리스트에 메모리를 제거만함.
    /// </summary>
    public virtual IEnumerator OnlyDeleteBomb(bool isCom = false) { //isCom 은 현재 룬을 생성하는 입장에서 
        // With no bombs left, the chain ends: after one frame the drop is flagged LOOP_END so
        // CheckMove switches to BOMB_LOOP_END. Otherwise the newest bomb charges its type like a
        // popped rune, the coroutine waits for its explosion and removes it, and the drop is
        // flagged BOMB_POP_CALL, which leads through BOMB_MAKE back to RUNE_POP and then here
        // again.
        if(this.BombObjList.Count <= 0)
        {
            yield return null;
            this.ByCall = RUNEDROPCALL.LOOP_END;
            this.CurPuzzleState = PUZZLESTATE.RUNE_DROP;
            yield break;
        }
        int _sum = 1;
        if ((int)this.getRuneTypeTimes == BombObjList[BombObjList.Count - 1].RuneComp.Type)
        {
            _sum = this.getRuneTimes;
        }
        increaseRune[BombObjList[BombObjList.Count - 1].RuneComp.Type - 1] += _sum;
        yield return StartCoroutine(BombObjList[BombObjList.Count - 1].RuneComp.SetDeleteBomb(true, isCom, true));
        BombObjList.RemoveAt(BombObjList.Count - 1);
        if (this.OnBombsExplsionEventDelegate != null)
        {
            StartCoroutine(this.OnBombsExplsionEventDelegate(IsCom));
        }
        CurPuzzleState = PUZZLESTATE.RUNE_DROP;
        ByCall = RUNEDROPCALL.BOMB_POP_CALL;
        yield break;
    }
    /// <summary>
    ///     
    ///     마우스 인풋이 추가되면
    /// </summary>
    public virtual void GameInput(GameObject comInput = null) {
        // get rune gameobject from ray
        Vector3 screenPosition;
        // Player input comes from the mouse. Computer input passes a rune object, whose screen
        // point only builds the ray; the computer branch below uses the object directly.
        if (comInput == null) {
            screenPosition = Input.mousePosition;
        } else {
            screenPosition = Camera.main.WorldToScreenPoint(comInput.transform.position);
        }
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        RaycastHit hit;
        int showNum = 0;
        // 마우스 입력
        if (comInput == null) {
            // The collider sits two levels below the rune root, so the root is the hit's
            // grandparent and must have the Rune tag.
            if (Physics.Raycast(ray, out hit, 100)) {            
                if (!hit.transform.parent.parent.tag.Equals("Rune")) {
                    return;
                }
                GameObject hitOne = hit.transform.parent.parent.gameObject;
                Rune hitOneComp = hitOne.GetComponent<Rune>();
                if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial && TurnManager.Singleton.tutorialUtility.isClicked == false && PuzzleTutorialManager.Singleton.OnRuneClick(hitOneComp) == false)
                    return;
                // Coin runes can never join a chain.
                if (hitOneComp.mRuneType == SkillData.RuneType.COIN || hitOneComp.mRuneType == SkillData.RuneType.DOUBLE_COIN || hitOneComp.mRuneType == SkillData.RuneType.BLACK_COIN)  {
                    return;
                }
                
                if (this.hitCount > 0) {
                    if (this.hitObj.Count <= 0) {
                        return;
                    }
                    // Every later rune must match the first rune's type, unless it is a bomb the
                    // player is allowed to use.
                    if ((hitOneComp.kindType != Rune.KINDTYPE.BOMB &&
                        hitOneComp.Type != this.hitObj[0].RuneComp.Type) ||
                        (hitOneComp.kindType == Rune.KINDTYPE.BOMB &&
                        !hitOneComp.IsPermission(Rune.PERMISSION.PLAYER))) {
                        return;
                    }
                    // Backtracking: moving onto the second-to-last rune drops the last one, lowers
                    // the counts, unmarks a pending bomb if the count fell, and shortens the line.
                    // The hovered rune is now the tail, so the duplicate check below rejects it
                    // and it is not added twice.
                    if (this.hitCount > 1 && hitOne == this.hitObj[this.hitObj.Count - 2].Rune) {
                        this.hitObj[this.hitObj.Count - 1].RuneComp.SetCancel();
                        this.hitObj.RemoveAt(this.hitObj.Count - 1);
                        this.hitCount--;
                        this.nLastRuneCount--;
                        if (this.hitObj.Count <= 0) {
                            this.nLastSelectRune = 0;
                        }
                        // The bomb count is recomputed for the shorter chain, and only a drop in
                        // that count unmarks the removed rune.
                        showNum = TurnManager.Singleton.PlayerHenchTeam.GetNumOfBombCanCreate(nLastSelectRune, nLastRuneCount + nBombConditionbySkill);
						if (showNum < this.nLastBombCount) {
	                        this.nLastBombCount = showNum;
	                        this.RuneObjList[this.RuneObjList.Count - 1].RuneComp.CancleBeBomb();
						}
                        this.RuneObjList[this.RuneObjList.Count - 1].RuneComp.SetCancel();
                        this.RuneObjList.RemoveAt(this.RuneObjList.Count - 1);
                        // When the shorter chain can no longer make a bomb, the captured bomb data
                        // is refreshed for the new length.
                        if (nUserBombData != null && TurnManager.Singleton.PlayerHenchTeam.GetNumOfBombCanCreate(nLastSelectRune, nLastRuneCount + nBombConditionbySkill) <= 0) {
                            nUserBombData = TurnManager.Singleton.PlayerHenchTeam.GetBombCanCreate(nLastSelectRune, nLastRuneCount + nBombConditionbySkill);
                        }

                        // 드래그를 하며 끌고 올라갔을 때 메모리에 쌓이는 것을 막기 위해서 추가
                        this.LineDraw.BackLine();
                        
                    }
                    // The next rune must be one of the tail's eight neighbours: its column and row
                    // may each differ by at most 1, so diagonals count.
                    if (Mathf.Abs(this.hitObj[this.hitObj.Count - 1].RuneComp.PosX - hitOneComp.PosX) > 1 ||
                        Mathf.Abs(this.hitObj[this.hitObj.Count - 1].RuneComp.PosY - hitOneComp.PosY) > 1) {
                        return;
                    }
                    // A rune already in the chain cannot be added again.
                    for (int i = 0; i < this.hitObj.Count; i++) {
                        if (this.hitObj[i].Rune == hitOne) {
                            return;
                        }
                    }
                } else if (this.hitCount == 0) {
                    // The first rune cannot be a bomb or a wild rune the player may use.
                    if (hitOneComp.kindType == Rune.KINDTYPE.WILDRUNE && hitOneComp.IsPermission(Rune.PERMISSION.PLAYER) || hitOneComp.kindType == Rune.KINDTYPE.BOMB) {
                        return;
                    }
                }
                hitOneComp.SetSelect();
                RuneInfo hitInfoOne = new RuneInfo();
                hitInfoOne.Rune = hitOne;
                hitInfoOne.RuneComp = hitOneComp;
                this.LineDraw.InputLine(hitOne.transform.position);
                this.hitObj.Add(hitInfoOne);
                this.RuneObjList.Add(hitInfoOne);
                this.hitCount++;
                // The chain's type is recorded from its first rune and reset to 0 when the chain
                // empties.
                if (this.nLastSelectRune == 0) {
                    this.nLastSelectRune = hitOneComp.mRuneType;
                }
                this.nLastRuneCount++;
                showNum = TurnManager.Singleton.PlayerHenchTeam.GetNumOfBombCanCreate(nLastSelectRune, nLastRuneCount + nBombConditionbySkill);
				// When the possible bomb count rises, the rune that raised it is marked as a bomb
				// spot and the bomb data is captured; a tutorial with DontMakeBomb set skips both.
				if (nLastBombCount < showNum) {
                    if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial) // 발 룬, 용 룬 폭탄 방지 
                    {
                        if (TurnManager.Singleton.tutorialUtility.DontMakeBomb == false)
                        {
                            this.nLastBombCount = showNum;
                            hitOneComp.WillBeBomb();
                            nUserBombData = TurnManager.Singleton.PlayerHenchTeam.GetBombCanCreate(nLastSelectRune, nLastRuneCount + nBombConditionbySkill);
                        }
                    }
                    else
                    {
                        this.nLastBombCount = showNum;
                        hitOneComp.WillBeBomb();
                        nUserBombData = TurnManager.Singleton.PlayerHenchTeam.GetBombCanCreate(nLastSelectRune, nLastRuneCount + nBombConditionbySkill);
                    }
                }
                this.hitType = hitOneComp.Type;
                this.LineDraw.SetWidth(this.hitCount);
            }
        } else {
            // 컴퓨터 입력
            GameObject hitOne = comInput;
            Rune hitOneComp = hitOne.GetComponent<Rune>();
            hitOneComp.SetSelect();
            RuneInfo hitInfoOne = new RuneInfo();
            hitInfoOne.Rune = hitOne;
            hitInfoOne.RuneComp = hitOneComp;
            this.LineDraw.InputLine(hitOne.transform.position);
            this.hitObj.Add(hitInfoOne);
            this.RuneObjList.Add(hitInfoOne);
            this.hitCount++;
            this.nEnemyLastRuneCount++;
            this.nEnemyLastSelectRune = hitOneComp.mRuneType;
            this.hitType = hitOneComp.Type;
            this.LineDraw.SetWidth(this.hitCount);
            this.DrawLines(true);
        }
        // Runs once per drag: the first accepted rune fires the mouse-down delegate and dims the
        // runes that cannot join.
        if (this.IsSetHit == false && this.hitType != -1) {
            if (this.hitCount > 0) {
                this.IsSetHit = true;
                if (this.OnMouseDownEventDelegate != null) {
                    this.OnMouseDownEventDelegate();
                }
                this.SetSelectBlock(true);
            }
        }
    }
    /// <summary>
    /// 라인을 그리는 함수
    /// RayCast 하는 GetCollect 에서 중복으로 실행되므로 
    /// </summary>
    void DrawLines(bool isCom = false) {
        this.LineDraw.Draw(isCom);
    }
    /// <summary>
    /// 룬을 클릭할 시 같은 종류의 룬의 반투명 처리를 수행하는 함수
    /// </summary>
    /// <param name="isHide"></param>
    public void SetSelectBlock(bool isHide) {
        // Dimming hides runes of another type, bombs the current side may not use, and every
        // non-event rune when the chain type is EVENT. Showing restores every non-null rune; while
        // dimming, no slot may be null.
        for (int x = 0; x < this.runeList.Length; x++) {
            for (int i = 0; i < this.runeList[x].Count; i++) {
                if (isHide) {
                    if ((this.runeList[x][i].RuneComp.kindType != Rune.KINDTYPE.BOMB && this.runeList[x][i].RuneComp.Type != this.hitType) ||
                        (this.runeList[x][i].RuneComp.kindType == Rune.KINDTYPE.BOMB && !this.runeList[x][i].RuneComp.IsPermission(this.Turn == CurTurn.Player ? Rune.PERMISSION.PLAYER : Rune.PERMISSION.ENEMY) || hitType == (int)SkillData.RuneType.EVENT && runeList[x][i].RuneComp.Type != (int)SkillData.RuneType.EVENT)) {
                        this.runeList[x][i].RuneComp.SetHide();
                    }
                } else {
                    if (this.runeList[x][i] != null) {
                        this.runeList[x][i].RuneComp.SetShow();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 마우스버튼을 올렸을때 실행되는 함수
    /// </summary>
    public virtual void MyComputingRune(bool isCom = false) {
        // In PUZZLEGAME the line and dimming are cleared only when a chain exists; MIXGAME and
        // EVOLVEGAME always clear them.
        this.IsCom = isCom;
        if (CurGameKind == GAMEKIND.PUZZLEGAME && this.hitObj.Count > 0) {
            this.LineDraw.Delete();
            this.SetSelectBlock(false);
        } else if(CurGameKind == GAMEKIND.MIXGAME || CurGameKind == GAMEKIND.EVOLVEGAME) {
            this.LineDraw.Delete();
            this.SetSelectBlock(false);
        }
        // Three or more runes start a pop and report the board event; PuzzleEncount keeps the
        // longest chain seen.
        if (this.hitCount > 2) {
            this.CurPuzzleState = PUZZLESTATE.RUNE_POP;
            if (this.PuzzleEncount != null && this.PuzzleEncount.LongestRune < hitCount)
            {
                this.PuzzleEncount.LongestRune = hitCount;
            }
            this.Attack(this.hitType, this.IsCom);
        } else {
            // Shorter chains are cancelled: every chained rune is unselected and any bomb mark
            // removed before the state is reset.
            for (int i = this.hitObj.Count - 1; i >= 0; i--) {
                this.hitObj[i].RuneComp.SetCancel();
            }
            for (int i = this.RuneObjList.Count - 1; i >= 0; i--) {
                this.RuneObjList[i].RuneComp.SetCancel();
                this.RuneObjList[i].RuneComp.CancleBeBomb();
            }
            this.MyComputingInit();
            this.RuneInfoInit();
        }
    }
    /// <summary>
    /// Same cancel as a short chain in MyComputingRune, but the line and dimming are cleared only
    /// if the tutorial recorded a click.
    /// </summary>
    public void TutorialDragCancle() {
        if (TurnManager.Singleton.tutorialUtility.isClicked) {
            this.LineDraw.Delete();
            this.SetSelectBlock(false);
        }
        for (int i = this.hitObj.Count - 1; i >= 0; i--)
        {
            this.hitObj[i].RuneComp.SetCancel();
        }
        for (int i = this.RuneObjList.Count - 1; i >= 0; i--)
        {
            this.RuneObjList[i].RuneComp.SetCancel();
            this.RuneObjList[i].RuneComp.CancleBeBomb();
        }
        this.MyComputingInit();
        this.RuneInfoInit();
    }
	/// <summary>
	/// 각종 변수 초기화
	/// </summary>
    public void MyComputingInit() {
        // Ends a chain or a whole bomb loop: clears the three rune lists, resets the multiplier
        // and chain type, trims columns, closes the mouse-down pairing and returns to NOTHING.
        this.hitObj.Clear();
        this.RuneObjList.Clear();
        this.BombObjList.Clear();
        // -1 means no chain is in progress.
        this.hitType = -1;
        this.getRuneTimes = 1;
        this.getRuneTypeTimes = SkillData.RuneType.INVALID;
        // Trims any column that grew past six entries before the next input.
        CheckRuneList();
        // The mouse-up delegate fires only if a mouse-down was reported for this drag.
        if (this.IsSetHit) {
            this.IsSetHit = false;
            if (this.OnMouseUpEventDelegate != null) {
                this.OnMouseUpEventDelegate();
            }
        }
        // Damage entries not yet shown are discarded.
        myQueue.Clear();
        this.CurPuzzleState = PUZZLESTATE.NOTHING;
        this.ByCall = RUNEDROPCALL.NOTHING;
        this.hitCount = 0;
        nEnemyLastRuneCount = 0;
        nEnemyLastSelectRune = SkillData.RuneType.INVALID;
        nLastSelectRune = 0;
        nLastRuneCount = 0;
		nLastBombCount = 0;
		this.nUserBombData = null;
		// Forces a full garbage collection at the end of every chain or cancel.
		System.GC.Collect();
	}
    /// <summary>
    /// Returns the oldest queued damage entry, or null when the queue is empty.
    /// </summary>
    public MidDamageData getMidDamage() {
        if (myQueue.Count > 0) {
            return myQueue.Dequeue();
        }
        return null;
    }
	/// <summary>
	/// BoardEvent 보다 빠르게 데미지를 계산하여 넘기기.
    /// 
    /// </summary>
	public virtual void MidAttackCalculate(bool isCom = false) {
		// Counts the popped normal runes per type, turns each count into damage for the attacking
		// side, applies buffs, bomb and bonus modifiers and a possible critical, lowers the
		// defender's HP and queues the hit for display. The per-type counts are zeroed on every
		// call, even when no damage is dealt.
		if(this.hitCount > 2) {
            bool isBomb = false;
            BaseObstacleRune _obstacleRune = null;
			for (int i = 0; i < this.RuneObjList.Count; i++) {
                if (this.RuneObjList[i].RuneComp != null &&
                    this.RuneObjList[i].Rune != null &&
                    this.RuneObjList[i] != null &&
                    this.RuneObjList[i].RuneComp.kindType == Rune.KINDTYPE.BOMB &&
                    this.RuneObjList[i].Rune.GetComponent<Bomb>().IsRazerPlay == false)
                {
                    isBomb = true;
                }
				else
                {
                    _obstacleRune = this.RuneObjList[i].Rune.GetComponent<BaseObstacleRune>();
                    if ( _obstacleRune == null)
                    {
                        isBombDamage = this.RuneObjList[i].RuneComp.ExplosionByBomb;
                        int _index = RuneObjList[i].RuneComp.Type - 1;
                        // Type minus one is clamped into the array: below zero goes to slot 0 and
                        // anything above EVENT to the ELEMENTAL slot.
                        if (_index < 0)
                            _index = 0;

                        else if (_index > (int)SkillData.RuneType.EVENT)
                            _index = (int)SkillData.RuneType.ELEMENTAL - 1;

                        MidDamageCounts[_index]++;
                    }
				}
			}
            // Bombs already waiting in BombObjList also mark this hit as bomb-related.
            if (this.BombObjList.Count > 0) {
                isBomb = true;
            }
			// _player is the attacking side's unit and _enemy the one hit; _cur is flipped to the
			// side taking the damage, which is what gets queued.
			CurTurn _cur = isCom ? CurTurn.Enemy : CurTurn.Player;
            Hench _player = null;
            Hench _enemy = null;
            bool isCritical = false;
            // 현재 턴을 가져온다.
            if (_cur == CurTurn.Player) {
                _player = TurnManager.Singleton.Hench_player;
                _enemy = TurnManager.Singleton.Hench_enemy;
                _cur = CurTurn.Enemy;
            } else if (_cur == CurTurn.Enemy) {
                _player = TurnManager.Singleton.Hench_enemy;
                _enemy = TurnManager.Singleton.Hench_player;
                _cur = CurTurn.Player;
            }
            if (_player == null) {
                return;
            }
            BossDamageRate bossDamageRate = null;
            // Boss modifiers come from the first enemy unit when it has a BossDamageRate
            // component.
            if(TurnManager.Singleton.Create_henches_enemyTeam[0] != null)
            {
                bossDamageRate = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponent<BossDamageRate>();
            }
            int accDamage = 0;
            // For each type, damage is the attack times the rune count, then adjusted for type
            // advantage and any boss modifier. Slot i holds type i + 1, which is also stored in
            // curCalculateRuneType for modifiers that read it.
            for (int i = 0; i < this.MidDamageCounts.Length; i++) {
                this.MidDamageCounts[i] = TurnManager.Singleton.Attack(_player.att, this.MidDamageCounts[i]);
                // 유리함, 불리함을 측정
                this.MidDamageCounts[i] = TurnManager.Singleton.AdvantageDamage((int)_player.HenchType, i + 1, this.MidDamageCounts[i]);
                // 스킬 갖고 있는 버프류 등을 검사하여 더한다.
                curCalculateRuneType = (SkillData.RuneType)(i + 1);
                if(bossDamageRate != null)
                {
                    this.MidDamageCounts[i] = (int)bossDamageRate.RuneDamage(curCalculateRuneType, this.MidDamageCounts[i]);
                }
                accDamage += this.MidDamageCounts[i];
            }
            accDamage = _player.SetBuffDamage(accDamage, false, true);
			// 데미지 정보를 얻어와서 체력을 갱신하고 이벤트로 던진다.
            if (isBombDamage && bossDamageRate != null)
            {
                accDamage = (int)bossDamageRate.BombDamage(accDamage);            //폭탄 피해량 증가(세트 이팩트)
            }

			// Add Skill   ..
            accDamage = TurnManager.Singleton.RPCDamageBonus(_player, accDamage);
            // TotalDamage keeps the whole turn's damage so a critical can scale the running total.
            TotalDamage += accDamage;
            // A critical is rolled only when no bombs are waiting. The gain goes into this hit: if
            // TotalDamage goes from 300 to 450, accDamage grows by 150.
            if (BombObjList.Count <= 0) {
                int oldTotalDamage = TotalDamage;
                TotalDamage = _player.SetCriticalDamage(TotalDamage, ref isCritical, false);
                if (isCritical) {
                    accDamage += (TotalDamage - oldTotalDamage);
                }
            }
            _enemy.setHp(accDamage, _player.GetDamageFactor);
            
            // Only nonzero hits are queued; the bomb flag is stored in the entry's IsCombo field.
            if (accDamage != 0)
            {
                myQueue.Enqueue(new MidDamageData(_cur, accDamage, TotalDamage, isCritical, isBomb));
            }
		}
		for (int i = 0; i < this.MidDamageCounts.Length; i++) {
			this.MidDamageCounts[i] = 0;
		}

	}
    /// <summary>
    /// 위의 Create bomb를 사용하여 
    /// </summary>
    public virtual void Attack(int damageType, bool isCom = false) {
        // Chains of two or fewer never reach the board event.
        if (this.hitCount > 2) {
            this.Action(0, damageType, isCom);
        }
    }
    /// <summary>
    /// Disables input for the rest of the pop sequence and reports the chain to the board event
    /// with 0 as the damage argument.
    /// </summary>
    private void Action(int damage, int type, bool isCom = false) {
        this.CanInput = false;
        if (this.OnBoardEventDelegate != null) {
            if (!isCom) {
                this.OnBoardEventDelegate(damage, type, CurTurn.Player);
            } else {
                this.OnBoardEventDelegate(damage, type, CurTurn.Enemy);
            }
        }
    }
    /// <summary>
    /// Below 8 hits each hit is worth 10, so 7 gives 70; from 8 on it is (n - 6) * 50, so 8 gives
    /// 100 and 10 gives 200.
    /// </summary>
    private int ActionPoint(int _hitCount) {
        if (_hitCount < 8) {
            return (_hitCount) * 10;
        } else {
            return (_hitCount - 6) * 50;
        }
    }
    /// <summary>
    /// runeType here is a zero-based index (type minus one). It adds that type's pending count to
    /// the matching PuzzleEncount tally and copies TotalRune, so it must run before increaseRune is
    /// zeroed.
    /// </summary>
    private void UpdateEncount(int runeType)
    {
        // Encount Quest
        if (this.PuzzleEncount == null)
        {
            return;
        }
        this.PuzzleEncount.TotalCollectedRune = this.TotalRune;
        
        if (runeType == (int)SkillData.RuneType.DRAGON - 1)
        {
            this.PuzzleEncount.DragonRune += this.increaseRune[runeType];
        }
        else if (runeType == (int)SkillData.RuneType.AQUA - 1)
        {
            this.PuzzleEncount.AquaRune += this.increaseRune[runeType];
        }
        else if (runeType == (int)SkillData.RuneType.DEVIL - 1)
        {
            this.PuzzleEncount.DevilRune += this.increaseRune[runeType];
        }
        else if (runeType == (int)SkillData.RuneType.NATURE - 1)
        {
            this.PuzzleEncount.NatureRune += this.increaseRune[runeType];
        }
        else if (runeType == (int)SkillData.RuneType.MACHINE - 1)
        {
            this.PuzzleEncount.MachineRune += this.increaseRune[runeType];
        }
        else if (runeType == (int)SkillData.RuneType.ELEMENTAL - 1)
        {
            this.PuzzleEncount.ElementalRune += this.increaseRune[runeType];
        }
    }
	/// <summary>
	/// 스킬 버튼의 UI 함수를 업데이트한.
	/// </summary>
	public virtual void SetRuneCount() {
        // For each type, the pending count is added to the turn totals and to blockCount without
        // passing the cap. For example, 8 collected plus 5 against a cap of 10 gives 10. It is
        // then added to the gauges and the encounter tallies, and cleared.
        for (int i = 0; i < increaseRune.Length; i++) {
            TotalRune += increaseRune[i];
            nTotalRunesCount += increaseRune[i];
            if (increaseRune[i] > 0)
            {
                if (blockCount[i] < MaxRuneCount[i])
                {
                    if (blockCount[i] + increaseRune[i] < MaxRuneCount[i])
                    {
                        blockCount[i] += increaseRune[i];
                    }
                    else
                    {
                        blockCount[i] = MaxRuneCount[i];
                    }
                }
            }
			// Every type is passed, even with 0, which sets Old to Cur on its gauges so
			// setSkillUpdateRune does not report unchanged slots.
			setSkillChargingCount((SkillData.RuneType)(i+1), increaseRune[i]);
            this.UpdateEncount(i);
            increaseRune[i] = 0;
        }
		setSkillUpdateRune(CurTurn.Player);
    }
    /// <summary>
    /// Enemy version of SetRuneCount: it clamps blockCount_Enemy and charges the enemy gauges, but
    /// leaves TotalRune, the boost total and encounter tallies alone.
    /// </summary>
    private void SetRuneCountEnemy()
    {
        for (int i = 0; i < increaseRune.Length; i++)
        {
            if (increaseRune[i] > 0)
            {
                if (blockCount_Enemy[i] < MaxRuneCount_Enemy[i])
                {
                    if (blockCount_Enemy[i] + increaseRune[i] < MaxRuneCount_Enemy[i])
                    {
                        blockCount_Enemy[i] += increaseRune[i];
                    }
                    else
                    {
                        blockCount_Enemy[i] = MaxRuneCount_Enemy[i];
                    }
                }
            }
			setEnemySkillChargingCount((SkillData.RuneType)(i+1), increaseRune[i]);
            increaseRune[i] = 0;
        }
		setSkillUpdateRune(CurTurn.Enemy);
    }

	/// <summary>
	/// Sends only gauges whose current and previous charge differ to that side's skill manager,
	/// with both values so the change can be shown.
	/// </summary>
	public void setSkillUpdateRune(CurTurn _turn)
	{
		if(_turn == CurTurn.Player)
		{
			for(int i = 0; i < SkillChargingCount.Length; i++)
			{
				if(SkillChargingCount[i].SkillChargingCurCount == SkillChargingCount[i].SkillChargingOldCount)
					continue;
                TurnManager.Singleton.SkillManager_player.UpdateRune(i, SkillChargingCount[i].runeType, SkillChargingCount[i].SkillChargingCurCount, SkillChargingCount[i].SkillChargingOldCount);
			}
		}
		else if(_turn == CurTurn.Enemy)
		{
			for(int i =0; i < SkillChargingCount_Enemy.Length; i++)
			{
				if(SkillChargingCount_Enemy[i].SkillChargingCurCount == SkillChargingCount_Enemy[i].SkillChargingOldCount)
					continue;
                TurnManager.Singleton.SkillManager_enemy.UpdateRune(i, SkillChargingCount_Enemy[i].runeType, SkillChargingCount_Enemy[i].SkillChargingCurCount, SkillChargingCount_Enemy[i].SkillChargingOldCount);
			}
		}
	}

	/// <summary>
	/// 매개변수의 _runeType에 따른 스킬배열을 찾아
	/// 멤버변수 SkillChargingCurCount에 매개변수 값을 더해주고, 스킬배열의 SkillChargingOldCount에 멤버변수 SkillChargingCurCount의 값을 넘겨준다.
	/// </summary>
	/// <param name="_runeType">Rune type.</param>
	/// <param name="_count">Count.</param>
	public void setSkillChargingCount(SkillData.RuneType _runeType, int _count)
	{
        // Tutorials with full charging enabled multiply the gain by 10.
        if (TurnManager.Singleton != null && TurnManager.Singleton.tutorialUtility != null && TurnManager.Singleton.IsTutorial == true && TurnManager.Singleton.tutorialUtility.IsSkillFullCharging == true)
        {
            _count *= 10;
        }

	    for(int i = 0; i < SkillChargingCount.Length; i++)
	    {
			if(SkillChargingCount[i] != null && _runeType == SkillChargingCount[i].runeType)
			{
				// A full gauge stays at its maximum, with Old taking the old value.
				if(SkillChargingCount[i].SkillChargingCurCount >= SkillChargingCount[i].SkillChargingMaxCount)
				{
                    SkillChargingCount[i].SkillChargingOldCount = SkillChargingCount[i].SkillChargingCurCount;
					SkillChargingCount[i].SkillChargingCurCount = SkillChargingCount[i].SkillChargingMaxCount;
				}
				else
				{
                    // Otherwise Old takes the old value and the gain is added, clamped to between
                    // 0 and the maximum. For example, max 20, current 15 and gain 8 give Old 15
                    // and Cur 20.
                    SkillChargingCount[i].SkillChargingOldCount = SkillChargingCount[i].SkillChargingCurCount;
					SkillChargingCount[i].SkillChargingCurCount += _count;	// 스킬 충전량
					if(SkillChargingCount[i].SkillChargingCurCount <= 0)
					{
						SkillChargingCount[i].SkillChargingCurCount = 0;
					}
					if(SkillChargingCount[i].SkillChargingCurCount >= SkillChargingCount[i].SkillChargingMaxCount)
					{
						SkillChargingCount[i].SkillChargingCurCount = SkillChargingCount[i].SkillChargingMaxCount;
					}
				}
			}
	    }
	}
    /// <summary>
    /// Enemy version of setSkillChargingCount without the tutorial multiplier.
    /// </summary>
    public void setEnemySkillChargingCount(SkillData.RuneType _runeType, int _count)
    {
        for (int i = 0; i < SkillChargingCount_Enemy.Length; i++)
        {
            if (SkillChargingCount_Enemy[i] != null && _runeType == SkillChargingCount_Enemy[i].runeType)
            {
                if (SkillChargingCount_Enemy[i].SkillChargingCurCount >= SkillChargingCount_Enemy[i].SkillChargingMaxCount)
                {
                    SkillChargingCount_Enemy[i].SkillChargingOldCount = SkillChargingCount_Enemy[i].SkillChargingCurCount;
                    SkillChargingCount_Enemy[i].SkillChargingCurCount = SkillChargingCount_Enemy[i].SkillChargingMaxCount;
                }
                else
                {
                    SkillChargingCount_Enemy[i].SkillChargingOldCount = SkillChargingCount_Enemy[i].SkillChargingCurCount;
                    SkillChargingCount_Enemy[i].SkillChargingCurCount += _count;	// 스킬 충전량
                    if (SkillChargingCount_Enemy[i].SkillChargingCurCount <= 0)
                    {
                        SkillChargingCount_Enemy[i].SkillChargingCurCount = 0;
                    }
                    if (SkillChargingCount_Enemy[i].SkillChargingCurCount >= SkillChargingCount_Enemy[i].SkillChargingMaxCount)
                    {
                        SkillChargingCount_Enemy[i].SkillChargingCurCount = SkillChargingCount_Enemy[i].SkillChargingMaxCount;
                    }
                }
            }
        }
    }

	/// <summary>
	/// 스킬 사용 후 서브에 전송받은 인덱스를 스킬매니저에 전달하여 스킬매니저내에 인덱스와 타입이 같은 버튼을 찾아 연출.
	/// </summary>
	/// <param name="_index">Index.</param>
	/// <param name="_runeType">Rune type.</param>
	/// <param name="_count">Count.</param>
	public void setSkillUseCounting(int _index, SkillData.RuneType _runeType, int _count)
	{
		// Changes the slot given by index without clamping, so a negative count drains the gauge,
		// and reports the change right away using the type stored in that slot.
		SkillChargingCount[_index].SkillChargingOldCount = SkillChargingCount[_index].SkillChargingCurCount;
        SkillChargingCount[_index].SkillChargingCurCount += _count;
        TurnManager.Singleton.SkillManager_player.UpdateRune(_index, SkillChargingCount[_index].runeType, SkillChargingCount[_index].SkillChargingCurCount, SkillChargingCount[_index].SkillChargingOldCount);
	}

    /// <summary>
    /// Enemy version of setSkillUseCounting, reported to the enemy skill manager.
    /// </summary>
    public void setEnemySkillUseCounting(int _index, SkillData.RuneType _runeType, int _count)
    {
        SkillChargingCount_Enemy[_index].SkillChargingOldCount = SkillChargingCount_Enemy[_index].SkillChargingCurCount;
        SkillChargingCount_Enemy[_index].SkillChargingCurCount += _count;
        TurnManager.Singleton.SkillManager_enemy.UpdateRune(_index, SkillChargingCount_Enemy[_index].runeType, SkillChargingCount_Enemy[_index].SkillChargingCurCount, SkillChargingCount_Enemy[_index].SkillChargingOldCount);
    }

    /// <summary>
    /// Charges every player gauge bound to the given type by count, clamped the same way as after a
    /// pop.
    /// </summary>
    public virtual void SetBlockCount(int type, int count) {
        this.setSkillChargingCount((SkillData.RuneType)type, count);
    }
    public void SetEnemyBlockCount(int type, int count) {
        this.setEnemySkillChargingCount((SkillData.RuneType)type, count);
    }

    /// <summary>
    /// Counts runes of one type over the whole board; every slot must be non-null.
    /// </summary>
    public int GetRuneCountBoard(int type)
    {
        int count = 0;
        for (int x = 0; x < 6; x++) {
            for (int i = 0; i < this.runeList[x].Count; i++) {
                if (this.runeList[x][i].RuneComp.Type == type) {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// 룬이 올바르고 다 수집된 상태에서 만일 오류가 발생할 시 7개√ 이상 생성되는 현상이 있는 듯함 이를 확인하고 룬을 파괴함
    /// </summary>
    public void CheckRuneList()
    {
        // Destroys and removes entries from the end of any column longer than six until it holds
        // six.
        for (int j = this.runeList.Length - 1; j >= 0; j--)
        {
            while (this.runeList[j].Count > 6)
            {
                int listIndex = this.runeList[j].Count - 1;
                Destroy(this.runeList[j][listIndex].Rune.gameObject);
                Destroy(this.runeList[j][listIndex].RuneComp.gameObject);
                runeList[j].RemoveAt(listIndex);
            }
        }
    }   

	
	/// <summary>
	/// 룬의 드래그 리스트를 정리한다.
	/// </summary>
    public void MoveItem() {
        // Creates the pending refills above each column first, then strips nulls so list indexes
        // equal rows again.
        this.MyCreateRune(); // 룬생성을 하게되면 원하는 라인의 모든 룬을 생성한다. 
        for (int x = 0; x < this.runeList.Length; x++) {
            this.runeList[x].RemoveAll(
                (RuneInfo child) => { return (child == null) || (child.RuneComp == null) || child.Rune == null; });
        }
        int index = 0;
        for (int i = 0; i < this.runeList.Length; i++)
        {
            // 생성할 룬이 없으면 넘긴다.
            for (int j = 0; j < this.runeList[i].Count; j++)
            {
                // IndexOf returns the entry's row in its column, which is the slot it should rest
                // in.
                index = this.runeList[i].IndexOf(this.runeList[i][j]);
                // Runes only ever move down: one resting above its slot is sent there. For
                // example, a column that lost two runes has its upper four shifted to rows 2 to 5
                // and the two new runes fall into rows 4 and 5.
                if (index < 6 && this.runeList[i][j].RuneComp.Pos.y > this.posRune[i, index].y)
                {
                    this.runeList[i][j].RuneComp.MoveRune(this.posRune[i, index], index);
                }
            }
        }
    }

    /// <summary>
    /// Makes this round's bombs, notifies listeners, clears the per-drag bomb counters and picks
    /// the next state from ByCall.
    /// </summary>
    void MyBombMake() {
        this.MyCreateBomb(this.IsCom);
        if (this.OnMakeBomb != null) {
            this.OnMakeBomb();
        }

        // 폭탄이 만들어지면 현재 턴의 마우스 시퀀스가 끝나므로 라인별로 참조하고 있는 변수를 초기화한다.
        // 이펙트가 플레이 되는 시간이 필요하므로 초기화 시점을 조절해야 한다.
        this.nEnemyLastRuneCount = 0;
        this.nEnemyLastSelectRune = 0;
        this.nLastSelectRune = 0;
        this.nLastRuneCount = 0;
        this.nLastBombCount = 0;
        this.nUserBombData = null;

        if (this.ByCall == RUNEDROPCALL.RUNE_POP_CALL) {
            this.CurPuzzleState = PUZZLESTATE.BOMB_EXPLOSION;
        } else if (this.ByCall == RUNEDROPCALL.BOMB_POP_CALL) {
            this.CurPuzzleState = PUZZLESTATE.RUNE_POP;
        }
    }
    /// <summary>
    /// RUNE_DROP 에서 MOVERUNE을 호출하던 부분을 빼냄
    /// </summary>
    void MyCreateRune() {
        // Each new rune goes at index Count, above the column's current top, including any null
        // entries still in the list.
        for (int i = 0; i < this.LineCreateRuneNum.Length; i++) {
            while (this.LineCreateRuneNum[i] > 0) {
                this.CreateRune(i, this.runeList[i].Count);
                this.LineCreateRuneNum[i]--;
            }
        }

    }

    /// <summary>
    /// Reports whether the board is still settling. A null slot counts as unsettled without
    /// changing the state, and a moving rune sets RUNE_DROPING. When nothing moves, it advances a
    /// finished drop to BOMB_MAKE or BOMB_LOOP_END according to ByCall, or ends a skill drop in
    /// NOTHING.
    /// </summary>
    public bool CheckMove() {
        // 이동하고 있는 상태를 먼저 확인
        if (this.runeList != null)
        {
            for (int i = 0; i < this.runeList.Length; i++)
            {
                for (int j = 0; j < this.runeList[i].Count; j++)
                {
                    if (this.runeList[i][j] == null)
                        return true;
                    if (this.runeList[i][j].RuneComp.IsMoving == true)
                    {
                        this.CurPuzzleState = PUZZLESTATE.RUNE_DROPING;
                        return true;
                    }
                }
            }
        }
        // 이동이 끝나면 상태값을 변경해 준다.
        if (this.CurPuzzleState == PUZZLESTATE.RUNE_DROPING || this.CurPuzzleState == PUZZLESTATE.RUNE_DROP) {
            // 룬을 만든 후에 호출된거면 폭탄을 만들 상태로
            if (this.ByCall == RUNEDROPCALL.RUNE_POP_CALL || this.ByCall == RUNEDROPCALL.BOMB_POP_CALL) {
                this.CurPuzzleState = PUZZLESTATE.BOMB_MAKE;
            }
        }
        
        if (this.ByCall == RUNEDROPCALL.LOOP_END) {
            this.CurPuzzleState = PUZZLESTATE.BOMB_LOOP_END;
        } else if (this.ByCall == RUNEDROPCALL.SKILL_POP_CALL) {
            this.CurPuzzleState = PUZZLESTATE.NOTHING;
            this.ByCall = RUNEDROPCALL.NOTHING;
        }
        return false;
    }
    /// <summary>
    /// Picks a rune type by walking the cumulative weights. With six equal weights, a value of 0.3
    /// passes 0.167 and stops at 0.333, giving index 1 and type 2. Zero weights are skipped.
    /// </summary>
    private int CreateRandom() {        
        float value  = UnityEngine.Random.value;
        float number = 0f;
        int RetVal  = 0;
        for (int countIndex = 0; countIndex < 6; countIndex++ )
        {
            if (probability_rune[countIndex]  == 0)
                continue;
            number += probability_rune[countIndex];

            if ( value <= number ) 
            {
                RetVal = countIndex;
                break;
            }
        }
        // Returns the index plus one, from 1 to 6; if rounding leaves the value above every
        // running sum, index 0 gives 1.
        return RetVal + 1;
	}
    /// <summary>
    /// Pops RuneObjList like OnlyDeleteRune, but charge is added for obstacle runes too and even
    /// during the last-bomb sequence, and normal runes get the opposite side flag with their last
    /// argument set to false.
    /// </summary>
    public void DeleteRuneForHeal() {
        int objX = -1;
        int objY = -1;
        int IncreaseRuneValue = 1;
        BaseObstacleRune _obstacleRune = null;
        // 해당 되는 룬들을 hitObj에 저장되었으므로 순차적으로 삭제한다.
        for (int i = RuneObjList.Count - 1; i >= 0; i--) {
            if (RuneObjList[i].RuneComp != null &&
                RuneObjList[i].Rune != null &&
                RuneObjList[i] != null &&
                RuneObjList[i].RuneComp.kindType == Rune.KINDTYPE.BOMB &&
                RuneObjList[i].Rune.GetComponent<Bomb>().IsRazerPlay == false) {
                    BombObjList.Add(RuneObjList[i]);
            }
            else {
                IncreaseRuneValue = 1;
                if ((int)this.getRuneTypeTimes == RuneObjList[i].RuneComp.Type) {
                    IncreaseRuneValue = this.getRuneTimes;
                }
                increaseRune[RuneObjList[i].RuneComp.Type - 1] += IncreaseRuneValue;
                objX = RuneObjList[i].RuneComp.PosX;
                objY = RuneObjList[i].RuneComp.PosY;
                _obstacleRune = RuneObjList[i].Rune.GetComponent<BaseObstacleRune>();
                if (_obstacleRune != null)      // rune이 장애물이면 추가 연산                
                {
                    RuneObjList[i].RuneComp.myDeleteObstacleRune(0, false, IsCom, i == RuneObjList.Count - 1 ? true : false, true);
                }
                else
                {
                    RuneObjList[i].RuneComp.myDeleteRune(0, false, !IsCom, i == RuneObjList.Count - 1 ? true : false, false);// 마지막 룬이면 combo 증가 
                    if (IsPlayLastBomb == true && this.PuzzleEncount != null)
                    {
                        this.PuzzleEncount.BounsCoin += 1;  // 연출되는 코인 개수
                    }
                    LineCreateRuneNum[objX]++;
                    if (this.runeList[objX][objY] != null) {
                        this.runeList[objX][objY] = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 보스던전에서 패시브 스킬로 사용되는 함수
    /// </summary>
    /// <param name="before"></param>
    /// <param name="after"></param>
    /// <param name="ratio"></param>
    /// <returns></returns>
	public int ChangeRuneType(int before, int after, int ratio=1)
    {
        // Collects plain runes of type before, leaving out bombs, wild, event and coin runes.
        List<RuneInfo> hitNum = new List<RuneInfo>();

		for (int i = 0; i < this.runeList.Length; i++) {
			for (int j = runeList[i].Count - 1; j >= 0; j--) {
                if (this.runeList[i][j] != null && 
                    this.runeList[i][j].RuneComp.kindType != Rune.KINDTYPE.BOMB && 
                    this.runeList[i][j].RuneComp.kindType != Rune.KINDTYPE.WILDRUNE &&
                    this.runeList[i][j].RuneComp.mRuneType != SkillData.RuneType.EVENT &&
                    this.runeList[i][j].RuneComp.mRuneType != SkillData.RuneType.COIN &&
                    this.runeList[i][j].RuneComp.mRuneType != SkillData.RuneType.DOUBLE_COIN &&
                    this.runeList[i][j].RuneComp.mRuneType != SkillData.RuneType.BLACK_COIN &&
                    this.runeList[i][j].RuneComp.Type == before)
                {
					hitNum.Add(this.runeList[i][j]);
				}
			}
		}
		
        // Only the first Count / ratio of them change type: 9 found with ratio 2 turns 4 into
        // after.
        for(int i = 0; i < (hitNum.Count/ratio); i++) {
			hitNum[i].RuneComp.skillKind = BaseSkill.SKILLRUNEEFFECT.NORMAL;
			hitNum[i].RuneComp.bySkill = true;
			hitNum[i].RuneComp.PlayEffect(false, IsCom, false, false);
			hitNum[i].RuneComp.SetType(after);
        }

		// Returns how many runes matched, not how many changed.
		return hitNum.Count;
	}
    /// <summary>
    /// Removes every plain rune of the given type, except those in the current drag, by a skill.
    /// The deleted slots are refilled and the board dropped at once, and the count is returned.
    /// </summary>
    public int DeleteRune(int rune)
    {
        int deleteCount = 0;
        for (int i = 0; i < this.runeList.Length; i++) {
			// Walks rows 5 down to 0, so each column must still hold six entries.
			for (int j = 5; j >= 0; j--) {
                if (this.runeList[i][j] != null && this.runeList[i][j].RuneComp.kindType == Rune.KINDTYPE.RUNE && this.runeList[i][j].RuneComp.Type == rune) {
					bool isSkip = false;
					if (hitObj.Count != 0) {
						for (int k = 0; k < this.hitObj.Count; k++) {
	                        if (this.hitObj[k].Rune == this.runeList[i][j].Rune) {
	                            isSkip = true;
	                            break;
	                        }
	                    }
					}					
                    if (!isSkip) {
						this.runeList[i][j].RuneComp.skillKind = BaseSkill.SKILLRUNEEFFECT.NORMAL;
						this.runeList[i][j].RuneComp.bySkill = true;
                        StartCoroutine(runeList[i][j].RuneComp.DeleteRune(0, false, IsCom, true, false));
                        LineCreateRuneNum[i]++;
                        if (this.runeList[i][j] != null) {
                            this.runeList[i][j] = null;
                        }
						deleteCount++;
                    }
                }
            }
        }
        // SKILL_POP_CALL makes CheckMove return to NOTHING once the drop settles, with no bomb
        // step.
        ByCall = RUNEDROPCALL.SKILL_POP_CALL;
        this.MoveItem();
        return deleteCount;
    }
    /// <summary>
    /// Deletes one cell by a skill and refills its column at once; the state returns to NOTHING
    /// after the drop, as with the type-wide delete.
    /// </summary>
    public void DeleteRune(int _x, int _y, bool IsCom = false) {
        if (this.runeList [_x] [_y] != null) {
            StartCoroutine(this.runeList[_x][_y].RuneComp.DeleteRune(0, false, IsCom, false, true));
            this.LineCreateRuneNum[_x]++;
            if (this.runeList[_x][_y] != null) {
                this.runeList[_x][_y] = null;
            }
        }
        ByCall = RUNEDROPCALL.SKILL_POP_CALL;
        this.MoveItem();
    }

    /// <summary>
    /// 1턴에 룬의 특정 행동으로 얻은 룬정보의 타입에 밸런스 버프를 줌.
    /// </summary>
	public void CheckGetRuneBuff(SkillData.RuneType type, int times) {
		// The multiplier lasts until MyComputingInit resets it at the end of the chain.
		getRuneTypeTimes = type;
		getRuneTimes = times;
	}
    /// <summary>
    /// 폭탄에 의한 동작일 시 폭탄을 다 들고오는 함수 : EX ) 수류탄에 의한 모두 삭제, 헐크에 의한 특정 공격력 증가?, 
    /// </summary>
    public int	LastSerchBomb(bool isCounting = false) {
        // Counts bombs on the board. Unless only counting, every bomb is queued for popping and
        // HitCount is forced to 3 so the checks for chains longer than two pass.
        int count = 0;
        for (int i = 0; i < this.runeList.Length; i++) {
            for (int j = 0; j < this.runeList[i].Count; j++) {
                if (this.runeList[i][j].RuneComp.kindType == Rune.KINDTYPE.BOMB) {
                    count++;
                    if (!isCounting) {
	                    this.RuneObjList.Add(this.runeList[i][j]);
	                    this.HitCount = 3;
                    }
                }
            }
        }
        // Any queued rune, not only the bombs just added, starts the last-bomb sequence.
        if (RuneObjList.Count > 0) {
            this.IsPlayLastBomb = true;
        }
        return count;
    }

	/// <summary>
	/// For each player skill slot that holds a skill and is fully charged, it drains the gauge,
	/// picks a random cell and flies a bolt from the skill button to that cell. The cells are
	/// remembered for LastSkillBomb and may repeat. Returns how many bolts were sent.
	/// </summary>
	public int LastSkillBombEffect()
    {
        // 퍼즐의 특수 스킬
        HenchTeamData team = TurnManager.Singleton.PlayerHenchTeam;
        int nCount = 0;
        UnityEngine.Random.seed = System.Environment.TickCount;
        UnityEngine.Object _LastSkillEffect = Resources.Load("Effects/rune_bolt_lastpang");
        for (int i = 0; i < (int)SkillData.SkillCnt.MAX_SKILL_CNT; i++)
        {
            if (team.GetSkill(i) == null)
            {
                continue;
            }
            if (this.SkillChargingCount[i].SkillChargingCurCount >= this.SkillChargingCount[i].SkillChargingMaxCount)
            {
                // Subtracting the maximum leaves any extra charge above it.
                setSkillUseCounting(i, this.SkillChargingCount[i].runeType, -this.SkillChargingCount[i].SkillChargingMaxCount);

                // Range with integer bounds excludes the upper bound, so both indexes are 0 to 5.
                int _xPos = UnityEngine.Random.Range(0, 6);
                int _yPos = UnityEngine.Random.Range(0, 6);

                LastSkillBombVec.Add(new Vector2(_xPos, _yPos));

                GameObject bolt = UnityEngine.GameObject.Instantiate(_LastSkillEffect) as GameObject;
                bolt.transform.parent = TurnManager.Singleton.ManagerEffect.transform;
                bolt.transform.localScale = new Vector3(-4, 5, 10);
                bolt.transform.localEulerAngles = new Vector3(0, 0, 0);
                bolt.transform.position = TurnManager.Singleton.SkillManager_player.go_btn_skill[i].transform.position;
                NGUITools.SetLayer(bolt, bolt.transform.parent.gameObject.layer);
                Vector3 pos = this.posRuneOnWorld[_xPos, _yPos];
                bolt.GetComponent<MoveRune>().LastBombSkillMove(pos, (int)TurnManager.Singleton.SkillManager_player.go_btn_skill[i].transform.position.y, 1.5f);
				nCount++;
            }
        }
        if (nCount > 0) {
            this.IsPlayLastBomb = true;
        }
		return nCount;
    }
    
	/// <summary>
	/// Counts the same ready slots as LastSkillBombEffect without draining them or spawning
	/// anything.
	/// </summary>
	public int LastSkillBombCounting()
    {
        // 퍼즐의 특수 스킬
        HenchTeamData team = TurnManager.Singleton.PlayerHenchTeam;
		int nCount = 0;
        for (int i = 0; i < (int)SkillData.SkillCnt.MAX_SKILL_CNT; i++)
        {
            if (team.GetSkill(i) == null)
            {
                continue;
            }
            if (this.SkillChargingCount[i].SkillChargingCurCount >= this.SkillChargingCount[i].SkillChargingMaxCount)
            {
				nCount++;
            }
        }
		return nCount;
    }
    /// <summary>
    /// Places a level 2 cross bomb on each stored cell, queues all bombs on the board and starts a
    /// pop.
    /// </summary>
    public void LastSkillBomb() {
        BombSystem bombPuzzle = GameObject.Find("PuzzleManager").GetComponent<BombSystem>();
        for (int num = 0; num < LastSkillBombVec.Count; num++) {
            bombPuzzle.ClustCreateBomb((int)LastSkillBombVec[num].x, (int)LastSkillBombVec[num].y, BOMB_TYPE.CROSS, BOMB_LEVEL.LEVEL2);
        }
        // LastSerchBomb queues the board's bombs into RuneObjList and forces HitCount to 3, and
        // RUNE_POP pops them on the next Update.
        LastSerchBomb();
        CurPuzzleState = PUZZLESTATE.RUNE_POP;
    }
	
	/// <summary>
	/// Reports the finished turn to TurnManager with its total damage, unless a tutorial is holding
	/// the turn, then clears the per-turn damage and combo state.
	/// </summary>
	public virtual void TurnOver(bool _iscom) { 		 
        if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial && TurnManager.Singleton.tutorialUtility.hookingTurn)
        {
            return;
        }
        if (TurnManager.Singleton != null) {
            TurnManager.Singleton.TotalDamage = TotalDamage;
            CurTurn _turn = _iscom ? CurTurn.Enemy : CurTurn.Player;
            TurnManager.Singleton.CheckAction(_turn);
        }
        TotalDamage = 0;
        this.CurTrunCombo = 0;
        for (int i = 0; i < this.MidDamageCounts.Length; i++)
        {
            this.MidDamageCounts[i] = 0;
        }
    }

	/// <summary>
	/// 퍼즐내에 가능한 수를 계산하여 가능한 수가 없으면 true를 리턴시켜 셔플을 유도시킨다.
	/// </summary>
    List<List<RuneInfo>> eachWays = new List<List<RuneInfo>>();
    /// <summary>
    /// The group being grown. A found group is stored in eachWays as this same list, so clearing
    /// eachWays at the next search also clears it.
    /// </summary>
    List<RuneInfo> eachWay = new List<RuneInfo>();
    /// <summary>
    /// Returns true as soon as one connected group of three or more usable runes is found; false
    /// means none was found. Bombs, obstacles and wild runes are never starts, and runes already
    /// in a found group are skipped.
    /// </summary>
    public bool SearchWay()
    {
        // Clears groups from the previous search before scanning.
        for(int ways = 0; ways < eachWays.Count; ways++)
        {
            eachWays[ways].Clear();
        }
        eachWays.Clear();
        IsSearchFinished = false;
        for(int _x = 0; _x < runeList.Length; _x++)
        {
            if (IsSearchFinished)
            {
                return IsSearchFinished;
            }
            for(int _y = 0; _y < runeList[_x].Count; _y++)
            {
                if (IsSearchFinished)
                {
                    return IsSearchFinished;
                }
                if (runeList[_x][_y].RuneComp.kindType == Rune.KINDTYPE.BOMB||
                    runeList[_x][_y].RuneComp.kindType == Rune.KINDTYPE.OBSTACLERUNE ||
                    runeList[_x][_y].RuneComp.kindType == Rune.KINDTYPE.WILDRUNE) // 폭탄, 장애물의 경우 FALSE
                {
                    continue;
                }
                // Bombs, obstacles and wild runes were skipped above, so the start is a plain rune
                // whose type the group must match.
                selectRuneType = runeList[_x][_y].RuneComp.Type;
                bool isFindedWay = false;
                // 이미 포함되어 있나 검사한다
                for(int eachway = 0; eachway < eachWays.Count; eachway++)
                {
                    if (isFindedWay)
                    {
                        break;
                    }
                    if (eachWays[eachway].Contains(runeList[_x][_y]))
                    {
                        isFindedWay = true;
                    }
                }
                if (isFindedWay)
                {
                    continue;
                }

                // Each start begins a fresh group holding only itself, which SearchWayFromPos
                // extends.
                eachWay.Clear();
                eachWay.Add(runeList[_x][_y]);
                SearchWayFromPos(_x, _y);
            }
            
        }
        return IsSearchFinished;
    }
    /// <summary>
    /// Depth-first walk over the eight neighbours. A neighbour joins when it is a plain rune of
    /// selectRuneType, or a wild rune or bomb with enemy permission, and is not yet in the group,
    /// up to 10 runes. Joined runes are never removed, and a group of three or more is recorded and
    /// ends the whole search.
    /// </summary>
    private void SearchWayFromPos(int _x, int _y)
    {
        for (int dx = -1; dx < 2; dx++)
        {
            if (IsSearchFinished)
            {
                return;     // 만들 수 있으면 이번 턴 6x6 검사는 그만
            }
            for(int dy = -1; dy < 2; dy++)
            {
                if (IsSearchFinished)
                {
                    return; // 만들 수 있으면 이번 턴 6x6 검사는 그만
                }
                if (dx == 0 && dy == 0)
                    continue;
                int nextX = _x + dx;
                int nextY = _y + dy;
                // 6 X 6 보드안에 있는 지 확인하고,
                // 같은 색인지, 이미 포함되어 있는 것이 있는지 확인

                if(isFirst && isEnd)
                {
                    isFirst = false;
                    isEnd = false;
                }


                // An off-board column ends the row loop for that column offset; an off-board row
                // skips only that neighbour.
                if (nextX < 0 || nextX > 5)
                {
                    break;
                }
                if (nextY < 0 || nextY > 5)
                {
                    continue;
                }
                if( (this.runeList[nextX][nextY].RuneComp.kindType != Rune.KINDTYPE.BOMB && this.runeList[nextX][nextY].RuneComp.Type == this.selectRuneType &&
                    this.runeList[nextX][nextY].RuneComp.kindType != Rune.KINDTYPE.OBSTACLERUNE && this.runeList[nextX][nextY].RuneComp.kindType != Rune.KINDTYPE.WILDRUNE) || 
                    (this.runeList[nextX][nextY].RuneComp.kindType == Rune.KINDTYPE.WILDRUNE && this.runeList[nextX][nextY].RuneComp.IsPermission(Rune.PERMISSION.ENEMY)) ||
					(this.runeList[nextX][nextY].RuneComp.kindType == Rune.KINDTYPE.BOMB && this.runeList[nextX][nextY].RuneComp.IsPermission(Rune.PERMISSION.ENEMY)))
                {
                    if (!eachWay.Contains(this.runeList[nextX][nextY]) && eachWay.Count < 10)
                    {
                        if (!isFirst)
                            isFirst = true;
                        eachWay.Add(this.runeList[nextX][nextY]);
                        SearchWayFromPos(nextX, nextY);
                    }
                }
            }
        }
        if (isFirst == true && isEnd == false && eachWay.Count > 2)
        {
            isEnd = true;
            eachWays.Add(new List<RuneInfo>());
            eachWays[eachWays.Count-1] = eachWay;
            IsSearchFinished = true;
        }
    }

	/// <summary>
	/// 룬을 섞어준다.
    /// </summary>
    public void ShuffleRunes() {
        
        // Shuffles each column separately, so every column keeps the same runes in a new order.
        UnityEngine.Random.seed = System.Environment.TickCount;
        int randomIndex = 0;
        List<RuneInfo>[] tempList = new List<RuneInfo>[6];
        for (int q = 0; q < tempList.Length; q++) {
            tempList[q] = new List<RuneInfo>();
        }
        for (int i = 0; i < this.runeList.Length; i++) {
            while (this.runeList[i].Count > 0) {
                // Moving runes one at a time in random order into a temporary column gives a
                // random order.
                randomIndex = UnityEngine.Random.Range(0, this.runeList[i].Count);
                tempList[i].Add(this.runeList[i][randomIndex]);
                this.runeList[i].RemoveAt(randomIndex);
            }
            this.runeList[i].Clear();
        }
        for (int x = 0; x < tempList.Length; x++) {
            for (int y = 0; y < tempList[x].Count; y++) {
                // Each rune is given its new column and row.
                tempList[x][y].RuneComp.SetRune(x, y);
            }
        }
        for (int i = 0; i < this.runeList.Length; i++) {
            this.runeList[i].AddRange(tempList[i]);
            tempList[i].Clear();
        }
        // MoveItem drops any rune now above its new slot; the event rune hook and appear effects
        // follow.
        MoveItem();
        if (this.OnCreateEventRune != null) {
            this.OnCreateEventRune();
        }


        for (int i = 0; i < this.runeList.Length; i++)
        {
            for (int j = 0; j < this.runeList[i].Count; j++)
            {
                this.runeList[i][j].RuneComp.RuneAppearEffect();
            }
        }
    }
    /// <summary>
    /// Gauge for one skill slot: Cur is the charge, Max the full value, and Old the charge before
    /// the last update so the UI can show the change.
    /// </summary>
    public class SkillChargingStruct
    {
        public SkillChargingStruct()
        {
            runeType = SkillData.RuneType.INVALID;
            SkillChargingMaxCount = 0;
            SkillChargingCurCount = 0;
            SkillChargingOldCount = 0;
        }

        //스킬타입
        public SkillData.RuneType runeType { get; set; }
        //스킬 충전 맥스 카운트
        public int SkillChargingMaxCount { get; set; }
        //스킬 충전 현재 카운트
        public int SkillChargingCurCount { get; set; }
        //스킬 충전 이전 카운트
        public int SkillChargingOldCount { get; set; }
    }
    /// <summary>
    /// One queued damage event: turn is the side taking the damage, nDamage this hit,
    /// accumulateDamage the turn total so far, and IsCombo the bomb flag from MidAttackCalculate.
    /// </summary>
    public class MidDamageData
    {
        public CurTurn turn;
        public int nDamage;
        public int accumulateDamage;
        public bool IsCritical;
        public bool IsCombo;
        public MidDamageData()
        {
            turn = CurTurn.Player;
            nDamage = 0;
            accumulateDamage = 0;
            IsCritical = false;
            IsCombo = false;
        }
        public MidDamageData(CurTurn _turn, int _nDamage, int _accumulateDamage, bool _IsCritical, bool _IsCombo)
        {
            this.turn = _turn;
            this.accumulateDamage = _accumulateDamage;
            this.nDamage = _nDamage;
            this.IsCritical = _IsCritical;
            this.IsCombo = _IsCombo;
        }
    }
}
#endregion #region function
