/*
 * Turns chain results from PuzzleManager into bomb components attached to board runes. Start hooks
 * this component's methods into PuzzleManager's callbacks. The creation callbacks queue a cell in
 * BombPosList and a matching BombInfo in BombInfoList, and DecideExplosionType then fills in each
 * entry's blast pattern. MakeExplosionType later adds pattern and kind components to those runes
 * and clears both queues through Init. ExplosionBombs moves the runes collected in
 * bombsExplosionList into PuzzleManager's RuneObjList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BombSystem : MonoBehaviour {


	/// <summary>
	/// When set, ConditionCreateBomb calls this instead of IsBombs to prepare bombsExplosionList
	/// before it queues any bombs.
	/// </summary>
	public delegate void ExplosionList();
	public ExplosionList EventDelegateSetExplosionList = null;

	//---------------------------------------
	public List<PuzzleManager.RuneInfo> bombsExplosionList;

	/// <summary>
	/// Both are looked up on this same GameObject in Start, which replaces any value assigned in
	/// the inspector.
	/// </summary>
	public PuzzleManager puzzleManager = null;
	public WildRuneSystem wildRuneSystem = null;
	//---------------------------------------

	public bool isRuneChain = false;

	//---------------------------------------
	public class BombInfo {

		/// <summary>
		/// One queued bomb. Kind and level come from BombData, and the explosion type stays INVALID
		/// until DecideExplosionType assigns it.
		/// </summary>
		public BOMB m_BombKind;
		public BOMB_LEVEL m_BombLevel;
		public BOMB_TYPE m_ExplosionType;

		public bool IsBoostBomb;		// 부스터로 사용되어야 하는지


		public BombInfo() {	
			m_BombKind = BOMB.INVALID; 
			m_BombLevel = BOMB_LEVEL.INVALID; 
			m_ExplosionType = BOMB_TYPE.INVALID;
			this.IsBoostBomb = false;
		}	
		/// <summary>
		/// Every argument defaults to INVALID or false, so callers can leave out the trailing ones.
		/// </summary>
		public BombInfo(BOMB _kind=BOMB.INVALID, BOMB_LEVEL _level=BOMB_LEVEL.INVALID, BOMB_TYPE _explosionType=BOMB_TYPE.INVALID, bool _IsBoostBomb = false) {
			m_BombKind = _kind;
			m_BombLevel = _level;
			m_ExplosionType = _explosionType;
			this.IsBoostBomb = _IsBoostBomb;
		}	
	};
	//---------------------------------------

	private int last_bombX;		// 보스조사
	/// <summary>
	/// Set from the last hit rune in the multi-bomb ConditionCreateBomb and reset to -1 by Init.
	/// CheckCreatedBombPos compares cells against these values.
	/// </summary>
	private int last_bombY;		// 보스조사

	BOMB_LEVEL levelofBomb;
	HenchData.HenchRarity rarity;

	/// <summary>
	/// These lists run in parallel: BombPosList[i] is the cell for BombInfoList[i], and
	/// MakeExplosionType indexes both with the same i, so they must always grow together. Start
	/// creates them, and that must happen before Init clears them.
	/// </summary>
	List<BombInfo> BombInfoList = null;
	List<Vector2> BombPosList = null;


	//-----------------------------------------------------
	void Start() {
		BombPosList = new List<Vector2> ();
		BombInfoList = new List<BombInfo>();


		// Runs after the lists are created because Init clears them.
		Init(-1, -1, BOMB_TYPE.INVALID);

		puzzleManager = gameObject.GetComponent<PuzzleManager>();
		wildRuneSystem = gameObject.GetComponent<WildRuneSystem>();


		// Plain assignment replaces any handler already stored in these PuzzleManager callbacks
		// rather than adding to it.
		puzzleManager.OnCreateBomb = new PuzzleManager.DelegateCreateBomb(ConditionCreateBomb);
		puzzleManager.OnMakeBomb = new PuzzleManager.DelegateMakeBomb(MakeExplosionType);
		puzzleManager.OnBombsExplsionEventDelegate = new PuzzleManager.OnChainExplosionEvent (ExplosionBombs);

		// PuzzleManager can ask through this whether a cell is the last recorded bomb cell.
		puzzleManager.OnCheckSpecialRune = new PuzzleManager.OnCreatedSpecialEvent(CheckCreatedBombPos);
		
		bombsExplosionList = new List<PuzzleManager.RuneInfo>();
	}

	//-----------------------------------------------------
	public void Init(int bombX, int bombY, BOMB_TYPE bombLevel)		// last_bombs
	{
		last_bombX = bombX;
		last_bombY = bombY;

		BombPosList.Clear();
		BombInfoList.Clear();
	}




	// 다수의 폭탄 생성 (BombCondition 기반)
	void ConditionCreateBomb(BombData _bombData, int nAvailableBombCount, bool IsBoostBomb = false)
	{
		if (EventDelegateSetExplosionList == null) {
			// 터진 연쇄의 보석목록을 받아온다.
			IsBombs (false);
		} else {
			EventDelegateSetExplosionList();
		}


		// 조건이 판단되지 않았거나 조건 param이 올바르지 않으면 리턴한다
		if(_bombData == null) return;
		// A BombCondition of zero or less gives no chain length to space bombs by, so nothing is
		// queued.
		if( (_bombData != null) && !(_bombData.BombCondition > 0)) return;


		// 보스조사
		List<PuzzleManager.RuneInfo> HitObjList = puzzleManager.GetHitObjList;
		// If the hit list is empty, the previous last bomb cell is kept.
		if(HitObjList.Count > 0) {
			last_bombX = HitObjList[ HitObjList.Count-1 ].RuneComp.PosX;		// 보스조사
			last_bombY = HitObjList[ HitObjList.Count-1 ].RuneComp.PosY;		// 보스조사
		}

		for(int i=0; i<nAvailableBombCount; i++)
		{
			Vector2 vPos = new Vector2();
			// Bombs are spaced along the hit list every (BombCondition - nBombConditionbySkill)
			// runes. For example, with condition 7 and a skill reduction of 2, bombs i=0 and i=1
			// land on indices 4 and 9, the 5th and 10th hit runes. The caller must keep
			// nAvailableBombCount within what the list length allows, or the index falls outside
			// the list.
			vPos.x = HitObjList[ (_bombData.BombCondition-puzzleManager.nBombConditionbySkill)*(i+1) - 1 ].RuneComp.PosX;
			vPos.y = HitObjList[ (_bombData.BombCondition-puzzleManager.nBombConditionbySkill)*(i+1) - 1 ].RuneComp.PosY;
			BombPosList.Add(vPos);

			// The explosion type is queued as INVALID so that DecideExplosionType picks it.
			BombInfoList.Add(new BombInfo(_bombData.BombKind, _bombData.BombLevel, BOMB_TYPE.INVALID, IsBoostBomb));
		}

		// DecideExplosionType only changes entries that are still INVALID, so bombs queued earlier
		// keep their pattern.
		DecideExplosionType();
	}

	// 한개의 폭탄 생성 (보석파괴기반, 보상폭탄등)
	public void ConditionCreateBomb(BombData _bombData, bool IsBoostBomb = false)
	{
		Random.seed = System.Environment.TickCount;	
		Vector2 vPos = new Vector2();
		// With int arguments, Random.Range excludes the upper bound, so each coordinate is 0 to 5,
		// a cell of a 6x6 board.
		vPos.x = Random.Range (0, 6);
		vPos.y = Random.Range (0, 6);

		// An obstacle cell cancels this bomb outright, with no retry at another cell.
		if(puzzleManager.GetRuneInfo((int)vPos.x, (int)vPos.y).RuneComp.kindType == Rune.KINDTYPE.OBSTACLERUNE)
		{
			return;
		}

		BombPosList.Add(vPos);

		BombInfoList.Add(new BombInfo(_bombData.BombKind, _bombData.BombLevel, BOMB_TYPE.INVALID, IsBoostBomb));

		DecideExplosionType();
	}



	/// <summary>
	/// Counting only covers levels 1 to 3; level 4 and INVALID entries are not tallied.
	/// </summary>
	void CountingBombLevel()
	{
		// MakeExplosionType calls this right before it attaches bombs, and Init clears the queue
		// afterwards, so each queued entry is tallied in PuzzleEncount once.
		if(BombInfoList.Count <= 0)
			return;

		if(puzzleManager.PuzzleEncount == null)
			return;
		
		for(int i=0; i<BombInfoList.Count; i++)
		{
			if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)
				puzzleManager.PuzzleEncount.CreatedBomb_Lev1++;
			else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
				puzzleManager.PuzzleEncount.CreatedBomb_Lev2++;
			else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
				puzzleManager.PuzzleEncount.CreatedBomb_Lev3++;
		}
	}


	/// <summary>
	/// Gives each INVALID entry a pattern by kind and level. Level 1 of NORMAL, ANTI, HEAL, STUN
	/// and RUNEDRAIN picks COLUMN or ROW at random, level 2 gives CROSS, level 3 CROSS_STAR and
	/// level 4 CROSS_EXPANSION. RUNECHAIN, WARP and CLUST use their own tables, and an unknown kind
	/// stays INVALID.
	/// </summary>
	void DecideExplosionType()
	{
		Random.seed = System.Environment.TickCount;	// 폭탄의 종류가 랜덤하게 들어가도록 TickCount로 시드를 설정.

		if(BombInfoList.Count <= 0)
			return;
		
		for(int i=0; i<BombInfoList.Count; i++)
		{
			if(BombInfoList[i].m_ExplosionType != BOMB_TYPE.INVALID)
				continue;

			// BOMB
			if(BombInfoList[i].m_BombKind == BOMB.NORMAL)
			{
				if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)
				{
					// Because the int upper bound is exclusive, ROW+1 lets both COLUMN and ROW be
					// drawn, given that ROW directly follows COLUMN in the enum.
					BombInfoList[i].m_ExplosionType = (BOMB_TYPE)Random.Range((int)BOMB_TYPE.COLUMN, (int)BOMB_TYPE.ROW+1);	// 1, 2

					// In a tutorial that has scripted bomb types left, the tutorial's next type
					// overrides the random draw. This applies only to NORMAL level 1.
					if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial && TurnManager.Singleton.tutorialUtility.setBombTypeList.Count > 0) 
					{
						BombInfoList [i].m_ExplosionType = TurnManager.Singleton.tutorialUtility.GetBombType ();
					}
				}
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS;					// 3
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_STAR;				// 5
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL4)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_EXPANSION;			// 4
			}
			// ANTI BOMB
			else if(BombInfoList[i].m_BombKind == BOMB.ANTI)
			{
				if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)		// Rare 헨치에서 사용
					BombInfoList[i].m_ExplosionType = (BOMB_TYPE)Random.Range((int)BOMB_TYPE.COLUMN, (int)BOMB_TYPE.ROW+1);
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_STAR;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL4)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_EXPANSION;
			}

			// HEAL BOMB
			else if(BombInfoList[i].m_BombKind == BOMB.HEAL)
			{
				if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)		// Rare 헨치에서 사용
					BombInfoList[i].m_ExplosionType = (BOMB_TYPE)Random.Range((int)BOMB_TYPE.COLUMN, (int)BOMB_TYPE.ROW+1);
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_STAR;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL4)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_EXPANSION;
			}
			
			// RUNE CHAIN BOMB
			else if(BombInfoList[i].m_BombKind == BOMB.RUNECHAIN)
			{
				// RUNECHAIN level 4 is not mapped and stays INVALID, so only the kind component is
				// added for it.
				if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)
					BombInfoList[i].m_ExplosionType = (BOMB_TYPE)Random.Range((int)BOMB_TYPE.COLUMN, (int)BOMB_TYPE.ROW+1);
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
					BombInfoList[i].m_ExplosionType = (BOMB_TYPE)Random.Range((int)BOMB_TYPE.COLUMN, (int)BOMB_TYPE.ROW+1);
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS;								// 3
			}
			
			// WARP BOMB
			else if(BombInfoList[i].m_BombKind == BOMB.WARP)
			{
				// A warp bomb at level 1 or 4 keeps INVALID, so it gets its kind behaviour but no
				// blast pattern component.
				if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS;
			}
			
			// CLUST BOMB
			else if(BombInfoList[i].m_BombKind == BOMB.CLUST)
			{
				// Every listed CLUST level uses DOT, which MakeExplosionType turns into a
				// ClustBomb component.
				if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.DOT;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.DOT;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.DOT;
			}
			
			// STUN BOMB
			else if(BombInfoList[i].m_BombKind == BOMB.STUN)
			{
				if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)		// Rare 헨치에서 사용
					BombInfoList[i].m_ExplosionType = (BOMB_TYPE)Random.Range((int)BOMB_TYPE.COLUMN, (int)BOMB_TYPE.ROW+1);
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_STAR;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL4)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_EXPANSION;
			}
			
			// RUNE DRAIN BOMB
			else if(BombInfoList[i].m_BombKind == BOMB.RUNEDRAIN)
			{
				if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)		// Rare 헨치에서 사용
					BombInfoList[i].m_ExplosionType = (BOMB_TYPE)Random.Range((int)BOMB_TYPE.COLUMN, (int)BOMB_TYPE.ROW+1);
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_STAR;
				else if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL4)
					BombInfoList[i].m_ExplosionType = BOMB_TYPE.CROSS_EXPANSION;
			}
			else
				BombInfoList[i].m_ExplosionType = BOMB_TYPE.INVALID;
		}
	}


	/// <summary>
	/// Registered as PuzzleManager.OnMakeBomb. The tutorial early return also skips the final Init,
	/// so the queued bombs stay for the next call.
	/// </summary>
	public void MakeExplosionType()
	{
		if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial && TurnManager.Singleton.tutorialUtility.DontMakeBomb ) {
			return;
		}

		if(BombPosList.Count > 0 || BombInfoList.Count > 0)
		{
			CountingBombLevel();

			for(int i=0; i<BombPosList.Count; i++)
			{
				int x = (int)BombPosList[i].x;
				int y = (int)BombPosList[i].y;
				// A computer turn makes the bomb an enemy bomb; otherwise it belongs to the
				// player.
				Rune.PERMISSION perm = (puzzleManager.IsCom == true) ? Rune.PERMISSION.ENEMY : Rune.PERMISSION.PLAYER;

				// An empty cell is skipped, but its queue index is still used up, so the pairing
				// of positions and infos stays intact.
				if( puzzleManager.GetRuneInfo(x, y) == null || puzzleManager.GetRuneInfo(x, y).Rune == null || puzzleManager.GetRuneInfo(x, y).RuneComp==null)
					continue;

				if(puzzleManager.GetRuneInfo(x, y).RuneComp.mRuneType == SkillData.RuneType.EVENT) continue;		// 크리스탈은 폭탄에 영향을 받지 않음

				// A rune that is already a bomb is not converted again and gets no kind component.
				if(puzzleManager.GetRuneInfo(x, y).RuneComp.kindType == Rune.KINDTYPE.BOMB)
				{
					continue;
				}
				
				MasterAudio.PlaySound("Make_bomb");

				// 와일드 룬이면 예외처리
				if(puzzleManager.GetRuneInfo(x, y).RuneComp.kindType == Rune.KINDTYPE.WILDRUNE)
				{		

					// A wild rune is stripped before bombing: its wild count is lowered, its
					// permission cleared, its Wild component destroyed and its kind set back to
					// RUNE.
					Wild wildRuneComp = puzzleManager.GetRuneInfo(x, y).Rune.GetComponent<Wild>();

					wildRuneSystem.DecCountRuneNum(wildRuneComp.WildPermission, puzzleManager.GetRuneInfo(x, y));

					wildRuneComp.SetWild(Rune.PERMISSION.INVALID, false);
					GameObject.Destroy(wildRuneComp);

					puzzleManager.GetRuneInfo(x, y).RuneComp.kindType = Rune.KINDTYPE.RUNE;

					// The revealed rune flashes only when its type matches the player's hench
					// type.
					if (TurnManager.Singleton != null && puzzleManager.GetRuneInfo(x, y).RuneComp.Type == (int)TurnManager.Singleton.Hench_player.HenchType) {
						puzzleManager.GetRuneInfo (x, y).RuneComp.IsFlash = true;
						puzzleManager.GetRuneInfo (x, y).RuneComp.GlowEffect.GetComponent<PuzzleSpriteAnimation>().namePrefix = "rune_flash";

					} else {
						puzzleManager.GetRuneInfo (x, y).RuneComp.IsFlash = false;
					}
				}


				if(BombInfoList[i].m_ExplosionType == BOMB_TYPE.COLUMN)
				{
					// Each pattern component is added only when it is absent, so queuing the same
					// cell twice does not stack components.
					if(puzzleManager.GetRuneInfo(x, y).Rune.GetComponent<BombColumn>() == null)
					{
						puzzleManager.GetRuneInfo(x, y).Rune.AddComponent<BombColumn>().SetBomb(BombInfoList[i].m_ExplosionType, BombInfoList[i].m_BombLevel, perm, BombInfoList[i].m_BombKind, BombInfoList[i].IsBoostBomb);
					}
				}
				else if(BombInfoList[i].m_ExplosionType == BOMB_TYPE.ROW)
				{
					if(puzzleManager.GetRuneInfo(x, y).Rune.GetComponent<BombRow>() == null)
					{
						puzzleManager.GetRuneInfo(x, y).Rune.AddComponent<BombRow>().SetBomb(BombInfoList[i].m_ExplosionType, BombInfoList[i].m_BombLevel, perm, BombInfoList[i].m_BombKind, BombInfoList[i].IsBoostBomb);
					}
				}
				else if(BombInfoList[i].m_ExplosionType == BOMB_TYPE.CROSS)
				{
					if(puzzleManager.GetRuneInfo(x, y).Rune.GetComponent<BombCross>() == null)
					{
						puzzleManager.GetRuneInfo(x, y).Rune.AddComponent<BombCross>().SetBomb(BombInfoList[i].m_ExplosionType, BombInfoList[i].m_BombLevel, perm, BombInfoList[i].m_BombKind, BombInfoList[i].IsBoostBomb);
					}
				}
				else if(BombInfoList[i].m_ExplosionType == BOMB_TYPE.CROSS_EXPANSION)
				{
					if(puzzleManager.GetRuneInfo(x, y).Rune.GetComponent<BombCrossExpansion>() == null)
					{
						puzzleManager.GetRuneInfo(x, y).Rune.AddComponent<BombCrossExpansion>().SetBomb(BombInfoList[i].m_ExplosionType, BombInfoList[i].m_BombLevel, perm, BombInfoList[i].m_BombKind, BombInfoList[i].IsBoostBomb);
					}
				}
				else if(BombInfoList[i].m_ExplosionType == BOMB_TYPE.CROSS_STAR)
				{
					if(puzzleManager.GetRuneInfo(x, y).Rune.GetComponent<BombCrossStar>() == null)
					{
						puzzleManager.GetRuneInfo(x, y).Rune.AddComponent<BombCrossStar>().SetBomb(BombInfoList[i].m_ExplosionType, BombInfoList[i].m_BombLevel, perm, BombInfoList[i].m_BombKind, BombInfoList[i].IsBoostBomb);
					}
				}
				else if(BombInfoList[i].m_ExplosionType == BOMB_TYPE.DOT)
				{
					// DOT maps to ClustBomb here, while ClustCreateBomb uses BombDot for the same
					// type.
					if(puzzleManager.GetRuneInfo(x, y).Rune.GetComponent<ClustBomb>() == null)
					{
						puzzleManager.GetRuneInfo(x, y).Rune.AddComponent<ClustBomb>().SetBomb(BombInfoList[i].m_ExplosionType, BombInfoList[i].m_BombLevel, perm, BombInfoList[i].m_BombKind, BombInfoList[i].IsBoostBomb);
					}
				}
				
				// Kind behaviour is added even when no pattern matched, for example when the
				// pattern is INVALID.
				MakeKindType(i, x, y);

			}
		}

		// Empties both queues and resets the last bomb cell after each batch.
		Init(-1, -1, BOMB_TYPE.INVALID);
	}



	/// <summary>
	/// Adds the behaviour component for the bomb's kind at the given cell. INVALID, NORMAL and
	/// CLUST get none. For RUNECHAIN, nRuneChainCount is set to the level number, 1 to 3, and level
	/// 4 leaves it unchanged.
	/// </summary>
	void MakeKindType(int i, int _last_bombX, int _last_bombY)
	{
		if(BombInfoList[i].m_BombKind == BOMB.INVALID || // 없거나, 
		   BombInfoList[i].m_BombKind == BOMB.NORMAL || // 또는 폭발관련&기본이거나, 
		   BombInfoList[i].m_BombKind == BOMB.CLUST  ||
		   BombInfoList[i].m_BombKind == BOMB.CLUST	)
		   return;

		if(BombInfoList[i].m_BombKind == BOMB.ANTI)					// 안티봄
		{
			if(puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.GetComponent<AntiBomb>() == null)
			{
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.AddComponent<AntiBomb>();
			}
		}
		else if(BombInfoList[i].m_BombKind == BOMB.HEAL)					// 회복
		{
			if(puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.GetComponent<HealBomb>() == null)
			{
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.AddComponent<HealBomb>();
			}
		}
		else if(BombInfoList[i].m_BombKind == BOMB.RUNECHAIN)					// 루네연쇄
		{
			if(puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.GetComponent<RuneChainBomb>() == null)
			{
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.AddComponent<RuneChainBomb>();
			}

			if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL1)
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).RuneComp.nRuneChainCount = 1;
			if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL2)
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).RuneComp.nRuneChainCount = 2;
			if(BombInfoList[i].m_BombLevel == BOMB_LEVEL.LEVEL3)
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).RuneComp.nRuneChainCount = 3;
		}
		else if(BombInfoList[i].m_BombKind == BOMB.WARP)					// 워프
		{
			if(puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.GetComponent<WarpBomb>() == null)
			{
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.AddComponent<WarpBomb>();
			}
		}
		else if(BombInfoList[i].m_BombKind == BOMB.STUN)					// 스턴
		{
			if(puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.GetComponent<StunBomb>() == null)
			{
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.AddComponent<StunBomb>();
			}
		}
		else if(BombInfoList[i].m_BombKind == BOMB.RUNEDRAIN)				// 룬 드레인
		{
			if(puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.GetComponent<RuneDrainBomb>() == null)
			{
				puzzleManager.GetRuneInfo(_last_bombX, _last_bombY).Rune.AddComponent<RuneDrainBomb>();
			}
		}
	}

	
	/// <summary>
	/// Sorts only when at least one hit rune is a bomb. The negated bool CompareTo puts true before
	/// false, so bombs come first. List.Sort is not stable, so the order within each group can
	/// change.
	/// </summary>
	private void SortHitObjList()
	{
		bool IsExplosionBomb = false;

		for (int i = puzzleManager.GetHitObjList.Count - 1; i >= 0; i--) {			
			if( puzzleManager.GetHitObjList[i].RuneComp.kindType == Rune.KINDTYPE.BOMB )
				IsExplosionBomb = true;
		}
		
		
		if(IsExplosionBomb == false) return;
		
		puzzleManager.GetHitObjList.Sort( delegate(PuzzleManager.RuneInfo info1, PuzzleManager.RuneInfo info2){
			
			return -info1.RuneComp.IsBomb.CompareTo(info2.RuneComp.IsBomb);
			
		});
	}

	static System.Comparison<PuzzleManager.RuneInfo> fl;

	/// <summary>
	/// Returns true only when more than 5 runes were hit and the cell equals the last recorded bomb
	/// cell. For example, HitCount 6 at (2,3) with the last bomb at (2,3) gives true. After Init
	/// sets the cell to (-1,-1), no board cell matches.
	/// </summary>
	bool CheckCreatedBombPos(int x, int y)
	{
		if(puzzleManager.HitCount > 5 && x == last_bombX && y == last_bombY)	// 폭탄 위치 설정.
		{
			return true;			
		}

		return false;
	}

	// 클러스트 폭탄 생성함수
	public void ClustCreateBomb (int _x, int _y, BOMB_TYPE _last_bombs, BOMB_LEVEL _levelofBomb)
	{
		// Attaches a NORMAL bomb to the given cell at once instead of queuing it. An _x of -1
		// places nothing, but Init still runs and clears the queues.
		if (_x != -1)				// 폭탄생성 // RuneInfo
		{				
			MasterAudio.PlaySound("Make_bomb");

			Rune.PERMISSION perm = (puzzleManager.IsCom == true) ? Rune.PERMISSION.ENEMY : Rune.PERMISSION.PLAYER;
			
			if(puzzleManager.GetRuneInfo(_x, _y).RuneComp.kindType == Rune.KINDTYPE.WILDRUNE)
			{	
				wildRuneSystem.DecCountRuneNum(puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent<Wild>().WildPermission, puzzleManager.GetRuneInfo(_x, _y));

				puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent<Wild>().SetWild(Rune.PERMISSION.INVALID, false);
				GameObject.Destroy(puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent<Wild>());
				puzzleManager.GetRuneInfo(_x, _y).RuneComp.kindType = Rune.KINDTYPE.RUNE;

				if (TurnManager.Singleton != null && puzzleManager.GetRuneInfo (_x, _y).RuneComp.Type == (int)TurnManager.Singleton.Hench_player.HenchType) {
					puzzleManager.GetRuneInfo (_x, _y).RuneComp.IsFlash = true;
					puzzleManager.GetRuneInfo (_x, _y).RuneComp.GlowEffect.GetComponent<PuzzleSpriteAnimation>().namePrefix = "rune_flash";
					
				} else {
					puzzleManager.GetRuneInfo (_x, _y).RuneComp.IsFlash = false;
				}
			}
			
			// COLUMN, ROW and DOT count as level 1 and CROSS as level 2, whatever _levelofBomb is.
			// Any other type still plays the sound and strips a wild rune, but adds no component.
			if(_last_bombs == BOMB_TYPE.COLUMN)
			{
				if(puzzleManager.PuzzleEncount != null)
					puzzleManager.PuzzleEncount.CreatedBomb_Lev1++;
			
				if(puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent<BombColumn>() == null)
				{
					puzzleManager.GetRuneInfo(_x, _y).Rune.AddComponent<BombColumn>().SetBomb(_last_bombs, _levelofBomb, perm, BOMB.NORMAL, false);
				}
			}
			else if(_last_bombs == BOMB_TYPE.ROW)
			{

				if(puzzleManager.PuzzleEncount != null)
					puzzleManager.PuzzleEncount.CreatedBomb_Lev1++;

				if(puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent<BombRow>() == null)
				{
					puzzleManager.GetRuneInfo(_x, _y).Rune.AddComponent<BombRow>().SetBomb(_last_bombs, _levelofBomb, perm, BOMB.NORMAL, false);
				}
			}
			else if(_last_bombs == BOMB_TYPE.CROSS)
			{
				if(puzzleManager.PuzzleEncount != null)
					puzzleManager.PuzzleEncount.CreatedBomb_Lev2++;

				if(puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent<BombCross>() == null)
				{		
					puzzleManager.GetRuneInfo(_x, _y).Rune.AddComponent<BombCross>().SetBomb(_last_bombs, _levelofBomb, perm, BOMB.NORMAL, false);
				}
			}
			else if(_last_bombs == BOMB_TYPE.DOT)		// DOT 폭탄일 경우
			{

				if(puzzleManager.PuzzleEncount != null)
					puzzleManager.PuzzleEncount.CreatedBomb_Lev1++;

				if(puzzleManager.GetRuneInfo(_x, _y).Rune.GetComponent<BombDot>() == null)
				{		
					puzzleManager.GetRuneInfo(_x, _y).Rune.AddComponent<BombDot>().SetBomb(_last_bombs, _levelofBomb, perm, BOMB.NORMAL, false);
				}
			}
		}
		Init(-1, -1, BOMB_TYPE.INVALID);
	}



	// 보드에 있는 폭탄 수를 세고 터질 목록을 비운다.
	void IsBombs( bool isRuneChain = false)
	{
		int bombCount = 0;

		// Visits each list from GetRuneListArray and each of its entries, reading every cell
		// through GetRuneInfo(i, j).
		for (int i=0 ; i<puzzleManager.GetRuneListArray().Length ; i++)
		{	
			for (int j=0 ; j<puzzleManager.GetRuneList(i).Count ; j++)
			{			
				if(puzzleManager.GetRuneInfo(i, j).RuneComp.kindType == Rune.KINDTYPE.BOMB)
				{

					bombCount++;

				}
			}	
		}

		// Empties the explosion list before new bombs are queued.
		bombsExplosionList.Clear();
	}
	
	/// <summary>
	/// Registered as OnBombsExplsionEventDelegate. It has no yield other than yield break, so it
	/// finishes on its first step. It copies every non-event rune to RuneObjList, then clears the
	/// list and resets isRuneChain.
	/// </summary>
	IEnumerator ExplosionBombs(bool isCom=false)
	{
		if(bombsExplosionList == null)
			yield break;

		for(int i=0; i<bombsExplosionList.Count; i++)
		{
			// Event runes are not added, so bombs never destroy them.
			if(bombsExplosionList[i].RuneComp.mRuneType == SkillData.RuneType.EVENT) continue;		// 크리스탈은 폭탄에 영향을 받지 않음

			puzzleManager.RuneObjList.Add (bombsExplosionList[i]);
		}
		
		
		bombsExplosionList.Clear();
		
		isRuneChain = false;
	}
	
	/// <summary>
	/// Adds the number of runes in the explosion list to HitCount. A null or empty list leaves
	/// HitCount unchanged.
	/// </summary>
	void BombsTotalDamage()
	{
		if(bombsExplosionList == null)
			return;
		
		
		if (bombsExplosionList.Count > 0)
		{
			puzzleManager.HitCount += bombsExplosionList.Count; 
		}
	}
}
