/*
 * Runs the second puzzle tutorial as five FiniteStateMachine.EmptyState states that share the
 * PuzzleTutorialManager client and TurnManager.Singleton.tutorialUtility. The start state builds a
 * scripted board with PuzzleTutorial2Data and waits for a click on one required rune. It then
 * shows a bomb tooltip for one unit of PassedTime and moves to Tutorial_10101_01. That state opens
 * a dialog and checks a traced drag against the required path; on a match it sets hookingTurn and
 * moves to Tutorial_10101_02, whose dialog callback clears hookingTurn and ends the turn.
 * Tutorial_10101_03 repeats the drag check, and Tutorial_10101_04 highlights the bomb, closes with
 * a dialog that moves to the empty state, and restores normal play on exit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Tutorial_10101
{
	/// <summary>
	/// First step: asks for one click on a specific rune rather than a drag.
	/// </summary>
	public class Tutorial_10101_Start : FiniteStateMachine.EmptyState
	{
		private PuzzleTutorialManager		myTutorial;
		private UITutorialDialog			myDialog;
		private PuzzleTutorial2Data			tutorialData;

		private bool						IsStartDialog;
		/// <summary>
		/// Holds the PassedTime at which the tooltip appeared; ExecuteState measures how long the
		/// tooltip has been shown from this value.
		/// </summary>
		private float						TooltipActiveTime;
		private bool						IsShowTooptip;

		/// <summary>
		/// Called from the opening dialog; it sets up the click hint with the arguments 3, 3.
		/// </summary>
		private void CallBackStartDialog()
		{
			TurnManager.Singleton.tutorialUtility.InitClickAnimation(3, 3);
		}

		public override void StartState(object client)
		{
			// These run even if StartState returns early below.
			GameObject.Find("PlayerAnchor").SetActive(false);
			GameObject.Find("EnemyAnchor").SetActive(false);
			GameObject.Find("button_Pause").GetComponent<BoxCollider>().enabled = false;
			
			myTutorial = client as PuzzleTutorialManager;
			
			if(myTutorial == null)
			{
				ZENTATROLogger.Log("PuzzleTutorialManager is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			myTutorial.PassedTime = 0;
			
			myDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
			
			if(myDialog == null)
			{
				ZENTATROLogger.Log("UITutorialDialog is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			// The board setup runs in a fixed order and adds BombOrder after the wild rune. A
			// missing manager or dialog above skips all of it.
			tutorialData = new PuzzleTutorial2Data(TurnManager.Singleton.tutorialUtility);
			
			tutorialData.StartBoard();
			tutorialData.UserMustBeWays();
			tutorialData.EnemyWay();
			tutorialData.RefillSettingRunes();
			tutorialData.CreateWildRune();
			tutorialData.BombOrder();
			TurnManager.Singleton.tutorialUtility.IsWildRuneSetting = true;
			IsStartDialog = false;
		}
		
		public override void ExecuteState(object client)
		{
			if(TurnManager.Singleton == null)
				return;

			// Opens the single-key dialog once, after TurnManager reports that the tutorial has
			// started.
			if(TurnManager.Singleton.IsStartingTutorial && !IsStartDialog)
			{
				myDialog.Open(new string[] {"TUTORIAL_EQUEST_00002_01"}, new bool[] {true}, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog);
				IsStartDialog = true;
			}
			
			// The click hint runs on every call, whether or not the dialog has closed.
			TurnManager.Singleton.tutorialUtility.PlayClickAnimation(myTutorial.PassedTime);

			// Leaves for Tutorial_10101_01 once the tooltip has been up for 1. For example, if the
			// rune was clicked at PassedTime 4.2, the switch happens on the first call at 5.2 or
			// later. Before the click IsShowTooptip is false, so this check never passes.
			if(IsShowTooptip && myTutorial.PassedTime - TooltipActiveTime >= 1)
			{
				TurnManager.Singleton.tutorialUtility.CanCelBombMakeTooltip();
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_10101_01");
			}

		}
		
		public override bool OnGUIEvent(object client, object param, object sender)
		{			
			// A click is accepted only while isselectedRuneClickEnable is true and only if param
			// is the same Rune object as mustBeClickRune; anything else returns false.
			if(TurnManager.Singleton.tutorialUtility.isselectedRuneClickEnable)
			{
				Rune curRune = param as Rune;

				if(curRune == TurnManager.Singleton.tutorialUtility.mustBeClickRune)
				{
					TurnManager.Singleton.tutorialUtility.NextClickState = PuzzleTutorialUtility.ClickState.CLICK;
					// The tooltip uses the same 3, 3 pair as the click hint and a BombData built
					// from BOMB.NORMAL, BOMB_LEVEL.LEVEL1 and the ELEMENTAL rune type. The int
					// casts give back the same enum values.
					TurnManager.Singleton.tutorialUtility.BombMakeTooltip(3, 3, 6, SkillData.RuneType.INVALID, new BombData((BOMB)((int)BOMB.NORMAL), (BOMB_LEVEL)((int)BOMB_LEVEL.LEVEL1), (int)SkillData.RuneType.ELEMENTAL));
					TooltipActiveTime = myTutorial.PassedTime;
					IsShowTooptip = true;
					return true;
				}
			}			
			return false;
		}
		
		public override bool OnMouseEvent(object client, EventType param)
		{
			return false;
		}
		
		public override void EndState(object client)
		{
			myTutorial = null;
			myDialog = null;
			tutorialData = null;	
		}
	}
	
	/// <summary>
	/// Second step: shows a dialog, then asks for a drag along the required path; a match leads to
	/// Tutorial_10101_02.
	/// </summary>
	public class Tutorial_10101_01 : FiniteStateMachine.EmptyState
	{
		private PuzzleTutorialManager		myTutorial;
		private UITutorialDialog			myDialog;
		private bool						IsDragClick;
		
		/// <summary>
		/// Called from this state's dialog. Besides preparing the paths and the drag hint, it
		/// passes setBombData the same bomb arguments that the start state's tooltip used.
		/// </summary>
		private void CallBackStartDialog()
		{
			TurnManager.Singleton.tutorialUtility.SettingUserWays();
			TurnManager.Singleton.tutorialUtility.InitDragAnimation();
			TurnManager.Singleton.tutorialUtility.setBombData((int)SkillData.RuneType.ELEMENTAL, SkillData.RuneType.INVALID
			                                                  ,new BombData((BOMB)((int)BOMB.NORMAL), (BOMB_LEVEL)((int)BOMB_LEVEL.LEVEL1), (int)SkillData.RuneType.ELEMENTAL));
		}
		
		public override void StartState(object client)
		{
			myTutorial = client as PuzzleTutorialManager;
			
			if(myTutorial == null)
			{
				ZENTATROLogger.Log("PuzzleTutorialManager is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			myTutorial.PassedTime = 0;

			myDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
			
			if(myDialog == null)
			{
				ZENTATROLogger.Log("UITutorialDialog is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			// The dialog opens straight from StartState instead of waiting in ExecuteState.
			myDialog.Open(new string[] {"TUTORIAL_EQUEST_00002_2"}, new bool[] {false}, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog);
		}
		
		public override void ExecuteState(object client)
		{
			if(TurnManager.Singleton == null)
				return;

			TurnManager.Singleton.tutorialUtility.PlayDragAnimation(myTutorial.PassedTime);

			// Polls the drag state on each call. OnMouseEvent sets END on a matching drag, so the
			// switch happens on the next ExecuteState, with hookingTurn set first.
			if(TurnManager.Singleton.tutorialUtility.NextDragState == PuzzleTutorialUtility.DragState.END)
			{
				TurnManager.Singleton.tutorialUtility.hookingTurn = true;
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_10101_02");
			}
		}
		
		public override bool OnGUIEvent(object client, object param, object sender)
		{			
			// Accepts a GUI click only while isEnableClick is true; it moves the hint to CLICK and
			// arms the mouse-up check.
			if(TurnManager.Singleton.tutorialUtility.isEnableClick)
			{
				TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.CLICK;
				
				IsDragClick = true;
				
				return true;
			}
			return false;
		}
		
		public override bool OnMouseEvent(object client, EventType param)
		{
			
			// On an armed MouseUp the traced path must equal the required one in count and order
			// under RuneInfoComparer. A mismatch disarms the click and sets CANCLECLICK; a match
			// sets END.
			if(param == EventType.MouseUp && IsDragClick)
			{
				int arraySize = TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex].Count;
				List<PuzzleManager.RuneInfo> chk_hitObj = new List<PuzzleManager.RuneInfo>();
				
				for(int i = 0  ; i < arraySize  ; ++i)
				{
					// The path's length and its cells both come from the list at CurUserWayIndex.
					int xIndex = (int)TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex][i].x;
					int yIndex = (int)TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex][i].y;
					PuzzleManager.RuneInfo info = TurnManager.Singleton.PuzzleManager.GetRuneInfo(xIndex, yIndex);
					chk_hitObj.Add(info);
				};
				
				if(!chk_hitObj.SequenceEqual(TurnManager.Singleton.PuzzleManager.hitObj, new PuzzleManager.RuneInfoComparer()))
				{
					IsDragClick = false;
					TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.CANCLECLICK;	
					return false;
				}
				
				// No analytics event is sent on a match.
				TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.END;
				return true;
			}
			return false;
		}
		
		public override void EndState(object client)
		{
			myTutorial = null;
			myDialog = null;
		}
	}
	
	/// <summary>
	/// Third step: waits, highlights the bomb, then shows a dialog whose callback ends the turn.
	/// </summary>
	public class Tutorial_10101_02 : FiniteStateMachine.EmptyState
	{
		private PuzzleTutorialManager		myTutorial;
		private UITutorialDialog			myDialog;
		
		private bool						IsHighLightBomb;
		private bool						IsDialogOpened;
		
		/// <summary>
		/// Clears the highlight and the hookingTurn flag set by Tutorial_10101_01, then calls
		/// TurnOver(false); this state never switches states itself.
		/// </summary>
		private void CallBackStartDialog()
		{
			TurnManager.Singleton.tutorialUtility.CancleHighLight();
			TurnManager.Singleton.tutorialUtility.hookingTurn = false;
			
			TurnManager.Singleton.PuzzleManager.TurnOver(false);			
		}
		
		public override void StartState(object client)
		{
			myTutorial = client as PuzzleTutorialManager;
			
			if(myTutorial == null)
			{
				ZENTATROLogger.Log("PuzzleTutorialManager is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			myTutorial.PassedTime = 0;
			
			myDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
			
			if(myDialog == null)
			{
				ZENTATROLogger.Log("UITutorialDialog is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
		}
		
		public override void ExecuteState(object client)
		{
			if(TurnManager.Singleton == null)
				return;
			
			// At PassedTime 1 the bomb is highlighted once, and at 2.5 the dialog opens once.
			if(myTutorial.PassedTime >= 1 && !IsHighLightBomb)
			{
				TurnManager.Singleton.tutorialUtility.HighLightBomb();
				IsHighLightBomb = true;
			}
			
			if(myTutorial.PassedTime >= 2.5f && !IsDialogOpened)
			{
				myDialog.Open(new string[] {"TUTORIAL_EQUEST_00002_3"}, new bool[] {true}, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog);
				IsDialogOpened = true;
			}
		}
		
		/// <summary>
		/// Returns true for every GUI event, which is the value the drag states return for an
		/// accepted click.
		/// </summary>
		public override bool OnGUIEvent(object client, object param, object sender)
		{			
			return true;
		}
		
		public override bool OnMouseEvent(object client, EventType param)
		{			
			// MouseUp returns true and other mouse events return false.
			if(param == EventType.MouseUp)
			{
				return true;
			}
			
			return false;
		}
		
		public override void EndState(object client)
		{
			myTutorial = null;			
			myDialog = null;
		}				
	}
	
	/// <summary>
	/// Fourth step: another drag along the required path, with no dialog and with the paths reset
	/// in StartState.
	/// </summary>
	public class Tutorial_10101_03 : FiniteStateMachine.EmptyState
	{
		private PuzzleTutorialManager		myTutorial;
		private bool						IsDragClick;
		
		public override void StartState(object client)
		{		
			myTutorial = client as PuzzleTutorialManager;
			
			if(myTutorial == null)
			{
				ZENTATROLogger.Log("PuzzleTutorialManager is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			myTutorial.PassedTime = 0;

			// The tooltip flag is cleared before the paths and the drag hint are reset, and
			// IsDragClick starts false so only a new accepted click arms the check.
			TurnManager.Singleton.tutorialUtility.IsTooltipShow = false;
			TurnManager.Singleton.tutorialUtility.SettingUserWays();
			TurnManager.Singleton.tutorialUtility.InitDragAnimation();
			IsDragClick = false;
		}
		
		public override void ExecuteState(object client)
		{
			if(TurnManager.Singleton == null)
				return;
			
			TurnManager.Singleton.tutorialUtility.PlayDragAnimation(myTutorial.PassedTime);
		}
		
		public override bool OnGUIEvent(object client, object param, object sender)
		{			
			if(!TurnManager.Singleton.tutorialUtility.isEnableClick)
				return false;
			
			TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.CLICK;
			
			IsDragClick = true;
			
			return true;
		}
		
		public override bool OnMouseEvent(object client, EventType param)
		{
			
			// Uses the same path check as Tutorial_10101_01, but this state only sets the drag
			// state and never switches states itself.
			if(param == EventType.MouseUp && IsDragClick)
			{
				int arraySize = TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex].Count;
				List<PuzzleManager.RuneInfo> chk_hitObj = new List<PuzzleManager.RuneInfo>();
				
				for(int i = 0  ; i < arraySize  ; ++i)
				{
					int xIndex = (int)TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex][i].x;
					int yIndex = (int)TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex][i].y;
					PuzzleManager.RuneInfo info = TurnManager.Singleton.PuzzleManager.GetRuneInfo(xIndex, yIndex);
					chk_hitObj.Add(info);
				};
				
				if(!chk_hitObj.SequenceEqual(TurnManager.Singleton.PuzzleManager.hitObj, new PuzzleManager.RuneInfoComparer()))
				{
					IsDragClick = false;
					TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.CANCLECLICK;	
					return false;
				}
				
				TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.END;
				return true;
			}			
			return false;
		}
		
		public override void EndState(object client)
		{
			myTutorial = null;
		}
	}
	
	/// <summary>
	/// Last step: highlights the bomb and shows a closing dialog on the same 1 and 2.5 timers as
	/// Tutorial_10101_02.
	/// </summary>
	public class Tutorial_10101_04 : FiniteStateMachine.EmptyState
	{
		private PuzzleTutorialManager		myTutorial;
		private UITutorialDialog			myDialog;
		
		private bool						IsHighLightBomb;
		private bool						IsDialogOpened;
		
		/// <summary>
		/// The dialog callback moves the machine to the empty state instead of ending the turn.
		/// </summary>
		private void CallBackStartDialog()
		{
			TurnManager.Singleton.tutorialUtility.CancleHighLight();
			
			FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);
		}
		
		public override void StartState(object client)
		{
			myTutorial = client as PuzzleTutorialManager;
			
			if(myTutorial == null)
			{
				ZENTATROLogger.Log("PuzzleTutorialManager is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			myTutorial.PassedTime = 0;
			
			myDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
			
			if(myDialog == null)
			{
				ZENTATROLogger.Log("UITutorialDialog is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
		}
		
		public override void ExecuteState(object client)
		{
			if(TurnManager.Singleton == null)
				return;
			
			if(myTutorial.PassedTime >= 1 && !IsHighLightBomb)
			{
				TurnManager.Singleton.tutorialUtility.HighLightBomb();
				IsHighLightBomb = true;
			}
			
			if(myTutorial.PassedTime >= 2.5f && !IsDialogOpened)
			{
				myDialog.Open(new string[] {"TUTORIAL_EQUEST_00002_4"}, new bool[] {true}, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog);
				IsDialogOpened = true;
			}
		}
		
		/// <summary>
		/// Both handlers return true for every event, MouseUp or not.
		/// </summary>
		public override bool OnGUIEvent(object client, object param, object sender)
		{			
			return true;
		}
		
		public override bool OnMouseEvent(object client, EventType param)
		{			
			if(param == EventType.MouseUp)
			{
				return true;
			}
			
			return true;
		}
		
		public override void EndState(object client)
		{
			myTutorial = null;			
			myDialog = null;
			
			// On exit the rune colliders are turned back on, IsFinishedTutorial is set, and
			// DontMakeWildRune is cleared.
			TurnManager.Singleton.tutorialUtility.EnableColliderInRunes();
			TurnManager.Singleton.tutorialUtility.IsFinishedTutorial = true;
			TurnManager.Singleton.tutorialUtility.DontMakeWildRune = false;
		}				
	}	
}
