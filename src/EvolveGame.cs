/*
 * Runs a rune-chaining puzzle mode with a turn budget, staged over one or two hench models. One of
 * the two Init overloads must run before Start. It loads the models asynchronously and then sets
 * the mode to FORMULA or EVOLVE. Each popped rune records its PosX column in deleteLineList. After
 * all bombs have detonated, DeleteLineRuneCount lowers that column's goal count. When a column's
 * goal count reaches zero, CreateMixConnectRune turns a rune in that column into an EVENT rune. A
 * chain of six or more runes that starts on an EVENT rune wins the game. Running out of turns
 * offers a paid retry through the network callbacks, which either resume play or end the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolveGame : PuzzleManager, JaltaTo.NetworkCaller
{
    /// <summary>
    /// Records which Init path ran. TurnOver, the analytics calls and the animation wait all branch
    /// on it.
    /// </summary>
    private enum GAMESTATE
    {
        INVAILD,
        EVOLVE,
        FORMULA,
    }

    private GAMESTATE gamestate;

    public UILabel ShowTurn;
    public BombData mBombData;
    public bool isSuccess;
    public bool isbonusSuccess;
    /// <summary>
    /// Starting move budget. Init always overwrites it with gametime, and a successful retry
    /// overwrites it again.
    /// </summary>
    private int turn = 10;
    /// <summary>
    /// When false, failed chains do not spend a turn.
    /// </summary>
    public bool DecreaseTurns = true;
    /// <summary>
    /// Per-column goal state: how many runes still need to pop in that column, whether its EVENT
    /// rune was already made, and which rune became that EVENT rune.
    /// </summary>
    public class GoalRuneData
    {
        public int arr_nGoalRuneCount;
        public bool isMake;
        public RuneInfo runeInfo;
        public GoalRuneData()
        {
            arr_nGoalRuneCount = 0;
            isMake = false;
            runeInfo = null;
        }
    }
    /// <summary>
    /// Indexed by the PosX column of popped runes. Init fills every slot, so the slots stay null
    /// until Init runs.
    /// </summary>
    public GoalRuneData[] goalRuneData = new GoalRuneData[6];
    public UILabel[] LineCountLabel;

    public UILabel GameResult;

    public GameObject Hench1;
    public GameObject Hench2;

    //생성된 영웅 게임 오브젝트 저장 
    private GameObject myLoadedHench1;
    /// <summary>
    /// Also reused by evolveHenchSpawn for the evolve model. Retry pricing treats a non-null
    /// myLoadedHench2 as the mix mode.
    /// </summary>
    private GameObject myLoadedHench2;
    public Camera UICameraForHench;

    public GameObject evolveHench;
    public GameObject formulaHenchView;
    Animation formulaAni;

    public GameObject evolveHenchView;
    Animation evolveAni;

    /// <summary>
    /// Set by the Play*Animation methods. The success branch of the TurnOver coroutine waits for it
    /// before it waits on the animation itself.
    /// </summary>
    public bool isAniPlay = false;

    public UIButtonHenchSlot[] HenchSlot = new UIButtonHenchSlot[6];
    private string HenchId1;
    private string HenchId2;
    public int LeftTurn { get { return turn; } }
    /// <summary>
    /// Exits early unless Init has already set MyIsInit. It then copies the configured bomb into
    /// PlayerAllBombData[0] field by field and, if one is attached, starts the WildRuneSystem on
    /// the PuzzleManager object.
    /// </summary>
    public override IEnumerator Start()
    {
        if (MyIsInit == false)
        {
            Debug.LogError(GetType().ToString() + "::Start: Hasn't been initialized");

            yield break;
        }

        Init();

        CanInput = true;
        if (mBombData != null)
        {
            PlayerAllBombData[0] = new BombData();
            PlayerAllBombData[0].BombCondition = mBombData.BombCondition;
            PlayerAllBombData[0].BombKind = mBombData.BombKind;
            PlayerAllBombData[0].BombLevel = mBombData.BombLevel;
            PlayerAllBombData[0].ExplosionType = mBombData.ExplosionType;
            PlayerAllBombData[0].RuneType = mBombData.RuneType;
        }

        CurGameKind = GAMEKIND.EVOLVEGAME;
		
		// WildRune
        if (GameObject.Find("PuzzleManager").GetComponent<WildRuneSystem>() != null)
        {
            GameObject.Find("PuzzleManager").GetComponent<WildRuneSystem>().Init(1);
        }
    }

    /// <summary>
    /// Removes the scene-level line-drawing objects by name so that they do not outlive this
    /// puzzle.
    /// </summary>
    void OnDestroy()
    {
        GameObject line = GameObject.Find("Vector Line");
        if (line != null)
        {
            Destroy(line);
        }
        line = GameObject.Find("VectorCam");
        if (line != null)
        {
            Destroy(line);
        }
        line = null;
    }
    /// <summary>
    /// Sets up the formula view from two hench ids. The goal loop reads one entry of
    /// _arr_nGoalRuneCount per goal slot, so the array must hold at least six values. A gametime of
    /// 0 leaves no turns, so the first TurnOver(bool) call goes straight to the retry prompt.
    /// </summary>
    public void Init(string Hench1Id, string Hench2Id, BombData _bombdata, int gametime = 0, int[] _arr_nGoalRuneCount = null)
    {

        mBombData = _bombdata;

        if (mBombData == null)
        {
            BOMB_INFO_TOOLTIP = null;
            BOMB_MAKE_INFO_TOOLTIP = null;
        }

        turn = gametime;

        for (int i = 0; i < goalRuneData.Length; i++)
        {
            goalRuneData[i] = new GoalRuneData();
            goalRuneData[i].arr_nGoalRuneCount = _arr_nGoalRuneCount[i];
        }

		MyIsInit = true;
        ISGameOver = false;

        // Cleared before spawning, because the coroutine polls these fields to learn when both
        // models have arrived.
        myLoadedHench1 = null;
        myLoadedHench2 = null;

        HenchId1 = Hench1Id;
        HenchId2 = Hench2Id;
        StartCoroutine(SettingViewFormulaHench(Hench1Id, Hench2Id));
    }

    /// <summary>
    /// formulaAni is assigned only at the end of SettingViewFormulaHench, so this must run after
    /// loading has finished.
    /// </summary>
    public void PlayFormulaAnimation()
    {
        formulaAni.enabled = true;
        formulaAni.Play();
        isAniPlay = true;
    }

    public void PlayEvolveAnimation()
    {
        evolveAni.enabled = true;
        evolveAni.Play();
        isAniPlay = true;
    }

    public bool getFormulaAnimationPlay()
    {
        return formulaAni.isPlaying;
    }

    public bool getEvolveAnimationPlay()
    {
        return evolveAni.isPlaying;
    }

    /// <summary>
    /// Starts both asset spawns. The network block is shown only if either spawn reported that it
    /// needs one. The coroutine then polls every 0.1 seconds until both spawn callbacks have stored
    /// their models. The animation is left disabled until PlayFormulaAnimation enables it.
    /// </summary>
    IEnumerator SettingViewFormulaHench(string hench1Id, string Hench2Id)
    {
        bool needToShowNetworkBlockA = false;
        bool needToShowNetworkBlockB = false;
        needToShowNetworkBlockA = AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, hench1Id, SpawnHench1, false);
        needToShowNetworkBlockB = AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, Hench2Id, SpawnHench2, false);

        if (needToShowNetworkBlockA || needToShowNetworkBlockB)
        {
            UIWindow.OpenNetworkBlock();
        }

        while (myLoadedHench1 == null || myLoadedHench2 == null) yield return new WaitForSeconds(0.1f);

        if (needToShowNetworkBlockA || needToShowNetworkBlockB)
        {
            UIWindow.CloseNetworkBlock();
        }

        Hench1.transform.parent.gameObject.SetActive(true);
        formulaAni = formulaHenchView.GetComponent<Animation>();
        formulaAni.enabled = false;
        gamestate = GAMESTATE.FORMULA;
        isAniPlay = false;
    }
    /// <summary>
    /// Spawn callback. It reparents the model under Hench1 with an identity local transform and
    /// moves it to the UI hench camera's layer so that camera renders it. Setting myLoadedHench1
    /// releases the polling loop.
    /// </summary>
    void SpawnHench1(GameObject loadHench)
    {
        loadHench.transform.parent = Hench1.transform;
        loadHench.transform.localPosition = Vector3.zero;
        loadHench.transform.localScale = Vector3.one;
        loadHench.transform.localRotation = Quaternion.identity;

        myLoadedHench1 = loadHench;
        NGUITools.SetLayer(Hench1.gameObject, UICameraForHench.gameObject.layer);
    }

    void SpawnHench2(GameObject loadHench)
    {
        loadHench.transform.parent = Hench2.transform;
        loadHench.transform.localPosition = Vector3.zero;
        loadHench.transform.localScale = Vector3.one;
        loadHench.transform.localRotation = Quaternion.identity;
        myLoadedHench2 = loadHench;
        NGUITools.SetLayer(Hench2.gameObject, UICameraForHench.gameObject.layer);
    }


    /// <summary>
    /// Sets up the evolve view from one hench and its materials. The same six-entry rule applies to
    /// _arr_nGoalRuneCount. myLoadedHench2 is not set on this path, which is how retry pricing
    /// tells the two modes apart.
    /// </summary>
    public void Init(string Hench1Id, HenchUserData[] materialHench, BombData _bombdata, int gametime = 0, int[] _arr_nGoalRuneCount = null)
    {
        mBombData = _bombdata;

        if (mBombData == null)
        {
            BOMB_INFO_TOOLTIP = null;
            BOMB_MAKE_INFO_TOOLTIP = null;
        }
       
        turn = gametime;

        for (int i = 0; i < goalRuneData.Length; i++)
        {
            goalRuneData[i] = new GoalRuneData();
            goalRuneData[i].arr_nGoalRuneCount = _arr_nGoalRuneCount[i];
        }

        MyIsInit = true;
        ISGameOver = false;

        HenchId1 = Hench1Id;
        StartCoroutine(SettingViewEvolveHench(Hench1Id, materialHench));
    }

    /// <summary>
    /// Fills one slot per material in order, so materialHench may hold no more entries than
    /// HenchSlot (six). It then waits for the evolve model the same way the formula view waits for
    /// its two models.
    /// </summary>
    IEnumerator SettingViewEvolveHench(string Hench1Id , HenchUserData[] materialHench)
    {
        int i = 0;
        while (i < materialHench.Length)
        {
            HenchSlot[i].SetType(UIButtonHenchSlot.Type.IsFilled, materialHench[i]);
            HenchSlot[i].gameObject.SetActive(true);
            i++;
        }

        bool needToShowNetworkBlock = false;
        needToShowNetworkBlock = AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, Hench1Id, evolveHenchSpawn, false);

        if (needToShowNetworkBlock)
        {
            UIWindow.OpenNetworkBlock();
        }

        while (myLoadedHench1 == null) yield return new WaitForSeconds(0.1f);

        if (needToShowNetworkBlock)
        {
            UIWindow.CloseNetworkBlock();
        }

        evolveHench.SetActive(true);
        evolveAni = evolveHenchView.GetComponent<Animation>();
        evolveAni.enabled = false;
        gamestate = GAMESTATE.EVOLVE;
        isAniPlay = false;
    }

    /// <summary>
    /// Stores the evolve model in myLoadedHench1, so ResetInfoFormulaHench also despawns it.
    /// </summary>
    void evolveHenchSpawn(GameObject loadHench)
    {
        loadHench.transform.parent = evolveHench.transform;
        loadHench.transform.localPosition = Vector3.zero;
        loadHench.transform.localScale = Vector3.one;
        loadHench.transform.localRotation = Quaternion.identity;
        myLoadedHench1 = loadHench;
        NGUITools.SetLayer(evolveHench.gameObject, UICameraForHench.gameObject.layer);
    }

    /// <summary>
    /// Returns each loaded model to the asset bundle manager and nulls the fields. When neither
    /// model is loaded, it does nothing.
    /// </summary>
    void ResetInfoFormulaHench()
    {
        if (myLoadedHench1 == null && myLoadedHench2 == null)
        {            
            return;
        }

        if (myLoadedHench1 != null)
        {
            AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, myLoadedHench1);
            myLoadedHench1 = null;
        }

        if (myLoadedHench2 != null)
        {
            AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, myLoadedHench2);
            myLoadedHench2 = null;
        }       

    }

    /// <summary>
    /// Ends the game. On success it first waits until an animation has been started, then until the
    /// animation for the current mode stops playing, so the models are not despawned mid-animation.
    /// The Win sound plays on both the success and the failure path.
    /// </summary>
    IEnumerator TurnOver()
    {
        if (isSuccess)
        {
            while (!isAniPlay)
                yield return new WaitForEndOfFrame();

            while ((gamestate == GAMESTATE.EVOLVE && evolveAni.isPlaying) ||
                (gamestate == GAMESTATE.FORMULA && formulaAni.isPlaying))
                yield return new WaitForEndOfFrame();
        }

        ResetInfoFormulaHench();

        ISGameOver = true;
        CanInput = false;
        MasterAudio.PlaySound("Win");
        yield break;
    }

    /// <summary>
    /// Only flags game over, which stops Update from re-enabling input and from calling
    /// base.Update.
    /// </summary>
    public override void Quit()
    {
        ISGameOver = true;
    }

    /// <summary>
    /// Shows the text in the given colour for three seconds, then blanks it and resets the colour
    /// to white.
    /// </summary>
    IEnumerator ShowResult(string result, Color color)
    {
        GameResult.text = result;
        GameResult.color = color;
        yield return new WaitForSeconds(3.0f);
        GameResult.text = string.Empty;
        GameResult.color = Color.white;
    }

    /// <summary>
    /// A chain that ends on an EVENT rune but has fewer than six runes is cancelled outright. For
    /// example, four runes ending on EVENT are all set back, the lists are emptied and HitCount
    /// becomes 0, so the check below fails and no turn is spent.
    /// </summary>
    public override void MyComputingRune(bool isCom = false)
    {
        if (hitObj.Count > 0 &&
            hitObj[hitObj.Count - 1].RuneComp.mRuneType == SkillData.RuneType.EVENT &&
            hitObj.Count < 6)
        {
            for (int i = 0; i < hitObj.Count; i++)
                hitObj[i].RuneComp.SetCancel();
            hitObj.Clear();
            RuneObjList.Clear();
            HitCount = 0;
        }

        // Chains of one or two runes neither win nor cost a turn. A longer chain either wins or,
        // when DecreaseTurns is set, spends one turn.
        if (HitCount > 2)
        {
            if (CheckSuccess())
            {
                isSuccess = true;
                ISGameOver = true;
                CanInput = false;
            }
            else
            {
                if (DecreaseTurns)
                    turn--;
            }
        }

        base.MyComputingRune(isCom);
    }

    /// <summary>
    /// The bomb count is the chain length divided by BombCondition with integer division. For
    /// example, 7 runes with a condition of 3 give 2 bombs. The positive check keeps that division
    /// from dividing by zero.
    /// </summary>
    public override void MyCreateBomb(bool isCom = false)
    {
        if (HitCount > 2 &&
            OnCreateBomb != null &&
            mBombData != null)
        {
            if (mBombData.BombCondition > 0)
            {
                OnCreateBomb(nUserBombData, hitObj.Count / mBombData.BombCondition, false);
            }
        }
    }

    #region 폭탄이 터지는 타이밍에 매칭된 룬 정보 계산
    /// <summary>
    /// Detonates bombs one per call, taking them from the end of the list and waiting for each
    /// one's delete coroutine. Once the list is empty, it marks the bomb loop as ended and only
    /// then applies the pending column goal decrements.
    /// </summary>
    public override IEnumerator OnlyDeleteBomb(bool isCom = false)
    {
        if (BombObjList.Count <= 0)
        {
            ByCall = RUNEDROPCALL.LOOP_END;
            CurPuzzleState = PUZZLESTATE.BOMB_LOOP_END;

            DeleteLineRuneCount();
            yield break;
        }
        yield return StartCoroutine(BombObjList[BombObjList.Count - 1].RuneComp.SetDeleteBomb(true, isCom, true));

        BombObjList.RemoveAt(BombObjList.Count - 1);

        if (OnBombsExplsionEventDelegate != null)
        {
            // Started without waiting, so the drop state below is set while the delegate is still
            // running.
            StartCoroutine(OnBombsExplsionEventDelegate(isCom));
        }
        CurPuzzleState = PUZZLESTATE.RUNE_DROP;
        ByCall = RUNEDROPCALL.BOMB_POP_CALL;
    }
    #endregion

    /// <summary>
    /// Success needs at least six chained runes and an EVENT rune as the first one. For example,
    /// six runes that start on EVENT and lie in different PosY rows succeed, but isbonusSuccess is
    /// left as it was.
    /// </summary>
    bool CheckSuccess()
    {
        if (hitObj == null)
            return false;

        if (hitObj.Count < 6)
            return false;

        // The bonus flag is set when all runes share one row and the chain passes the
        // connect-rune test. Once set, it is never cleared in this class.
        bool isBonus = true;
        for (int i = 1; i < hitObj.Count; i++)
        {
            if (hitObj[0].RuneComp.PosY != hitObj[i].RuneComp.PosY)
                isBonus = false;
        }
        if (isBonus && hitObj[0].RuneComp.mRuneType == SkillData.RuneType.EVENT)
            isbonusSuccess = true;

        if (hitObj[0].RuneComp.mRuneType == SkillData.RuneType.EVENT)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// True only when all six goal slots have an EVENT rune and every one of them shares goal slot
    /// 0's PosY. A missing rune or a single differing PosY returns false.
    /// </summary>
    public bool IsMixConnectRuneHorizontalLine()
    {
        for (int i = 0; i < goalRuneData.Length; i++) 
        {
            if (goalRuneData[i].runeInfo == null)
                return false;

            if (i != 0)
            {
                if (goalRuneData[0].runeInfo.RuneComp.PosY != goalRuneData[i].runeInfo.RuneComp.PosY)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Column indices of runes popped since the last bomb loop ended, with one entry per rune, so
    /// the same column can appear several times.
    /// </summary>
    List<int> deleteLineList = new List<int>();

    #region 폭탄을 제거하고 나머지룬 없애는 부분
    /// <summary>
    /// Walks the matched runes from the end. Bombs whose laser is not playing are queued for
    /// OnlyDeleteBomb. Every other rune is credited, deleted, and has its column recorded.
    /// </summary>
    public override void OnlyDeleteRune(bool isCom = false)
    {
        int nRow = -1;
        int nCol = -1;
        for (int i = RuneObjList.Count - 1; i >= 0; i--)
        {
            if (RuneObjList[i].RuneComp != null && RuneObjList[i].Rune != null && RuneObjList[i] != null &&
                RuneObjList[i].RuneComp.kindType == Rune.KINDTYPE.BOMB && !RuneObjList[i].Rune.GetComponent<Bomb>().IsRazerPlay)
            {
                BombObjList.Add(RuneObjList[i]);
            }
            else
            {
                int nCrystal = 1;
                // Runes of the boosted type count GetRuneTimes times. With a multiplier of 2, one
                // such rune adds 2 to its slot in increaseRune, which is indexed as Type - 1.
                if (GetRuneTypeTimes == (SkillData.RuneType)RuneObjList[i].RuneComp.Type)
                    nCrystal = GetRuneTimes;

                increaseRune[RuneObjList[i].RuneComp.Type - 1] += nCrystal;
                nRow = RuneObjList[i].RuneComp.PosX;
                nCol = RuneObjList[i].RuneComp.PosY;

                deleteLineList.Add(nRow);
                // The final flag is true only for the last list index, which is the first rune
                // this backward loop visits.
                StartCoroutine(RuneObjList[i].RuneComp.DeleteRune(0, false, isCom, i == RuneObjList.Count - 1 ? true : false));



                // Tells the refill how many new runes this column needs, and the grid cell is
                // emptied so the drop can fill it.
                LineCreateRuneNum[nRow]++;
                if (GetRuneInfo(nRow, nCol) != null)
                    SetRuneInfo(nRow, nCol, null);
            }
        }

        // Runs at most once and only on a pass triggered by a bomb pop, because the delegate is
        // nulled right after it starts.
        if (EventDelegateAfterBombEffect != null && ByCall == RUNEDROPCALL.BOMB_POP_CALL)
        {
            StartCoroutine(EventDelegateAfterBombEffect());
            EventDelegateAfterBombEffect = null;
        }

        if (!IsCom)
        {
            SetRuneCount();
        }
        CurPuzzleState = PUZZLESTATE.RUNE_DROP;
        ByCall = RUNEDROPCALL.RUNE_POP_CALL;

        RuneObjList.Clear();
    }
    #endregion
    /// <summary>
    /// Subtracts one goal rune per recorded entry and never goes below zero. For example, a column
    /// goal of 5 with three entries for that column becomes 2, and a goal of 1 with three entries
    /// becomes 0.
    /// </summary>
    void DeleteLineRuneCount()
    {
        if (deleteLineList.Count <= 0)
            return;
        for (int i = 0; i < deleteLineList.Count; i++)
        {
            if (goalRuneData[deleteLineList[i]].arr_nGoalRuneCount > 0)
                goalRuneData[deleteLineList[i]].arr_nGoalRuneCount--;
        }
        deleteLineList.Clear();
    }
    /// <summary>
    /// Re-enables input every frame until game over and refreshes the labels. The labels are
    /// indexed in step with goalRuneData, so there can be no more than six of them.
    /// </summary>
    public override void Update()
    {
        if (!ISGameOver)
        {
            CanInput = true;
            if (LineCountLabel != null)
            {
                for (int i = 0; i < LineCountLabel.Length; i++)
                {
                    LineCountLabel[i].text = goalRuneData[i].arr_nGoalRuneCount.ToString();
                }
            }

            ShowTurn.text = turn.ToString();
            base.Update();
        }
    }

    /// <summary>
    /// For each column whose goal count has reached zero and that has no EVENT rune yet, converts
    /// the rune at the last index of that column's rune list into an EVENT rune. If that rune is a
    /// bomb, the column is skipped now and tried again on a later call. If the tutorial hook
    /// returns false, the remaining columns are left for a later call.
    /// </summary>
    void CreateMixConnectRune()
    {
        for (int i = 0; i < goalRuneData.Length; i++) 
        {
            if (goalRuneData[i].arr_nGoalRuneCount <= 0 && !goalRuneData[i].isMake)
            {
                if (GetRuneInfo(i, GetRuneList(i).Count - 1).RuneComp.kindType != Rune.KINDTYPE.BOMB)
                {
                    goalRuneData[i].isMake = true;
                    GetRuneInfo(i, GetRuneList(i).Count - 1).RuneComp.SetType((int)SkillData.RuneType.EVENT);
                    goalRuneData[i].runeInfo = GetRuneInfo(i, GetRuneList(i).Count - 1);

                    if (MainTutorialManager.Singleton != null)
                    {
                        if (!MainTutorialManager.Singleton.OnConnectRuneCreated(i)) return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the crystal counts gathered by OnlyDeleteRune into blockCount and zeroes them, so each
    /// pop is counted once.
    /// </summary>
    public override void SetRuneCount()
    {
        for (int i = 0; i < increaseRune.Length; i++)
        {
            if (increaseRune[i] > 0)
            {
                blockCount[i] += increaseRune[i];
            }
            increaseRune[i] = 0;
        }
    }

    /// <summary>
    /// type is 1-based, matching the Type - 1 indexing used elsewhere.
    /// </summary>
    public override void SetBlockCount(int type, int count)
    {
        blockCount[type - 1] += count;
    }

    /// <summary>
    /// Input comes from the mouse or, for computer-driven input, from the given object's screen
    /// position. The hit collider must sit two levels below the rune root that carries the Rune
    /// tag.
    /// </summary>
    public override void GameInput(GameObject comInput = null)
    {
        Vector3 inputPos;
        if (comInput == null)
            inputPos = Input.mousePosition;
        else
            inputPos = Camera.main.WorldToScreenPoint(comInput.transform.position);

        Ray ray = Camera.main.ScreenPointToRay(inputPos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100f))
        {
            if (!hit.transform.parent.parent.tag.Equals("Rune"))
                return;

            GameObject runeObj = hit.transform.parent.parent.gameObject;
            Rune rune = runeObj.GetComponent<Rune>();

            if (HitCount > 0)
            {
                // The player bomb takes on the type of the last non-EVENT rune touched.
                if (rune.mRuneType != SkillData.RuneType.EVENT && PlayerAllBombData[0] != null)
                    PlayerAllBombData[0].RuneType = rune.mRuneType;

                if (hitObj.Count <= 0)
                    return;

                // Rejected touches: a non-bomb rune of another type, a bomb the player may not
                // use, or any bomb when the chain starts on an EVENT rune.
                if ((rune.kindType != Rune.KINDTYPE.BOMB && rune.Type != hitObj[0].RuneComp.Type) ||
                    (rune.kindType == Rune.KINDTYPE.BOMB && !rune.IsPermission(Rune.PERMISSION.PLAYER)) ||
                    (hitObj[0].RuneComp.mRuneType == SkillData.RuneType.EVENT && rune.kindType == Rune.KINDTYPE.BOMB))
                    return;

                // Touching the second-to-last rune undoes the last step, and the bomb is dropped
                // when the shorter chain no longer reaches the condition. For example, with a
                // condition of 4 and a count that falls to 3, 3 / 4 is 0, so nUserBombData is
                // cleared. The touched rune is now the last one, so the adjacency check passes and
                // the duplicate loop below returns without adding it again.
                if (HitCount > 1 && runeObj == hitObj[hitObj.Count - 2].Rune)
                {
                    hitObj[hitObj.Count - 1].RuneComp.SetCancel();
                    hitObj.RemoveAt(hitObj.Count - 1);
                    HitCount--;
                    nLastRuneCount--;
                    if (hitObj.Count <= 0)
                        nLastSelectRune = 0;

                    RuneObjList[RuneObjList.Count - 1].RuneComp.SetCancel();
                    RuneObjList.RemoveAt(RuneObjList.Count - 1);

                    if (nUserBombData != null)
                    {
                        int bombCount = mBombData.BombCondition > 0 ? nLastRuneCount / mBombData.BombCondition : 0;
                        if (bombCount <= 0)
                            nUserBombData = null;
                    }
                    LineDraw.BackLine();
                    LineDraw.SetWidth(HitCount);
                }

                // Only runes at most one step away on both axes may join, so diagonal steps are
                // allowed.
                if (Mathf.Abs(hitObj[hitObj.Count - 1].RuneComp.PosX - rune.PosX) > 1 ||
                    Mathf.Abs(hitObj[hitObj.Count - 1].RuneComp.PosY - rune.PosY) > 1)
                    return;

                // A rune already in the chain cannot be added a second time.
                for (int i = 0; i < hitObj.Count; i++)
                {
                    if (hitObj[i].Rune == runeObj)
                        return;
                }
            }
            else if (HitCount == 0)
            {
                // A chain cannot start on a bomb or on a wild rune the player is permitted to use.
                if ((rune.kindType == Rune.KINDTYPE.WILDRUNE && rune.IsPermission(Rune.PERMISSION.PLAYER)) ||
                    rune.kindType == Rune.KINDTYPE.BOMB)
                    return;
            }

            rune.SetSelect();
            RuneInfo runeInfo = new RuneInfo();
            runeInfo.Rune = runeObj;
            runeInfo.RuneComp = rune;
            LineDraw.InputLine(runeObj.transform.position);
            hitObj.Add(runeInfo);
            RuneObjList.Add(runeInfo);
            HitCount++;

            // The chain's type is fixed by its first rune and is used for the bomb type and the
            // EVENT test below.
            if (nLastSelectRune == 0)
                nLastSelectRune = rune.mRuneType;

            nLastRuneCount++;

            // A bomb is prepared once the chain reaches BombCondition, unless the chain is an
            // EVENT chain. With a condition of 4, the fourth rune creates nUserBombData, and any
            // shorter length clears it.
            if (mBombData != null && nLastRuneCount >= mBombData.BombCondition && nLastSelectRune != SkillData.RuneType.EVENT)
            {
                nUserBombData = new BombData();
                nUserBombData.BombCondition = mBombData.BombCondition;
                nUserBombData.BombKind = mBombData.BombKind;
                nUserBombData.BombLevel = mBombData.BombLevel;
                nUserBombData.ExplosionType = mBombData.ExplosionType;
                nUserBombData.RuneType = nLastSelectRune;
            }
            else
            {
                nUserBombData = null;
            }

            HitRuneType = rune.Type;
            LineDraw.SetWidth(HitCount);
        }

        // Fires the mouse-down delegate and the block selection only once per gesture, as soon as
        // a valid rune type has been hit.
        if (!IsSetHit && HitRuneType != -1)
        {
            IsSetHit = true;
            if (OnMouseDownEventDelegate != null)
                OnMouseDownEventDelegate();
            SetSelectBlock(true);
        }
    }

    /// <summary>
    /// Callback for the insufficient-funds message. It records that extra moves were declined for
    /// the current mode, resumes play and ends the game.
    /// </summary>
    private void OnCantRetry(bool isOk)
    {
        if (gamestate == GAMESTATE.EVOLVE)
            AnalyticsManager.Singleton.TrackEventForReliance("Evolve_Fight_Start", new string[] { "Extra Moves Purchase No" });
        else if (gamestate == GAMESTATE.FORMULA)
            AnalyticsManager.Singleton.TrackEventForReliance("Formula_Fight_Start", new string[] { HenchId1, HenchId2, "Extra Moves Purchase No" });
         
        Resume();
        StartCoroutine(TurnOver());
    }

    /// <summary>
    /// Picks the retry price by mode, with myLoadedHench2 set meaning mix. It checks coins first
    /// and then gems against the local player data; if either falls short, it shows a message whose
    /// callback ends the game. Otherwise it sends the retry request, whose outcome arrives in
    /// OnSuccessfulCall or OnFailedCall. Declining ends the game the same way OnCantRetry does.
    /// </summary>
    private void OnRetry(bool isRetry)
    {
        if (isRetry)
        {
            RetryData retryData = RetryDataTable.Singleton.Find(myLoadedHench2 != null ?
                RetryData.RetryKind.RETRY_MIX.ToString() : RetryData.RetryKind.RETRY_EVOLVE.ToString());

            if (retryData.CostCoin > UserDataTable.Singleton.Player.Coins)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("28_DESCRIPTION", "MESSAGEBOX"),
                                               OnCantRetry,
                                               LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                                               LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }

            else if (retryData.CostGem > UserDataTable.Singleton.Player.Gems)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("29_DESCRIPTION", "MESSAGEBOX"),
                                               OnCantRetry,
                                               LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                                               LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }

            else
            {
                if (myLoadedHench2 != null)
                {
                    JaltaTo.ClientNetwork.RETRY_FORMMIX(this);
                }
                else
                {
                    JaltaTo.ClientNetwork.RETRY_EVOLVE(this);
                }
            }
        }
        else
        {
            if (gamestate == GAMESTATE.EVOLVE)
                AnalyticsManager.Singleton.TrackEventForReliance("Evolve_Fight_Start", new string[] { "Extra Moves Purchase No" });
            else if (gamestate == GAMESTATE.FORMULA)
                AnalyticsManager.Singleton.TrackEventForReliance("Formula_Fight_Start", new string[] { HenchId1, HenchId2, "Extra Moves Purchase No" });
            
            Resume();
            StartCoroutine(TurnOver());
        }
    }

    /// <summary>
    /// For either retry function, the integer carried in param replaces the remaining turn count
    /// before play resumes, so the game continues instead of ending.
    /// </summary>
    public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
    {
        if (funcID == JaltaTo.FUNC_ID.FN_ID_RETRY_FORMULAMIX || funcID == JaltaTo.FUNC_ID.FN_ID_RETRY_EVOLVE)
        {
            int remainGems = (int)param;
            turn = remainGems;
            RetryData retryData = RetryDataTable.Singleton.Find(myLoadedHench2 != null ?
                RetryData.RetryKind.RETRY_MIX.ToString() : RetryData.RetryKind.RETRY_EVOLVE.ToString());

            if (gamestate == GAMESTATE.EVOLVE)
                AnalyticsManager.Singleton.TrackEventForReliance("Evolve_Fight_Start", new string[] { "Extra Moves Purchase Yes" }, AnalyticsManager.RGACURRENCY.DIAMOND, retryData.CostGem.ToString(), UserDataTable.Singleton.Player.Gems.ToString());
            else if (gamestate == GAMESTATE.FORMULA)
                AnalyticsManager.Singleton.TrackEventForReliance("Formula_Fight_Start", new string[] { HenchId1, HenchId2, "Extra Moves Purchase Yes" }, AnalyticsManager.RGACURRENCY.DIAMOND, retryData.CostGem.ToString(), UserDataTable.Singleton.Player.Gems.ToString());
            
            Resume();
        }
    }

    /// <summary>
    /// A server-side coin or gem shortage shows a message whose callback ends the game. Any other
    /// result code goes to the reload prompt. Play resumes in every failure case.
    /// </summary>
    public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = 0)
    {
        if (funcID == JaltaTo.FUNC_ID.FN_ID_RETRY_FORMULAMIX || funcID == JaltaTo.FUNC_ID.FN_ID_RETRY_EVOLVE)
        {
            if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_COIN)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("28_DESCRIPTION", "MESSAGEBOX"),
                                        OnCantRetry,
                                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                                        LocalizeUILabel.Get("0_OK", "MESSAGEBOX"),
                                        "No",
                                        true);
            }

            else if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_GEM)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("29_DESCRIPTION", "MESSAGEBOX"),
                                        OnCantRetry,
                                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                                        LocalizeUILabel.Get("0_OK", "MESSAGEBOX"),
                                        "No",
                                        true);
            }

            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }

            Resume();
        }
    }

    /// <summary>
    /// Left empty because this mode has no combat.
    /// </summary>
    public override void MidAttackCalculate(bool isCom = false)
    {
    }
    public override void Attack(int damageType, bool isCom = false)
    {
    }

    /// <summary>
    /// Called after each move. With no turns left, it shows the retry offer priced in gems when
    /// CostGem is positive, and in coins otherwise. For example, a CostGem of 0 and a CostCoin of
    /// 500 show the coin icon and 500. It returns early, so the success check waits for the retry
    /// outcome.
    /// </summary>
    public override void TurnOver(bool _iscom)
    {
        if (turn <= 0)
        {
            RetryData retryData = RetryDataTable.Singleton.Find(myLoadedHench2 != null ?
                RetryData.RetryKind.RETRY_MIX.ToString() : RetryData.RetryKind.RETRY_EVOLVE.ToString());

            UIWindow.ShowMessagebox(
                LocalizeUILabel.Get("32_DESCRIPTION", "MESSAGEBOX"),
                (retryData.CostGem > 0) ? "icon_gemBig" : "icon_coinBig",
                OnRetry,
                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                string.Format(
                  LocalizeUILabel.Get("32_YES", "MESSAGEBOX"),
                  (retryData.CostGem > 0) ? retryData.CostGem : retryData.CostCoin),
                LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));

            return;
        }

        // A win ends the game before any new EVENT runes are created.
        if (isSuccess)
        {
            StartCoroutine(TurnOver());
            return;
        }
        CreateMixConnectRune();

        if (MainTutorialManager.Singleton != null)
        {
            // The tutorial hook receives the goal state once per move. When it returns false,
            // nothing further runs in this call.
            if (!MainTutorialManager.Singleton.OnHorizontallyConnectable(goalRuneData))
            {
                return;
            }
        }
    }
}
