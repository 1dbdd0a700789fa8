/*
 * Drives the first puzzle tutorial as three FiniteStateMachine.EmptyState states that share the
 * PuzzleTutorialManager passed in as client and the helpers on
 * TurnManager.Singleton.tutorialUtility. The start state hides the player and enemy anchors,
 * disables the pause button collider, lays out a scripted board through PuzzleTutorial1Data and
 * opens the first dialog. The start state and Tutorial_00001_01 each play a drag hint and accept a
 * drag only if it covers exactly the required cells in order. The last state highlights the wild
 * rune on a timer and opens a closing dialog whose callback moves the machine to the empty state.
 * On exit it re-enables the rune colliders and clears the tutorial flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Tutorial_00001
{
	/// <summary>
	/// First drag step: builds the scripted board, then waits for the player to trace the first
	/// required path.
	/// </summary>
	public class Tutorial_00001_Start : FiniteStateMachine.EmptyState
	{
		private PuzzleTutorialManager		myTutorial;
		private UITutorialDialog			myDialog;
		private PuzzleTutorial1Data			tutorialData;

		/// <summary>
		/// Set by an accepted GUI click; OnMouseEvent only checks the drag while this is true.
		/// </summary>
		private bool						IsDragClick;
		/// <summary>
		/// Keeps the opening dialog from being reopened on every ExecuteState call.
		/// </summary>
		private bool						IsStartDialog;

		/// <summary>
		/// Passed to the opening dialog, so the required paths and the drag hint are prepared from
		/// that callback rather than in StartState.
		/// </summary>
		private void CallBackStartDialog()
		{
			TurnManager.Singleton.tutorialUtility.SettingUserWays();
			TurnManager.Singleton.tutorialUtility.InitDragAnimation();
		}

		public override void StartState(object client)
		{
			// These run before the client check, so the anchors are hidden and the pause collider
			// is disabled even if StartState returns early below.
			GameObject.Find("PlayerAnchor").SetActive(false);
			GameObject.Find("EnemyAnchor").SetActive(false);
			GameObject.Find("button_Pause").GetComponent<BoxCollider>().enabled = false;
			
			
			// Each early return below leaves the later fields unset and skips the whole board
			// setup if either the manager or the dialog is missing.
			myTutorial = client as PuzzleTutorialManager;
			
			if(myTutorial == null)
			{
				ZENTATROLogger.Log("PuzzleTutorialManager is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			// PassedTime restarts at zero here, and the drag animation in ExecuteState is driven
			// by it.
			myTutorial.PassedTime = 0;
			
			myDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
			
			if(myDialog == null)
			{
				ZENTATROLogger.Log("UITutorialDialog is Null", ZENTATROLogger.LEVEL.ERROR);
				return;
			}
			
			tutorialData = new PuzzleTutorial1Data(TurnManager.Singleton.tutorialUtility);
			
			// The board, required paths, enemy path, refill runes and wild rune are set up in this
			// order on the shared tutorial utility.
			tutorialData.StartBoard();
			tutorialData.UserMustBeWays();
			tutorialData.EnemyWay();
			tutorialData.RefillSettingRunes();
			tutorialData.CreateWildRune();
			// Stays true until Tutorial_00001_02.EndState clears it.
			TurnManager.Singleton.tutorialUtility.DontMakeWildRune = true;
			IsStartDialog = false;
		}
		
		public override void ExecuteState(object client)
		{
			if(TurnManager.Singleton == null)
				return;

			// The dialog waits until TurnManager reports that the tutorial has started, then opens
			// once with two text keys and a matching flag array.
			if(TurnManager.Singleton.IsStartingTutorial && !IsStartDialog)
			{
				myDialog.Open(new string[] {"TUTORIAL_EQUEST_00001_01", "TUTORIAL_EQUEST_00001_02"}, new bool[] {true, false}
							  , UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog, true, false);
				IsStartDialog = true;
			}

			TurnManager.Singleton.tutorialUtility.PlayDragAnimation(myTutorial.PassedTime);
		}
		
		public override bool OnGUIEvent(object client, object param, object sender)
		{			
			// A click is refused while isEnableClick is false; on acceptance the drag hint moves
			// to CLICK and the mouse-up check is armed.
			if(!TurnManager.Singleton.tutorialUtility.isEnableClick)
				return false;
			
			TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.CLICK;
			
			IsDragClick = true;
			
			return true;
		}
		
		public override bool OnMouseEvent(object client, EventType param)
		{
			
			// Mouse events other than MouseUp, and a MouseUp with no accepted click before it,
			// return false without any check.
			if(param == EventType.MouseUp && IsDragClick)
			{
				// Rebuilds the expected path as RuneInfo values from the current entry of
				// setUserWayList, casting each coordinate to int before GetRuneInfo.
				int arraySize = TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex].Count;
				List<PuzzleManager.RuneInfo> chk_hitObj = new List<PuzzleManager.RuneInfo>();
				
				for(int i = 0  ; i < arraySize  ; ++i)
				{
					int xIndex = (int)TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex][i].x;
					int yIndex = (int)TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex][i].y;
					PuzzleManager.RuneInfo info = TurnManager.Singleton.PuzzleManager.GetRuneInfo(xIndex, yIndex);
					chk_hitObj.Add(info);
				};
				
				// SequenceEqual needs the same count and the same order under RuneInfoComparer.
				// For a required path (0,0),(1,0),(2,0), a drag over those cells in reverse, or
				// one that stops after two cells, fails here, disarms the click and sets
				// CANCLECLICK.
				if(!chk_hitObj.SequenceEqual(TurnManager.Singleton.PuzzleManager.hitObj, new PuzzleManager.RuneInfoComparer()))
				{
					IsDragClick = false;
					TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.CANCLECLICK;	
					return false;
				}
				
				// Only a matching drag reaches this point; it logs the first-connect analytics
				// event and sets the drag state to END.
				AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] {"FirstConnect"});
				TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.END;				
				return true;
			}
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
	/// Second drag step: uses the same drag check as the start state, but prepares the required
	/// paths and the hint directly in StartState, with no dialog.
	/// </summary>
	public class Tutorial_00001_01 : FiniteStateMachine.EmptyState
	{
		private PuzzleTutorialManager		myTutorial;
		
		private bool						IsDragClick;
		private UITutorialDialog			myDialog;
		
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
			
			// Paths and hint are reset here, and IsDragClick is cleared so the mouse-up check
			// waits for a new accepted click.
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
				
				// A match here logs the second-connect event instead of the first.
				AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] {"SecondConnect"});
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
	/// Final step: there is no drag; the wild rune is highlighted and a closing dialog is shown on
	/// a timer.
	/// </summary>
	public class Tutorial_00001_02 : FiniteStateMachine.EmptyState
	{
		private PuzzleTutorialManager		myTutorial;
		private UITutorialDialog			myDialog;

		private bool						IsHighLightWindRune;
		private bool						IsDialogOpened;

		/// <summary>
		/// Runs from the closing dialog: removes the highlight, moves the machine to the empty
		/// state and logs the tap event.
		/// </summary>
		private void CallBackStartDialog()
		{
			TurnManager.Singleton.tutorialUtility.CancleHighLight();
				
			FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);
			AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] {"MCRunesTap"});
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

			// The flag is set before OnCreateEventRune, so that call already sees it.
			TurnManager.Singleton.tutorialUtility.IsWildRuneSetting = true;
			TurnManager.Singleton.PuzzleManager.OnCreateEventRune();
			IsDialogOpened = false;
		}
		
		public override void ExecuteState(object client)
		{
			if (TurnManager.Singleton == null)
				return;
		
			// Both timers count from the PassedTime reset in StartState. At 1 the highlight fires
			// once and at 2.5 the dialog opens once. The dialog is looked up only at that point,
			// and if it is missing the state logs and tries again on the next call, because
			// IsDialogOpened stays false.
			if(myTutorial.PassedTime >= 1 && !IsHighLightWindRune)
			{
				TurnManager.Singleton.tutorialUtility.HighLightWildRune();
				IsHighLightWindRune = true;
			}

			if(myTutorial.PassedTime >= 2.5f && !IsDialogOpened)
			{
				myDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
				
				if(myDialog == null)
				{
					ZENTATROLogger.Log("UITutorialDialog is Null", ZENTATROLogger.LEVEL.ERROR);
					return;
				}

				myDialog.Open(new string[] {"TUTORIAL_EQUEST_00001_03"}, new bool[] {true}, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog);
				IsDialogOpened = true;
			}
		}
		
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// Both input handlers return false for every event.
			return false;
		}
		
		public override bool OnMouseEvent(object client, EventType param)
		{
			return false;
		}

		public override void EndState(object client)
		{
			myTutorial = null;
			
			// On exit the rune colliders are re-enabled, the tutorial is marked finished, and the
			// DontMakeWildRune flag set by the start state is cleared.
			TurnManager.Singleton.tutorialUtility.EnableColliderInRunes();
			TurnManager.Singleton.tutorialUtility.IsFinishedTutorial = true;
			TurnManager.Singleton.tutorialUtility.DontMakeWildRune = false;
		}
		
	}
}
