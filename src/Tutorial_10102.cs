/*
 * Two finite-state-machine states script a puzzle tutorial step in which the player first traces a
 * fixed drag path and then uses a member skill. The start state disables the pause button's
 * collider and builds a scripted board through PuzzleTutorial3Data. Once TurnManager reports that
 * the tutorial has started, it opens an intro dialog, and that dialog's callback loads the
 * player's drag paths and starts the drag hint animation. Mouse input then decides whether a drag
 * matches the scripted path. The second state highlights the first member's skill button, waits
 * for the skill to be used and to finish, and then opens a closing dialog whose callback puts the
 * machine into the empty state. Both states work through the client PuzzleTutorialManager's
 * PassedTime and the flags on TurnManager.Singleton.tutorialUtility.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using FiniteStateMachine;

public class Tutorial_10102
{
	/// <summary>
	/// Opening state: it sets up the scripted board and checks each finished drag against the
	/// expected path.
	/// </summary>
	public class Tutorial_10102_Start : EmptyState
	{
		PuzzleTutorialManager myTutorial = null;
		UITutorialDialog myDialog = null;
		PuzzleTutorial3Data tutorialData = null;
		/// <summary>
		/// Set when a GUI event is accepted while the utility allows clicks. The mouse-up check
		/// below only runs while this is true.
		/// </summary>
		bool IsDragClick = false;
		/// <summary>
		/// ExecuteState runs on every update, so this flag makes sure the intro dialog opens only
		/// once.
		/// </summary>
		bool IsStartDialog = false;		
		public override void StartState (object client)
		{
			// The pause button is disabled before the client check, so it stays disabled even when
			// setup returns early.
			BoxCollider pauseButton = GameObject.Find("button_Pause").GetComponent<BoxCollider>();
			pauseButton.enabled = false;
			myTutorial = client as PuzzleTutorialManager;
			if(myTutorial == null)
			{
				ZENTATROLogger.Log("PuzzleTutorialManager is Null", ZENTATROLogger.LEVEL.WARNING);
				return;
			}
			myTutorial.PassedTime = 0;			
			myDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
			if(myDialog == null)
			{
				ZENTATROLogger.Log("UITutorialDialog is Null", ZENTATROLogger.LEVEL.WARNING);
				return;
			}				
			// The board data is built on the shared tutorial utility. The two flags set afterwards
			// stay on that utility after this state ends, and the second state's EndState clears
			// IsSkillFullCharging.
			tutorialData = new PuzzleTutorial3Data(TurnManager.Singleton.tutorialUtility);
			tutorialData.StartBoard();
			tutorialData.UserMustBeWays();
			tutorialData.EnemyWay();
			tutorialData.RefillSettingRunes();
			tutorialData.CreateWildRune();
			tutorialData.BombOrder();			
			TurnManager.Singleton.tutorialUtility.IsWildRuneSetting = true;
			TurnManager.Singleton.tutorialUtility.IsSkillFullCharging = true;
			IsStartDialog = false;
		}
		public override void ExecuteState (object client)
		{			
			if(TurnManager.Singleton == null)
				return;
			// The intro dialog waits until TurnManager reports IsStartingTutorial.
			if(TurnManager.Singleton.IsStartingTutorial && !IsStartDialog)
			{				
				myDialog.Open(new string[] { "TUTORIAL_EQUEST_00003_01" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog, true, false);				
				IsStartDialog = true;
			}			
			// The hint animation is driven by the elapsed PassedTime, which StartState resets to
			// 0.
			TurnManager.Singleton.tutorialUtility.PlayDragAnimation(myTutorial.PassedTime);
		}
		/// <summary>
		/// A GUI event is consumed only while the utility allows clicks. In that case the next drag
		/// state becomes CLICK and the drag is armed for the mouse-up check.
		/// </summary>
		public override bool OnGUIEvent (object client, object param, object sender)
		{			
			if(TurnManager.Singleton.tutorialUtility.isEnableClick)
			{
				TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.CLICK;
				IsDragClick = true;
				return true;
			}
			return false;
		}
		public override bool OnMouseEvent (object client, EventType param)
		{						
			if(param == EventType.MouseUp)
			{
				if(IsDragClick)
				{
					// The path's length and its positions both come from the list at CurUserWayIndex.
					int debugUserWayCount = TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex].Count;
					List<PuzzleManager.RuneInfo> debugRuneList = new List<PuzzleManager.RuneInfo>();
					for(int i = 0; i < debugUserWayCount; i++)
					{
						// Path coordinates are cast to int, so any fractional part is truncated
						// before the rune is looked up.
						int posX = (int)TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex][i].x;
						int posY = (int)TurnManager.Singleton.tutorialUtility.setUserWayList[TurnManager.Singleton.tutorialUtility.CurUserWayIndex][i].y;
						PuzzleManager.RuneInfo info = TurnManager.Singleton.PuzzleManager.GetRuneInfo(posX, posY);
						debugRuneList.Add(info);						
					}
					// The runes on the path are compared in order with the runes the player hit,
					// using RuneInfoComparer. For example, a 3-step path matches only if hitObj
					// holds those same 3 runes in the same order. A reversed order or a fourth
					// rune fails the match.
					if (debugRuneList.SequenceEqual(TurnManager.Singleton.PuzzleManager.hitObj, new PuzzleManager.RuneInfoComparer()))
					{
						TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.END;
						return true; 
					}
					else
					{
						// On a mismatch the drag is disarmed and the state becomes CANCLECLICK, so
						// the player must start a new accepted click before the next check.
						IsDragClick = false;
						TurnManager.Singleton.tutorialUtility.NextDragState = PuzzleTutorialUtility.DragState.CANCLECLICK;	
						return false;			
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Only the references are dropped here. The utility flags set in StartState are left as
		/// they are.
		/// </summary>
		public override void EndState (object client)
		{
			myTutorial = null;
			myDialog = null;
			tutorialData = null;
		}
		/// <summary>
		/// Callback for the intro dialog: it loads the paths the player must trace and then
		/// initialises the hint animation for them.
		/// </summary>
		void CallBackStartDialog()
		{			
			TurnManager.Singleton.tutorialUtility.SettingUserWays();
			TurnManager.Singleton.tutorialUtility.InitDragAnimation();
		}
	}
	/// <summary>
	/// Skill step: it focuses the skill button and ends the tutorial once the skill has been used
	/// and has finished.
	/// </summary>
	public class Tutorial_10102_01 : EmptyState
	{
		PuzzleTutorialManager myTutorial = null;
		UITutorialDialog myDialog = null;
		UITutorialFocus myFocus = null;
		bool IsShowDialog = false;
		bool IsShowDialog2 = false;
		/// <summary>
		/// Set by the first dialog's callback. Until then ExecuteState does nothing.
		/// </summary>
		bool IsFinisedFirstDialog = false;
		public override void StartState (object client)
		{	
			BoxCollider pauseButton = GameObject.Find("button_Pause").GetComponent<BoxCollider>();
			pauseButton.enabled = false;
			myTutorial = client as PuzzleTutorialManager;
			if(myTutorial == null)
			{
				ZENTATROLogger.Log("PuzzleTutorialManager is Null", ZENTATROLogger.LEVEL.WARNING);
				return;
			}
			myTutorial.PassedTime = 0;	
			myDialog = UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog;
			if(myDialog == null)
			{
				ZENTATROLogger.Log("UITutorialDialog is Null", ZENTATROLogger.LEVEL.WARNING);
				return;
			}				
			
			myFocus = UIWindow.GetUIWindowWithName("UITutorialFocus") as UITutorialFocus;
			if(myFocus == null)
			{
				ZENTATROLogger.Log("UITutorialFocus is Null", ZENTATROLogger.LEVEL.WARNING);
				return;
			}
			// Unlike the start state, this dialog opens immediately in StartState.
			myDialog.Open(new string[] { "TUTORIAL_EQUEST_00003_02" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog, true, false);	
			IsShowDialog = false;		
		}
		public override void ExecuteState (object client)
		{
			if(TurnManager.Singleton == null)
				return ;		
			if(IsFinisedFirstDialog)
			{
				// The focus highlight and arrow are closed, and the analytics event is sent, once:
				// when the skill button is first reported as clicked.
				if(TurnManager.Singleton.tutorialUtility.IsClickedSkillButton && !IsShowDialog)
				{
					myFocus.Close();
					UIQuestArrow.CloseArrow();
					IsShowDialog = true;
                    AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] { "Use_Skill" });
				}
				else if(IsShowDialog && !IsShowDialog2 && TurnManager.Singleton.tutorialUtility.IsSkillEnd)
				{
					// Runs only after the click branch has run and the utility reports IsSkillEnd.
					// Here new bool[1] passes a single false entry, while the other dialogs pass
					// true.
					myDialog.Open(new string[] { "TUTORIAL_EQUEST_00003_03" }, new bool[1], UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog2, true, false);
					IsShowDialog2 = true;
				}
			}
		}
		public override bool OnGUIEvent (object client, object param, object sender)
		{		
			// Every GUI event is reported as handled while this state is active.
			return true;
		}
		public override bool OnMouseEvent (object client, EventType param)
		{						
			if(param == EventType.MouseUp)
			{
				// Every mouse-up is reported as handled as well. Other mouse events are not.
				return true;
			}
			return false;
		}
		public override void EndState (object client)
		{
			myTutorial = null;
			myDialog = null;
			myFocus = null;			
			// Leaving this state re-enables the rune colliders, marks the tutorial finished and
			// clears the full-charge flag that the start state set.
			TurnManager.Singleton.tutorialUtility.EnableColliderInRunes();
			TurnManager.Singleton.tutorialUtility.IsFinishedTutorial = true;			
			TurnManager.Singleton.tutorialUtility.IsSkillFullCharging = false;
		}
		void CallBackStartDialog()
		{		
			// Restarts the timer and unlocks ExecuteState. The skill button is then found by its
			// object name and highlighted with both the focus and the arrow.
			myTutorial.PassedTime = 0;
			IsFinisedFirstDialog = true;		
			GameObject button = GameObject.Find("03_Button_FirstMemberSkill");
			UITutorialFocus.ShowFocus(button.transform.position.x, button.transform.position.y);	
			UIQuestArrow.ShowArrow(button.transform.position.x, button.transform.position.y);
		}
		void CallBackStartDialog2()
		{			
			FSMManager.Singleton.SetState(myTutorial, EmptyState.EMPTY_STATE_TYPENAME);
		}	
	}
}
