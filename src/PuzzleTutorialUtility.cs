/*
 * Drives scripted puzzle tutorials. Preset per-stage queues of rune types by cell, wild rune
 * cells, enemy paths, user paths and bomb types are handed out by getter calls that consume
 * entries and move a stage index forward. Two time-driven state machines replay a demonstration: a
 * drag along the current user path and a repeated click on one rune. Each has an Init method that
 * fills a state-to-handler dictionary and a per-frame Play method that takes the current time. The
 * handlers hide the runes that are not involved, move a pointer arrow, feed the puzzle's line
 * drawer and fire the PuzzleManager mouse-down and mouse-up delegates. Other helpers limit which
 * rune colliders accept input, dim runes that are not of a given kind, and place bomb tooltips.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleTutorialUtility
{
	public bool hookingTurn;            // 인게임 퍼즐 이외 튜토 설정 (갈고리)
	public bool IsClickedPauseButton; 	//퍼즐 튜토리얼용
	public bool IsFinishedTutorial; 	//퍼즐 튜토리얼용
	public bool IsClickedSkillButton;
	public bool IsSkillEnd;
	public bool IsSkillFullCharging;

	/// <summary>
	/// One preset cell and the rune type GetRuneType returns for it; the parameterless constructor
	/// gives cell (0,0) with INVALID.
	/// </summary>
	public class SettingRuneInfo
	{
		public int x;
		public int y;
		public SkillData.RuneType runeType;

		public SettingRuneInfo()
		{
			x = 0;
            y = 0;
			runeType = SkillData.RuneType.INVALID;
		}

		public SettingRuneInfo( int _x, int _y, SkillData.RuneType _runeType )
		{
			x = _x;
			y = _y;
			runeType = _runeType;
		}
	}

	// Rune 설정
	public List<SettingRuneInfo>[] setRuneInfoList = null;
	/// <summary>
	/// Stage in setRuneInfoList that GetRuneType reads from; it moves to the next stage when the
	/// current one empties, up to the last slot.
	/// </summary>
	public int CurSetRuneInfoIndex = 0;
	/// <summary>
	/// Only cleared in this class, by GetRuneType once the queued entries run out.
	/// </summary>
	public bool IsRuneSetting = false;

	// WildRune 설정
	public List<Vector2> [] setWildRuneList = null;
	/// <summary>
	/// Cleared by GetWildRunePos when the wild rune queue runs out.
	/// </summary>
	public bool IsWildRuneSetting = false;
	public int CurSetWildRuneIndex = 0;
	public bool DontMakeWildRune = false;
	public bool wildRuneHighlighting = false;
	/// <summary>
	/// One optional state name per enemy-path stage; GetEnemyWays copies it into TurnManager, and
	/// null or empty entries are skipped.
	/// </summary>
	public string[] NextTutorialState = null;

	// EnemyWay 설정
	public List<Vector2>[] setEnemyWayList = null;
	public int CurEnemyWayIndex = 0;
	public bool IsEnemySetting = false;

	// UserWay 설정
	public List<Vector2>[] setUserWayList = null;
	/// <summary>
	/// User path used by the drag demo and SettingUserWays; only EndDrag advances it.
	/// </summary>
	public int CurUserWayIndex = 0;
	public bool isClicked = false;
	/// <summary>
	/// Rune components on the current user path, in path order, built by InitDrag.
	/// </summary>
	private List<Rune> SelectRuneList = null;
	/// <summary>
	/// Time of the last Dragging step; it limits steps to one per 0.1 seconds.
	/// </summary>
	private float DragLastTime = 0;
	/// <summary>
	/// Last time the current drag state's handler ran; PlayDragAnimation waits 0.5 seconds from it
	/// before switching to a delayed state.
	/// </summary>
	private float PlayLastTime = 0;

	private delegate void DragEvent(float _time);
	/// <summary>
	/// Filled by InitDragAnimation and indexed directly by PlayDragAnimation, which is why Play
	/// only runs after Init has set IsInitAnimation.
	/// </summary>
	private Dictionary<DragState, DragEvent> DragDictionary = null;
	public bool isEnableClick = false;
	public LineDraw lineDraw;
	/// <summary>
	/// First rune of the current user path, set by InitDrag.
	/// </summary>
	public Rune mustBeSelectRune;

	/// <summary>
	/// Handlers ask for a transition by writing NextDragState; PlayDragAnimation decides when
	/// CurDragState follows it.
	/// </summary>
	private DragState CurDragState;
	public DragState NextDragState;

	public enum DragState
	{
		INIT,		// 초기화
		RECOVER,	// 처음으로 되돌리기
		DRAGGING,	// 드레그중
		CLICK, 		// 클릭상태
		CANCLECLICK, // 클릭취소 상태
		END			// 끝
	}

	/// <summary>
	/// Set by InitDragAnimation and cleared by EndDrag; while it is false PlayDragAnimation does
	/// nothing.
	/// </summary>
	bool IsInitAnimation;

	// 루마니아팀 튜토리얼
	public bool DontMakeBomb = true; 
									// true : 정상패턴진행, 폭탄 만들지 않음
									// false : 튜토용, 폭탄 만들기 작동
	public List<BOMB_TYPE> setBombTypeList = null;
	public bool IsTooltipShow = false;
	/// <summary>
	/// Set by setBombData and read by BombTooltip.
	/// </summary>
	private BombData BombTooltipData;	// 툴팁창에 나올 폭탄 정보들

	/// <summary>
	/// Allocates ten stage slots for each per-stage queue and fills each slot with an empty list,
	/// so stage indexes 0 to 9 never point at null. NextTutorialState starts with every entry null.
	/// </summary>
	public PuzzleTutorialUtility()
	{
		if( setRuneInfoList == null )
		{
			setRuneInfoList = new List<SettingRuneInfo>[10];
		}

		for( int i=0; i<setRuneInfoList.Length; i++ )
		{
			setRuneInfoList[i] = new List<SettingRuneInfo>();
		}

		if( setWildRuneList == null )
		{
			setWildRuneList = new List<Vector2>[10];
		}

		for( int i=0; i<setWildRuneList.Length; i++ )
		{
			setWildRuneList[i] = new List<Vector2>();
		}

		if( setEnemyWayList == null )
		{
			setEnemyWayList = new List<Vector2>[10];
		}

		for( int i=0; i<setEnemyWayList.Length; i++ )
		{
			setEnemyWayList[i] = new List<Vector2>();
		}

		if( setUserWayList == null )
		{
			setUserWayList = new List<Vector2>[10];
		}

		for( int i=0; i<setUserWayList.Length; i++ )
		{
			setUserWayList[i] = new List<Vector2>();
		}

		if( NextTutorialState == null )
		{
			NextTutorialState = new string[10];
		}

		for( int i=0; i<NextTutorialState.Length; i++ )
		{
			NextTutorialState[i] = null;
		}

		if( setBombTypeList == null )
		{
			setBombTypeList = new List<BOMB_TYPE>();
		}

		hookingTurn = false;
		IsClickedPauseButton = false;
		IsFinishedTutorial = false;
		IsClickedSkillButton = false;
		IsSkillEnd = false;
		IsSkillFullCharging = false;
	}

	/// <summary>
	/// Must run before PlayDragAnimation. It registers the six handlers, starts both states at INIT
	/// and resets the timers, the click flags and the path position.
	/// </summary>
	public void InitDragAnimation()
	{
		if( DragDictionary == null )
		{
			DragDictionary = new Dictionary<DragState, DragEvent>();
		}

		DragDictionary[ DragState.INIT ] = InitDrag;
		DragDictionary[ DragState.RECOVER ] = RecoverDrag;
		DragDictionary[ DragState.DRAGGING ] = Dragging;
		DragDictionary[ DragState.CLICK ] = RuneClicked;
		DragDictionary[ DragState.CANCLECLICK ] = RuneCancleClick;
		DragDictionary[ DragState.END ] = EndDrag;

		CurDragState = DragState.INIT;
		NextDragState = DragState.INIT;

		DragLastTime = 0;
		PlayLastTime = 0;
		isEnableClick = false;
		isClicked = false;
		IsInitAnimation = true;
		ClickTime = 0;
		CurRuneOnPoint = 0;
	}

	/// <summary>
	/// Called each frame with the current time. CLICK, INIT, END and CANCLECLICK take effect at
	/// once and their handler runs on every call. RECOVER and DRAGGING run only while they match
	/// the current state, and each run stamps PlayLastTime. A different pending state waits until
	/// 0.5 seconds after that stamp. Example: Dragging runs at 3.0 and asks for RECOVER; a call at
	/// 3.2 changes nothing, a call at 3.5 switches the state, and RecoverDrag runs on the next
	/// call.
	/// </summary>
	public void PlayDragAnimation( float _time )
	{
		if( !IsInitAnimation )
			return;

		if( NextDragState == DragState.CLICK 
		    || NextDragState == DragState.INIT 
				|| NextDragState == DragState.END
				|| NextDragState == DragState.CANCLECLICK )
		{
			CurDragState = NextDragState;
			DragDictionary[ CurDragState ].Invoke( _time );
		}
		else
		{
			if( CurDragState == NextDragState )
			{
				DragDictionary[ CurDragState ].Invoke( _time );
				PlayLastTime = _time;
			}
			else
			{
				if( (_time - PlayLastTime) >= 0.5f )
				{
					CurDragState = NextDragState;
				}
			}
		}
	}

	/// <summary>
	/// Builds SelectRuneList from the current user path's grid coordinates. The path needs at least
	/// one point, because SelectRuneList[0] is read afterwards. It then asks for DRAGGING, so it
	/// does its work once per Init.
	/// </summary>
	private void InitDrag( float _time )
	{
		if( TurnManager.Singleton == null )
			return;

		// 클릭 대기중
		SelectRuneList = new List<Rune>();
		isEnableClick = false;
		isClicked = false;
		lineDraw = TurnManager.Singleton.PuzzleManager.LineDraw;
		

		for( int i=0; i<setUserWayList[CurUserWayIndex].Count; i++ )
		{
			// Path points are stored as Vector2, so the coordinates are truncated to ints before
			// the grid lookup.
			int x = (int)setUserWayList[CurUserWayIndex][i].x;
			int y = (int)setUserWayList[CurUserWayIndex][i].y;

			Rune itemRune = TurnManager.Singleton.PuzzleManager.GetRuneInfo(x,y).RuneComp;
			SelectRuneList.Add( itemRune );
		}

		mustBeSelectRune = SelectRuneList[0];
		CurRuneOnPoint = 0;

		NextDragState = DragState.DRAGGING;
	}		

	/// <summary>
	/// Puts the demo back to the start of the path. It cancels the selection on each path rune,
	/// clears the line, resets the hit type, fires the mouse-up delegate and unblocks selection. It
	/// then closes the arrow, which makes the next Dragging step start the replay again, and from
	/// this point lets the player click.
	/// </summary>
	private void RecoverDrag( float _time )
	{
		DragLastTime = 0;
		CurRuneOnPoint = 0;

		for( int i=0; i<SelectRuneList.Count; i++ )
		{
			Rune itemRune = SelectRuneList[i];
			itemRune.SetCancel();
		}
		
		lineDraw.Delete();

		TurnManager.Singleton.PuzzleManager.HitRuneType = (int)SkillData.RuneType.INVALID;

		if( TurnManager.Singleton.PuzzleManager.OnMouseUpEventDelegate != null )
			TurnManager.Singleton.PuzzleManager.OnMouseUpEventDelegate();
	
		TurnManager.Singleton.PuzzleManager.SetSelectBlock( false );

		NextDragState = DragState.DRAGGING;

		UIPuzzleTutorialArrow.CloseArrow();
		
		if( !isEnableClick )
			isEnableClick = true;
	}

	/// <summary>
	/// Advances the demo by at most one step per 0.1 seconds. Example with a three-rune path: the
	/// first step opens the arrow, the next steps add runes 0, 1 and 2, and the step after that
	/// finds CurRuneOnPoint equal to 3 and asks for RECOVER.
	/// </summary>
	private void Dragging( float _time )
	{
		if( _time - DragLastTime >= 0.1f )
		{
			if( SelectRuneList.Count <= CurRuneOnPoint )
			{
				NextDragState = DragState.RECOVER;
				return;
			}

			Rune itemRune = SelectRuneList[ CurRuneOnPoint ];

			// A closed arrow marks the start of a pass, after InitDrag or RecoverDrag. This branch
			// shows the arrow, simulates a touch and hides the runes off the path, without moving
			// CurRuneOnPoint or stamping DragLastTime.
			if( UIPuzzleTutorialArrow.isClose )
			{
				UIPuzzleTutorialArrow.ShowArrow( 
				                                itemRune.gameObject.transform.position.x, 
				                                itemRune.gameObject.transform.position.y );

				// The whole drag uses the first path rune's type as the hit type.
				TurnManager.Singleton.PuzzleManager.HitRuneType = (int)SelectRuneList[0].mRuneType;

				// 터치시작 했을때
				if( TurnManager.Singleton.PuzzleManager.OnMouseDownEventDelegate != null )
					TurnManager.Singleton.PuzzleManager.OnMouseDownEventDelegate();


				SelectWayRunes();
				return;
			}
			else if( UIPuzzleTutorialArrow.isPlaying() )
			{
				return;
			}
			else
			{
				lineDraw.InputLine( itemRune.gameObject.transform.position );
				// The width follows the number of points drawn so far, counting from one.
				lineDraw.SetWidth( CurRuneOnPoint+1 );
				itemRune.SetSelect();

				lineDraw.Draw( false );
				
				UIPuzzleTutorialArrow.TranslateArrow( 
				                                     itemRune.gameObject.transform.position.x, 
				                                     itemRune.gameObject.transform.position.y );

				// Shows the bomb tooltip when the last path rune is added, and only after
				// setBombData has armed it.
				if( IsTooltipShow && (SelectRuneList.Count - 1) == CurRuneOnPoint )
					BombTooltip();

				CurRuneOnPoint++;
			}

			DragLastTime = _time;
		}
	}

	/// <summary>
	/// Runs on every call while the state is CLICK, but isClicked limits the work to the first one.
	/// It resets the path position, records the click time and restarts the line at the first hit
	/// rune, if there is one.
	/// </summary>
	private void RuneClicked( float _time )
	{
		if( isClicked )
			return;

		CurRuneOnPoint = 0;
		ClickTime = _time;

		lineDraw.Delete();

		if( TurnManager.Singleton.PuzzleManager.HitCount > 0 )
			lineDraw.InputLine( TurnManager.Singleton.PuzzleManager.hitObj[0].Rune.transform.position );

		isClicked = true;
		UIPuzzleTutorialArrow.CloseArrow ();
	}

	float ClickTime = 0;
	/// <summary>
	/// Index in SelectRuneList of the next rune the drag demo adds.
	/// </summary>
	int CurRuneOnPoint = 0;
	/// <summary>
	/// Does nothing unless a click was recorded. After more than one second since ClickTime it
	/// clears the click and the line and asks for RECOVER. Example: a click at 10.0 is only
	/// released on the first call after 11.0.
	/// </summary>
	private void RuneCancleClick( float _time )
	{
		if( !isClicked )
			return;
		
		if( _time - ClickTime > 1.0f )
		{
			ClickTime = 0;
			isClicked = false;

			lineDraw.Delete();
			UIPuzzleTutorialArrow.CloseArrow();
			NextDragState = DragState.RECOVER;
		}
	}

	/// <summary>
	/// Stops the drag driver and moves to the next user path, which the next InitDragAnimation will
	/// use.
	/// </summary>
	private void EndDrag( float _time )
	{
		IsInitAnimation = false;
		CurUserWayIndex++;

		UIPuzzleTutorialArrow.CloseArrow();
	}

	/// <summary>
	/// Hides every rune on the board, then shows only the cells of the current user path. Empty
	/// cells are skipped while hiding.
	/// </summary>
	private void SelectWayRunes()
	{
		if( TurnManager.Singleton == null
		   || TurnManager.Singleton.PuzzleManager == null )
			return;

		for( int i=0; i<TurnManager.Singleton.PuzzleManager.GetRuneListArray().Length; i++ )
		{
			for( int j=0; j<TurnManager.Singleton.PuzzleManager.GetRuneList(i).Count; j++ )
			{
				if( TurnManager.Singleton.PuzzleManager.GetRuneInfo( i, j ) == null )
					continue;
				
				TurnManager.Singleton.PuzzleManager.GetRuneInfo( i, j ).RuneComp.SetHide();
			}
		}

		List<Vector2> userWays = setUserWayList[ CurUserWayIndex ];
		int x = 0;
		int y = 0;
		for( int i=0; i<userWays.Count; i++ )
		{
			x = (int)userWays[i].x;
			y = (int)userWays[i].y;

			TurnManager.Singleton.PuzzleManager.GetRuneInfo( x, y ).RuneComp.SetShow();
		}
	}

	/// <summary>
	/// Turns off every rune's collider and then turns on only mustBeClickRune's, so InitClick must
	/// set that rune first.
	/// </summary>
	private void SettingUserClick()
	{
		if( TurnManager.Singleton == null )
			return;

		List<PuzzleManager.RuneInfo>[] runeListArray = TurnManager.Singleton.PuzzleManager.GetRuneListArray();
		for( int i=0; i<runeListArray.Length; i++ )
		{
			for( int j=0; j<runeListArray[i].Count; j++ )
			{
				Rune itemRune = runeListArray[i][j].RuneComp;
				itemRune.EnableBoxCollider( false );
			}
		}

		// 반드시 해야하는 클릭
		mustBeClickRune.EnableBoxCollider( true );
	}



	/// <summary>
	/// Grid cell stored by InitClickAnimation and used by InitClick and SelectClickRunes.
	/// </summary>
	Vector2 SelectedRune = Vector2.zero;
	/// <summary>
	/// Set by RecoverClick after the first simulated release.
	/// </summary>
	public bool isselectedRuneClickEnable = false;
	public Rune mustBeClickRune;
	private delegate void ClickEvent(float _time);
	public enum ClickState
	{
		INIT,		// 초기화
		POINTUP,	// 확인 포인터 업
		POINTDOWN,	// 확인 포인터 다운
		CLICK		// 클릭
	}
	private ClickState CurClickState;
	public ClickState NextClickState;

	bool IsInitClickAnimation = false;
	/// <summary>
	/// Must run before PlayClickAnimation. It stores the target cell, registers the four handlers
	/// and resets the timing; isClicked is shared with the drag demo.
	/// </summary>
	public void InitClickAnimation( int x, int y )
	{
		SelectedRune = new Vector2( x, y );

		if( ClickDictionary == null )
		{
			ClickDictionary = new Dictionary<ClickState, ClickEvent>();
		}

		ClickDictionary[ ClickState.INIT ] = InitClick;
		ClickDictionary[ ClickState.POINTUP ] = RecoverClick;
		ClickDictionary[ ClickState.POINTDOWN ] = Clicked;
		ClickDictionary[ ClickState.CLICK ] = UserRuneClicked;

		CurClickState = ClickState.INIT;
		NextClickState = ClickState.INIT;

		ClickPlayLastTime = 0;
		isClicked = false;
		isselectedRuneClickEnable = false;
		IsInitClickAnimation = true;
	}
	private float ClickPlayLastTime = 0;
	private Dictionary<ClickState, ClickEvent> ClickDictionary = null;
	/// <summary>
	/// Same gating as PlayDragAnimation, but only CLICK and INIT act at once and the delay is one
	/// second. So after INIT, Clicked (a simulated press) and RecoverClick (a release) alternate
	/// about every second until CLICK is set.
	/// </summary>
	public void PlayClickAnimation( float _time )
	{
		if( !IsInitClickAnimation )
			return;

		if( NextClickState == ClickState.CLICK 
		   		|| NextClickState == ClickState.INIT)
		{
			CurClickState = NextClickState;
			ClickDictionary[ CurClickState ].Invoke( _time );
		}
		else
		{
			if( CurClickState == NextClickState )
			{
				ClickDictionary[ CurClickState ].Invoke( _time );
				ClickPlayLastTime = _time;
			}
			else
			{
				if( (_time - ClickPlayLastTime) >= 1.0f )
				{
					CurClickState = NextClickState;
				}
			}
		}
	}

	/// <summary>
	/// Looks up the target rune, limits input to it, and reuses the drag demo's line drawer when
	/// one is already set.
	/// </summary>
	private void InitClick( float _time )
	{
		int x = (int)SelectedRune.x;
		int y = (int)SelectedRune.y;

		mustBeClickRune = TurnManager.Singleton.PuzzleManager.GetRuneInfo(x,y).RuneComp;

		SettingUserClick();

		if( lineDraw == null )
		{
			lineDraw = TurnManager.Singleton.PuzzleManager.LineDraw;
		}

		NextClickState = ClickState.POINTDOWN;
	}

	/// <summary>
	/// Simulated release: it cancels the selection, clears the line, resets the hit type, fires
	/// mouse-up, closes the arrow, lets the player click, and queues the next press.
	/// </summary>
	private void RecoverClick( float _time )
	{
		mustBeClickRune.SetCancel();
		lineDraw.Delete();
		
		TurnManager.Singleton.PuzzleManager.HitRuneType = (int)SkillData.RuneType.INVALID;
		
		if( TurnManager.Singleton.PuzzleManager.OnMouseUpEventDelegate != null )
			TurnManager.Singleton.PuzzleManager.OnMouseUpEventDelegate();

		TurnManager.Singleton.PuzzleManager.SetSelectBlock( false );

		NextClickState = ClickState.POINTDOWN;

		UIQuestArrow.CloseArrow();


		if( !isselectedRuneClickEnable )
			isselectedRuneClickEnable = true;
	}

	/// <summary>
	/// Simulated press on the target rune, with the arrow, the hit type and the mouse-down
	/// delegate, and with every other rune hidden.
	/// </summary>
	private void Clicked( float _time )
	{
		mustBeClickRune.SetSelect();
		lineDraw.InputLine( mustBeClickRune.gameObject.transform.position );

		UIQuestArrow.ShowArrow( 
		                      mustBeClickRune.gameObject.transform.position.x, 
		                      mustBeClickRune.gameObject.transform.position.y );
		
		TurnManager.Singleton.PuzzleManager.HitRuneType = (int)mustBeClickRune.mRuneType;
		
		if( TurnManager.Singleton.PuzzleManager.OnMouseDownEventDelegate != null )
			TurnManager.Singleton.PuzzleManager.OnMouseDownEventDelegate();
		
		SelectClickRunes();
		NextClickState = ClickState.POINTUP;
	}

	/// <summary>
	/// Runs once because of isClicked, and ends the click demo by clearing IsInitClickAnimation.
	/// </summary>
	private void UserRuneClicked( float _time )
	{		
		if( isClicked )
			return;

		lineDraw.Delete();
		
		isClicked = true;

		IsInitClickAnimation = false;

		UIQuestArrow.CloseArrow();
	}

	/// <summary>
	/// Hides every rune, then shows only the rune at SelectedRune.
	/// </summary>
	private void SelectClickRunes()
	{
		if( TurnManager.Singleton == null
		   || TurnManager.Singleton.PuzzleManager == null )
			return;
		
		for( int i=0; i<TurnManager.Singleton.PuzzleManager.GetRuneListArray().Length; i++ )
		{
			for( int j=0; j<TurnManager.Singleton.PuzzleManager.GetRuneList(i).Count; j++ )
			{
				if( TurnManager.Singleton.PuzzleManager.GetRuneInfo( i, j ) == null )
					continue;
				
				TurnManager.Singleton.PuzzleManager.GetRuneInfo( i, j ).RuneComp.SetHide();
			}
		}

		int x =	(int)SelectedRune.x;
		int y = (int)SelectedRune.y;
		
		TurnManager.Singleton.PuzzleManager.GetRuneInfo( x, y ).RuneComp.SetShow();
	}

	/// <summary>
	/// Returns the preset rune type for (_x,_y) in the current stage as an int, or -1 when there is
	/// none, and removes the first matching entry, so duplicate cells are used up one per call.
	/// Example: stage 0 holds only (1,2,A) and stage 1 is empty; GetRuneType(1,2) returns A, stage
	/// 0 empties, the index moves to 1, and since stage 1 is empty IsRuneSetting is cleared.
	/// </summary>
	public int GetRuneType( int _x, int _y )
	{
		if( setRuneInfoList == null )
		{
			return -1;
		}

		if( setRuneInfoList[CurSetRuneInfoIndex].Count <= 0 )
		{
			return -1;
		}

		for( int i=0; i<setRuneInfoList[CurSetRuneInfoIndex].Count; i++ )
		{
			if( setRuneInfoList[CurSetRuneInfoIndex][i].x == _x 
		      && setRuneInfoList[CurSetRuneInfoIndex][i].y == _y )
			{
				SkillData.RuneType runeTypeInSkillData = setRuneInfoList[CurSetRuneInfoIndex][i].runeType;
				setRuneInfoList[CurSetRuneInfoIndex].RemoveAt(i);

				if( setRuneInfoList[ CurSetRuneInfoIndex ].Count <= 0 )
				{
					if( setRuneInfoList.Length - 1 > CurSetRuneInfoIndex )
					{
						CurSetRuneInfoIndex++;
					}
					else
					{
						IsRuneSetting = false;
					}

					if( setRuneInfoList[ CurSetRuneInfoIndex ].Count <= 0 )
					{
						IsRuneSetting = false;
					}
				}

				return (int)runeTypeInSkillData;
			}
		}

		return -1;
	}

	/// <summary>
	/// Removes and returns the oldest wild rune cell of the current stage, and moves to the next
	/// stage when this one empties. An empty stage also returns a zero vector, so by value alone it
	/// cannot be told apart from a queued cell (0,0).
	/// </summary>
	public Vector2 GetWildRunePos()
	{
		if( setWildRuneList == null )
		{
			return new Vector2();
		}

		if( setWildRuneList[ CurSetWildRuneIndex ].Count <= 0 )
		{
			IsWildRuneSetting = false;
			return new Vector2();
		}

		Vector2 item = new Vector2();
		item.x =  setWildRuneList[ CurSetWildRuneIndex ][0].x;
		item.y =  setWildRuneList[ CurSetWildRuneIndex ][0].y;
		setWildRuneList[ CurSetWildRuneIndex ].RemoveAt(0);

		if( setWildRuneList[ CurSetWildRuneIndex ].Count <= 0 )
		{
			if( setWildRuneList.Length - 1 > CurSetWildRuneIndex )
			{
				CurSetWildRuneIndex++;
			}
			else
			{
				IsWildRuneSetting = false;
			}

			if( setWildRuneList[CurSetWildRuneIndex].Count <= 0 )
			{
				IsWildRuneSetting = false;
			}
		}

		return item;
	}

	/// <summary>
	/// Hides every rune that is not a wild rune and records that the highlight is on.
	/// </summary>
	public void HighLightWildRune()
	{
		List<PuzzleManager.RuneInfo>[] items 
			= TurnManager.Singleton.PuzzleManager.GetRuneListArray();

		for (int i=0; i<items.Length; i++)
		{
			for (int j=0; j<items[i].Count; j++)
			{
				if( items[i][j].RuneComp.kindType != Rune.KINDTYPE.WILDRUNE )
				{
					items[i][j].RuneComp.SetHide();
				}
			}
		}
		wildRuneHighlighting = true;
	}

	/// <summary>
	/// Shows every rune and clears both highlight flags, so it undoes either highlight.
	/// </summary>
	public void CancleHighLight()
	{
		List<PuzzleManager.RuneInfo>[] items 
			= TurnManager.Singleton.PuzzleManager.GetRuneListArray();
		
		for (int i=0; i<items.Length; i++)
		{
			for (int j=0; j<items[i].Count; j++)
			{
				items[i][j].RuneComp.SetShow();
			}
		}
		wildRuneHighlighting = false;
		bombHighlighting = false;
	}

	/// <summary>
	/// Turns the current stage's enemy path coordinates into board entries in path order, passes on
	/// the stage's tutorial state name, and moves to the next stage on every call. An empty stage
	/// gives an empty list; without a TurnManager it returns null.
	/// </summary>
	public List<PuzzleManager.RuneInfo> GetEnemyWays()
	{
		if( TurnManager.Singleton == null )
		{
			return null;
		}

		List<PuzzleManager.RuneInfo> item = new List<PuzzleManager.RuneInfo>();
		for( int i=0; i<setEnemyWayList[ CurEnemyWayIndex ].Count; i++ )
		{
			PuzzleManager.RuneInfo dataItem 
				= TurnManager.Singleton.PuzzleManager.GetRuneInfo((int)setEnemyWayList[ CurEnemyWayIndex ][i].x, (int)setEnemyWayList[ CurEnemyWayIndex ][i].y);
			item.Add( dataItem );
		}

		if( !string.IsNullOrEmpty( NextTutorialState[ CurEnemyWayIndex ] ) )
			TurnManager.Singleton.NextTutorialState = NextTutorialState[ CurEnemyWayIndex ];

		if( setEnemyWayList.Length - 1 > CurEnemyWayIndex )
		{
			CurEnemyWayIndex++;
		}
		else
		{
			IsEnemySetting = false;
		}
		
		if( setEnemyWayList[ CurEnemyWayIndex ].Count <= 0 )
		{
			IsEnemySetting = false;
		}

		return item;
	}

	/// <summary>
	/// Limits input to the current user path: every collider is turned off, then the path cells'
	/// colliders are turned back on.
	/// </summary>
	public void SettingUserWays()
	{
		if( TurnManager.Singleton == null )
			return;

		List<PuzzleManager.RuneInfo>[] runeListArray = TurnManager.Singleton.PuzzleManager.GetRuneListArray();
		for( int i=0; i<runeListArray.Length; i++ )
		{
			for( int j=0; j<runeListArray[i].Count; j++ )
			{
				Rune itemRune = runeListArray[i][j].RuneComp;
				itemRune.EnableBoxCollider( false );
			}
		}

		for( int i=0; i<setUserWayList[CurUserWayIndex].Count; i++ )
		{
			int x = (int)setUserWayList[CurUserWayIndex][i].x;
			int y = (int)setUserWayList[CurUserWayIndex][i].y;

			Rune itemRune = runeListArray[x][y].RuneComp;
			itemRune.EnableBoxCollider( true );
		}
	}

	/// <summary>
	/// Turns every rune collider back on and skips empty cells, which undoes SettingUserWays and
	/// SettingUserClick.
	/// </summary>
	public void EnableColliderInRunes()
	{
		List<PuzzleManager.RuneInfo>[] runeListArray = TurnManager.Singleton.PuzzleManager.GetRuneListArray();
		for( int i=0; i<runeListArray.Length; i++ )
		{
			for( int j=0; j<runeListArray[i].Count; j++ )
			{
				if( runeListArray[i][j] == null ||
				   runeListArray[i][j].Rune == null ||
				   runeListArray[i][j].RuneComp == null )
					continue;

				Rune itemRune = runeListArray[i][j].RuneComp;
				itemRune.EnableBoxCollider( true );
			}
		}
	}

	public BOMB_TYPE GetBombType()
	{
		if( setBombTypeList == null )
		{
			return BOMB_TYPE.INVALID;
		}
		
		if( setBombTypeList.Count <= 0 )
		{
			return BOMB_TYPE.INVALID;
		}

		// Bomb types are handed out in the order they were added. INVALID means the list is used up.
		BOMB_TYPE item = setBombTypeList[0];
		setBombTypeList.RemoveAt(0);

		return item;
	}

	/// <summary>
	/// Stores the bomb data and arms the tooltip that Dragging shows on the last path rune.
	/// </summary>
	public void setBombData( int runeCount, SkillData.RuneType runeType, BombData bombData )
	{
		BombTooltipData = bombData;
		IsTooltipShow = true;
	}

	/// <summary>
	/// Places the tooltip at the last path rune and keeps the tooltip's own z. Child 0 is labelled
	/// 1 and child 1 shows the bomb sprite; with yArrowOffset at zero there is no vertical shift.
	/// </summary>
	private void BombTooltip()
	{
		GameObject oBombTooltip = TurnManager.Singleton.PuzzleManager.BOMB_INFO_TOOLTIP;
		
		float yArrowOffset = 0.0f;
		
		Vector3 vPos;
		vPos = new Vector3();

		vPos.x = SelectRuneList[ SelectRuneList.Count-1 ].transform.position.x;
		vPos.y = SelectRuneList[ SelectRuneList.Count-1 ].transform.position.y + yArrowOffset;
		vPos.z = oBombTooltip.transform.position.z;
		
		oBombTooltip.SetActive( true );

		oBombTooltip.transform.position = vPos;

		oBombTooltip.transform.GetChild(0).GetComponent<UILabel>().text = string.Format("{0}", 1);
		oBombTooltip.transform.GetChild(1).GetComponent<UISprite>().spriteName 
			= PuzzleEffectManager.getBombSpriteName( BombTooltipData );
		
	}

	/// <summary>
	/// Places the bomb-making tooltip over grid cell (x,y). It writes runeCount into child 0, the
	/// rune sprite into child 3 and the bomb sprite into child 2.
	/// </summary>
	public void BombMakeTooltip( int x, int y, int runeCount, SkillData.RuneType runeType, BombData bombData )
	{
		GameObject oBombMakeTooltip = TurnManager.Singleton.PuzzleManager.BOMB_MAKE_INFO_TOOLTIP;
		
		List<PuzzleManager.RuneInfo>[] obj = TurnManager.Singleton.PuzzleManager.GetRuneListArray();

		float yArrowOffset = 0.0f;
		
		Vector3 vPos;
		vPos = new Vector3();
		
		vPos.x = obj[x][y].RuneComp.transform.position.x;
		vPos.y = obj[x][y].RuneComp.transform.position.y + yArrowOffset;
		vPos.z = oBombMakeTooltip.transform.position.z;
		
		oBombMakeTooltip.SetActive( true );
		
		oBombMakeTooltip.transform.position = vPos;
		
		oBombMakeTooltip.transform.GetChild(0).GetComponent<UILabel>().text = runeCount.ToString();
		oBombMakeTooltip.transform.GetChild(3).GetComponent<UISprite>().spriteName 
			= PuzzleEffectManager.getRuneSpriteName( runeType );
		oBombMakeTooltip.transform.GetChild(2).GetComponent<UISprite>().spriteName 
			= PuzzleEffectManager.getBombSpriteName( bombData );		
	}

	public void CanCelBombMakeTooltip()
	{
		GameObject oBombMakeTooltip = TurnManager.Singleton.PuzzleManager.BOMB_MAKE_INFO_TOOLTIP;

		oBombMakeTooltip.SetActive( false );
	}

	/// <summary>
	/// Hides every rune that is not a bomb; CancleHighLight reverses this.
	/// </summary>
	public void HighLightBomb()
	{
		List<PuzzleManager.RuneInfo>[] items 
			= TurnManager.Singleton.PuzzleManager.GetRuneListArray();
		
		for (int i=0; i<items.Length; i++)
		{
			for (int j=0; j<items[i].Count; j++)
			{
				if( items[i][j].RuneComp.kindType != Rune.KINDTYPE.BOMB )
				{
					items[i][j].RuneComp.SetHide();
				}
			}
		}
		bombHighlighting = true;
	}
	public bool bombHighlighting = false;
}
