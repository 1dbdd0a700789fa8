/*
 * Runs the hench mixing puzzle on top of PuzzleManager. The player drags chains of matching
 * adjacent runes within a time limit, and each broken rune fills a bar toward two rune goals
 * marked by first_point and second_point. Init must run before Start, which stops with an error
 * unless MyIsInit is set; Init also sets up the bar and loads the two hench models. Timer counts
 * down, then waits for the board to settle, releases the models and ends the game. GameInput
 * builds the chain, and OnlyDeleteBomb pops bombs one at a time, finishing with BarUpdate.
 */
using UnityEngine;
using System.Collections;

public class MixGame : PuzzleManager
{
    public UILabel ShowTime;
    public float MixTimeOut = 20f;
    /// <summary>
    /// Seconds counted so far; ShowTime displays MixTimeOut minus this.
    /// </summary>
    private float time = 0f;
	
	/// <summary>
	/// Full bar width taken from TimeBarBack in Init; bar fill and tick positions scale from it.
	/// </summary>
	private float timebarWidth = 0f;
	
	public UILabel GameResult;
	public UISprite TimeBar;
	public UISprite TimeBarBack;
	
	public GameObject first_point;
	public GameObject second_point;
	
	public BombData mBombData;
	public HenchMixingRateData rateData;
	
	/// <summary>
	/// Broken-rune count at the start of the running bar tween. BarUpdate animates from it, and
	/// ITweenBarCompleteCallBack raises it to nBreakRuneCount.
	/// </summary>
	public int nPreBreakRuneCount = 0;
	public int nBreakRuneCount = 0;
	
	BombSystem bombSystem;
	
	public bool isPause = false;
	/// <summary>
	/// Set by PauseOnlyTime to stop the clock only, while isPause also stops Update from running
	/// the base update.
	/// </summary>
	bool isPauseOnlyTime = false;
	
	public GameObject HenchView;
	public GameObject Hench1;
	public GameObject Hench2;
	
	private Animation HenchViewAni;
	
	private GameObject myLoadedHench1;
	private GameObject myLoadedHench2;
	
	public Camera UICameraForHench;
	
	private GameObject[] myHenchsToMix;
	
	public override IEnumerator Start()
    {
        if(this.MyIsInit == false)
        {
            Debug.LogError(this.GetType().ToString() + "::Start: Hasn't been initialized");
            yield break;
        }

        Init();
        this.CanInput = true;
        time = 0;
		
        StartCoroutine(Timer());
		
		// PlayerAllBombData[0] gets a fresh copy, so GameInput can change its RuneType without
		// touching mBombData.
		if(mBombData != null)
		{
			PlayerAllBombData[0] = new BombData();
			
			PlayerAllBombData[0].BombCondition = mBombData.BombCondition;
			PlayerAllBombData[0].BombKind = mBombData.BombKind;
			PlayerAllBombData[0].BombLevel = mBombData.BombLevel;
			PlayerAllBombData[0].ExplosionType = mBombData.ExplosionType;
			PlayerAllBombData[0].RuneType = mBombData.RuneType;
		}
		
		CurGameKind = GAMEKIND.MIXGAME;
		
		if(GameObject.Find("PuzzleManager").GetComponent<WildRuneSystem>() != null)
		{
			GameObject.Find("PuzzleManager").GetComponent<WildRuneSystem>().Init(1);
		}
    }
	
	void OnDestroy()
	{
		// Removes the line-drawing objects found by name, so they are not left in the scene after
		// this game is destroyed.
		GameObject vectorLine = GameObject.Find("Vector Line");
		if(vectorLine != null)
		{
			DestroyObject(vectorLine);
		}
		
		vectorLine = GameObject.Find("VectorCam");
		if(vectorLine != null)
		{
			DestroyObject(vectorLine);
		}
		vectorLine = null;
	}
	
	/// <summary>
	/// gametime becomes the time limit and defaults to 0. In that case Timer's loop never runs, and
	/// the game ends as soon as the board is idle.
	/// </summary>
	public virtual void Init(string Hench1Id, string Hench2Id, HenchMixingRateData _rateData, BombData _bombdata, int gametime = 0)
    {
		timebarWidth = TimeBarBack.width;
		TimeBar.width = 0;
		
		rateData = _rateData;
		nBreakRuneCount = 0;
		
		mBombData = _bombdata;
		
		if(mBombData == null)
		{
			BOMB_INFO_TOOLTIP = null;
			BOMB_MAKE_INFO_TOOLTIP = null;
		}
		
		MixTimeOut = gametime;
        ShowTime.text = MixTimeOut.ToString();

        this.MyIsInit = true;
        ISGameOver = false;
		
		HenchViewAni = HenchView.GetComponent<Animation>();
		HenchViewAni.enabled = false;
		
		bombSystem = GameObject.Find("PuzzleManager").GetComponent<BombSystem>();
		
		
		// second_point marks the bar's far end, reached at SecondGoalRuneNumber broken runes.
		int width = (int)timebarWidth;
		
		Vector3 TickPos = new Vector3(width, 0, 0);
		second_point.transform.localPosition = TickPos;
			
		// first_point sits at the first goal's share of the bar; e.g. a 300-pixel bar with goals
		// 10 and 30 puts it at 100.
		float eachWidth = rateData.FirstGoalRuneNumber * timebarWidth / rateData.SecondGoalRuneNumber;
		
		Vector3 TickPos2 = new Vector3(eachWidth + TimeBar.width, 0, 0);
		first_point.transform.localPosition = TickPos2;
		
		// The hench models load asynchronously; SpawnHench1 and SpawnHench2 place them.
		StartCoroutine(SettingViewFormulaHench(Hench1Id, Hench2Id));
		
		TimeBar.width = 0;
    }
	
	public void PlayMixGameAnimation()
	{
		HenchViewAni.enabled = true;
		HenchViewAni.Play();
	}
	
	public bool getAnimationPlay()
	{
		return HenchViewAni.isPlaying;	
	}
	
	private void SetViewHench(string Hench1Id, string Hench2Id)
	{
		GameObject henchPrefab = AssetBundleManager.Singleton.Spawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH,Hench1Id);
		
	    GameObject henchPrefab2 = AssetBundleManager.Singleton.Spawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, Hench2Id);
		
		henchPrefab.transform.parent = Hench1.transform;
		henchPrefab2.transform.parent = Hench2.transform;
		
		henchPrefab.transform.localPosition = Vector3.zero;
		henchPrefab2.transform.localPosition = Vector3.zero; 
		
		henchPrefab.transform.localScale = Vector3.one;
		henchPrefab2.transform.localScale = Vector3.one; 
		
		henchPrefab.transform.localRotation = Quaternion.identity;
		henchPrefab2.transform.localRotation = Quaternion.identity; 
		
		NGUITools.SetLayer(Hench1.gameObject, UICameraForHench.gameObject.layer);
		NGUITools.SetLayer(Hench2.gameObject, UICameraForHench.gameObject.layer);

		Hench1.transform.parent.gameObject.SetActive(true);
	}		
	
	private IEnumerator SettingViewFormulaHench(string hench1Id, string Hench2Id)
	{
		bool needToShowNetworkBlockA = false;
		bool needToShowNetworkBlockB = false;
		
		// Both loads start at once, and the network block is shown only if either load reports it
		// needs one. The loop below then polls every 0.1 s until both callbacks have stored their
		// models.
		needToShowNetworkBlockA = AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, hench1Id, SpawnHench1);
		needToShowNetworkBlockB = AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, Hench2Id, SpawnHench2);
		
		if(needToShowNetworkBlockA || needToShowNetworkBlockB)
		{
			UIWindow.OpenNetworkBlock();
		}
		
		while(myLoadedHench1 == null || myLoadedHench2 == null)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		if(needToShowNetworkBlockA || needToShowNetworkBlockB)
		{
			UIWindow.CloseNetworkBlock();
		}
		
		Hench1.transform.parent.gameObject.SetActive(true);
	}
	
	// AssetBundleManager에게 넘길것
	private void SpawnHench1(GameObject loadHench)
	{
		// Parents the loaded model under Hench1 with a reset local transform and moves it to the
		// hench camera's layer. Storing it in myLoadedHench1 releases half of the wait in
		// SettingViewFormulaHench.
		loadHench.transform.parent = Hench1.transform;
		loadHench.transform.localPosition = Vector3.zero;
		loadHench.transform.localScale = Vector3.one; 
		loadHench.transform.localRotation = Quaternion.identity; 
		
		myLoadedHench1 = loadHench;
		
		NGUITools.SetLayer(Hench1.gameObject, UICameraForHench.gameObject.layer);
	}
	
	private void SpawnHench2(GameObject loadHench)
	{
		// Same as SpawnHench1 for the second model; setting myLoadedHench2 satisfies the other
		// half of the wait.
		loadHench.transform.parent = Hench2.transform;
		loadHench.transform.localPosition = Vector3.zero;
		loadHench.transform.localScale = Vector3.one; 
		loadHench.transform.localRotation = Quaternion.identity; 
		
		myLoadedHench2 = loadHench;
		
		NGUITools.SetLayer(Hench2.gameObject, UICameraForHench.gameObject.layer);
	}
	
	private void ResetInfoHench()
	{
		// Returns both loaded models to the asset bundle manager and clears the fields, so a
		// second call despawns nothing.
		if(myLoadedHench1 == null && myLoadedHench2 == null)
		{
			return;
		}
		
		if(myLoadedHench1 != null)
		{
			AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, myLoadedHench1);
			myLoadedHench1 = null;
		}
		
		if(myLoadedHench2 != null)
		{
			AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, myLoadedHench2);
			myLoadedHench2 = null;
		}
	}
	
	
	IEnumerator Timer()
    {
        // The clock advances only after a whole one-second wait in which the game was neither
        // paused nor holding bombs. With MixTimeOut 20, one counted second shows 19. Quit ends
        // this loop at its next check.
        while (time < MixTimeOut && ISGameOver == false)
        {
            yield return new WaitForSeconds(1.0f);

            if (isPause == true || isPauseOnlyTime == true)
            {
                continue;
            }

            if (BombObjList != null && BombObjList.Count > 0)
            {
                continue;
            }
			
            time += 1.0f;

            ShowTime.text = (MixTimeOut - time).ToString();
        }
        
		// Waits for the board to finish its current puzzle state before cleaning up.
		while(CurPuzzleState != PUZZLESTATE.NOTHING)
		{
			yield return new WaitForEndOfFrame();
		}
			
		ResetInfoHench();
		
		if(myHenchsToMix != null)
		{
			for(int i=0; i<myHenchsToMix.Length; i++)
			{
				PathologicalGames.PoolManager.Pools[AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_HENCH)].Despawn(myHenchsToMix[i].transform);
			}
			
			myHenchsToMix = null;
		}
		
		// Once ISGameOver is set, Update stops restoring CanInput, so the false set next stays.
		ISGameOver = true;
		
        CanInput = false;
		this.LineDraw.Delete();
		
		MasterAudio.PlaySound("Win");
    }
	
	public override void Update()
    {
        // Input is re-enabled every frame while the game runs unpaused, and the base update runs
        // only then.
        if (isPause == false && ISGameOver == false)
        {
            CanInput = true;
            base.Update();
        }
    }

    public override void Pause()
    {
        isPause = true;
    }

    public override void Resume()
    {
        isPause = false;
    }

    public void PauseOnlyTime()
    {
        isPauseOnlyTime = true;
    }

    public void ResumeOnlyTime()
    {
        isPauseOnlyTime = false;
    }
	
	public override void Quit()
    {
		// Only flags the end; Timer notices it after its current one-second wait and does the
		// cleanup.
		ISGameOver = true;
    }
    
    public override void MyComputingRune(bool isCom = false)
	{
        base.MyComputingRune(isCom);
	}
	
	public override void MyCreateBomb(bool isCom = false)
	{
		// Needs more than two hits and a positive condition; the count passed is how many times the
		// chain meets the bomb condition, e.g. 7 runes at condition 3 gives 2.
		if (HitCount > 2 && OnCreateBomb != null && mBombData != null && mBombData.BombCondition > 0)
        {
            OnCreateBomb(nUserBombData, hitObj.Count / mBombData.BombCondition, false);
        }
	}
	
	public override IEnumerator OnlyDeleteBomb(bool isCom = false)
	{
		// Bombs are removed last-in first-out, one per call. When none remain, the bomb loop is
		// marked finished and the progress bar is updated.
		if (BombObjList.Count <= 0)
        {
            ByCall = RUNEDROPCALL.LOOP_END;
            CurPuzzleState = PUZZLESTATE.BOMB_LOOP_END;
            BarUpdate();
            yield break;
        }

        yield return StartCoroutine(BombObjList[BombObjList.Count - 1].RuneComp.SetDeleteBomb(true, isCom, true));

        BombObjList.RemoveAt(BombObjList.Count - 1);
        if (OnBombsExplsionEventDelegate != null)
        {
            StartCoroutine(OnBombsExplsionEventDelegate(isCom));
        }

        // Hands control back to rune dropping, flagged as caused by a bomb pop.
        CurPuzzleState = PUZZLESTATE.RUNE_DROP;
		ByCall = RUNEDROPCALL.BOMB_POP_CALL;
	}
	
	public override void Attack(int damageType, bool isCom = false)
	{		
	}
	
	public override void SetRuneCount()
	{
		// Moves positive pending increases into blockCount. Every increaseRune entry is cleared,
		// so zero or negative entries are dropped.
		for (int i = 0; i < increaseRune.Length; ++i)
        {
            if (increaseRune[i] > 0)
            {
                blockCount[i] += increaseRune[i];
            }
            increaseRune[i] = 0;
        }
	}
	
	void BarUpdate()
	{
		// Adds one per chained rune and one per bomb explosion to the cumulative nBreakRuneCount.
		// With hitObj null, nothing is counted, not even the explosions.
		if(hitObj == null)
		{
			return;
		}
		
        for(int i=0; i < hitObj.Count; i++)
		{
			++nBreakRuneCount;
		
		}
		if (bombSystem != null && bombSystem.bombsExplosionList != null)
		{
			for (int i = 0; i < bombSystem.bombsExplosionList.Count; i++)
			{
				++nBreakRuneCount;
			}
		}			

		// With width 300 and second goal 30, going from 5 to 11 broken runes tweens the bar from
		// 50 to 110 over 0.3 s.
		float oriValue = timebarWidth * (float)((float)nPreBreakRuneCount/(float)rateData.SecondGoalRuneNumber);
		float nextValue = timebarWidth * (float)((float)nBreakRuneCount/(float)rateData.SecondGoalRuneNumber);
		
		// iTween calls both callbacks by their string names, so renaming either method breaks the
		// bar.
		iTween.ValueTo(gameObject, iTween.Hash("from", oriValue, "to", nextValue, "time", 0.3f, "onupdatetarget", gameObject, "onupdate", "iTweenBarUpdateCallBack", "oncomplete", "ITweenBarCompleteCallBack", "easetype", iTween.EaseType.linear));
	}
	
    private void iTweenBarUpdateCallBack(float value)
    {
		ZENTATROLogger.Log("value : " + value);
		
		// Clamps at full width, so the bar stays full past the second goal.
		if(value >= TimeBarBack.width)
		{
			value = TimeBarBack.width;
		}
		
        TimeBar.width = (int)value;
    }

    private void ITweenBarCompleteCallBack()
	{
		ZENTATROLogger.Log("Complete");

		nPreBreakRuneCount = nBreakRuneCount;
	}		
	
	public override void SetBlockCount(int type, int count)
	{
		// type is 1-based: type 1 adds to blockCount[0].
		blockCount[type-1] += count;
	}
	
	public override void GameInput(GameObject comInput = null)
	{
		// Compute hit rune 
		Vector3 mouseTouch;

        // A computer move passes a rune object, whose world position becomes a screen point so
        // both paths share the raycast.
        if(comInput == null)
		{
			mouseTouch = Input.mousePosition;
		}
		else
		{
			mouseTouch = Camera.main.WorldToScreenPoint(comInput.transform.position);
		}
		
		Ray ray = Camera.main.ScreenPointToRay (mouseTouch);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, 100))
		{
            // The collider sits two levels below the rune object, which must be tagged Rune.
            if (!hit.transform.parent.parent.tag.Equals("Rune")) return;

			GameObject temp = hit.transform.parent.parent.gameObject;
			Rune tempRune = temp.GetComponent<Rune>();
			
			if(HitCount > 0 )
			{
				if(PlayerAllBombData[0] != null)
				{
					PlayerAllBombData[0].RuneType = tempRune.mRuneType;
				}
				
				if(hitObj.Count <= 0)
				{
					return;
				}
				
				// Rejects a normal rune whose type differs from the chain's first, and any bomb
				// the player lacks permission for.
				if(tempRune.kindType != Rune.KINDTYPE.BOMB &&  tempRune.Type != hitObj[0].RuneComp.Type 
				|| 	(tempRune.kindType == Rune.KINDTYPE.BOMB && tempRune.IsPermission(Rune.PERMISSION.PLAYER) == false))
				{
					return;
				}
			
				// Touching the second-to-last rune backs up: the last rune is cancelled and
				// removed from both lists. The touched rune is now the chain's end, so the
				// duplicate check below returns; e.g. with chain A, B, C, touching B leaves A, B.
				if (HitCount > 1 && temp == hitObj[hitObj.Count - 2].Rune)
				{
					hitObj[hitObj.Count - 1].RuneComp.SetCancel();

					hitObj.RemoveAt(hitObj.Count - 1);
					HitCount--;
                    nLastRuneCount--;
					
					if (hitObj.Count <= 0)
					{
						nLastSelectRune = SkillData.RuneType.INVALID; 
					}

                    RuneObjList[RuneObjList.Count - 1].RuneComp.SetCancel();
					RuneObjList.RemoveAt(RuneObjList.Count - 1);

                    if (nUserBombData != null)
                    {
                        // With no bomb data, a zero condition or too few runes left, the pending bomb is
                        // dropped.
                        int tempBombCreateCount = mBombData == null || mBombData.BombCondition <= 0 ? 0 : nLastRuneCount / mBombData.BombCondition;
                        if (tempBombCreateCount <= 0)
                        {
                            nUserBombData = null;
                        }
                    }

                    LineDraw.BackLine();
					LineDraw.SetWidth(HitCount);
				}

				// Only neighbours of the chain end are accepted, diagonals included, since X and Y
				// may each differ by at most 1.
				if (Mathf.Abs(hitObj[hitObj.Count - 1].RuneComp.PosX - tempRune.PosX) > 1 || Mathf.Abs(hitObj[hitObj.Count - 1].RuneComp.PosY - tempRune.PosY) > 1)
				{
					return;
				}
				
				for(int i=0; i < hitObj.Count; i++)
				{
					if(hitObj[i].Rune == temp)
					{
						return;
					}
				}
			}
			
			else if(HitCount == 0)
			{
				// 와일드룬이거나 폭탄룬일경우 처음 선택 할 수 없다.
				if(	(tempRune.kindType == Rune.KINDTYPE.WILDRUNE
				&& tempRune.IsPermission(Rune.PERMISSION.PLAYER) == true)
				|| tempRune.kindType == Rune.KINDTYPE.BOMB)
				{
					return;
				}
			}
			// Accepts the rune: marks it, extends the drawn line and adds it to both lists.
			tempRune.SetSelect();

			RuneInfo temp2 = new RuneInfo();
			temp2.Rune = temp;
			temp2.RuneComp = tempRune;

			LineDraw.InputLine(temp.transform.position);

            hitObj.Add(temp2);
            RuneObjList.Add(temp2);
			
			HitCount++;

            // The chain's rune type is fixed by its first rune.
            if (nLastSelectRune == SkillData.RuneType.INVALID)
            {
                nLastSelectRune = tempRune.mRuneType;
            }

            nLastRuneCount++;
			
            // Pending bomb data exists only while the chain meets BombCondition, and it carries
            // the chain's rune type.
            if(mBombData != null && nLastRuneCount >= mBombData.BombCondition)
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
			
			HitRuneType = tempRune.Type;
			LineDraw.SetWidth(HitCount);
		}
		
		// The mouse-down delegate and block selection fire once, on the first accepted rune, until
		// IsSetHit is cleared.
		if(IsSetHit == false && HitRuneType != -1)
		{
			IsSetHit = true;
			
			if(OnMouseDownEventDelegate != null)
			{
				OnMouseDownEventDelegate();
			}
		
			SetSelectBlock(true);
		}
	}
	
	public override void MidAttackCalculate (bool isCom = false)
	{
	}
	
	public override void TurnOver(bool _iscom)
	{
		// nothing
	}
}
