/*
 * Four finite-state-machine states walk the player through pausing and resuming a puzzle. The
 * start state opens an intro dialog once TurnManager reports that the tutorial has started, and
 * the dialog's callback moves to the _01 state. The _01 state waits for PassedTime to reach 0.5,
 * highlights the pause button, and moves on to _02 when the utility reports a pause click. The _02
 * state shows two dialog lines, highlights the pause window's resume button, and moves on to _03
 * when that button is pressed. The _03 state shows a last dialog whose callback enters the empty
 * state. Its EndState marks the tutorial finished. Every transition names its target by the class
 * name through typeof(...).Name.
 */
using UnityEngine;
using FiniteStateMachine;

public class Tutorial_10103
{
	public class Tutorial_10103_Start : EmptyState
	{
		PuzzleTutorialManager myTutorial = null;
		UITutorialDialog myDialog = null;				
		/// <summary>
		/// ExecuteState runs on every update, so this flag keeps the intro dialog from opening more
		/// than once.
		/// </summary>
		bool IsStaringDialog = false;
		public override void StartState (object client)
		{			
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
            // Clears the shared utility's DontMakeBomb flag at the start of this tutorial. This is
            // skipped if either lookup above fails.
            TurnManager.Singleton.tutorialUtility.DontMakeBomb = false;
			IsStaringDialog = false;
		}
		public override void ExecuteState (object client)
		{			
			if(TurnManager.Singleton == null)
				return;
			// The dialog waits until TurnManager reports IsStartingTutorial.
			if(TurnManager.Singleton.IsStartingTutorial && !IsStaringDialog)
			{				
				myDialog.Open(new string[] { "TUTORIAL_EQUEST_00004_01" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog, true, false);				
				IsStaringDialog = true;
			}			
		}
		/// <summary>
		/// This state consumes no GUI or mouse input. Both handlers return false.
		/// </summary>
		public override bool OnGUIEvent (object client, object param, object sender)
		{												
			return false;
		}
		public override bool OnMouseEvent (object client, EventType param)
		{						
			return false;
		}
		public override void EndState (object client)
		{
			myTutorial = null;
			myDialog = null;
		}
		void CallBackStartDialog()
		{				
			// The move to the pause step happens only through this dialog callback.
			FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_10103_01).Name);
		}
	}
	/// <summary>
	/// Pause step: after a short delay it highlights the pause button and waits for the utility to
	/// report a click on it.
	/// </summary>
	public class Tutorial_10103_01 : EmptyState
	{
		PuzzleTutorialManager myTutorial = null;
		UITutorialDialog myDialog = null;
		UITutorialFocus myFocus = null;
		/// <summary>
		/// Keeps the focus highlight and arrow from being shown again on later updates.
		/// </summary>
		bool IsShowFocus = false;
		public override void StartState (object client)
		{			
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
			IsShowFocus = false;
		}
		public override void ExecuteState (object client)
		{
			if(TurnManager.Singleton == null)
				return ;			
			// PassedTime is reset to 0 in StartState, so the highlight appears once it reaches
			// 0.5.
			if(myTutorial.PassedTime >= 0.5f && !IsShowFocus)
			{
				GameObject button = GameObject.Find("button_Pause");
				UITutorialFocus.ShowFocus(button.transform.position.x, button.transform.position.y);	
				UIQuestArrow.ShowArrow(button.transform.position.x, button.transform.position.y);
				IsShowFocus = true;
			}
			// This check does not depend on IsShowFocus. A pause click before the 0.5 mark still
			// moves on, and the close calls then run on a highlight that was never shown.
			if(TurnManager.Singleton.tutorialUtility.IsClickedPauseButton)
			{
				myFocus.Close();
				UIQuestArrow.CloseArrow();
				FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_10103_02).Name);
			}			
		}
		public override bool OnGUIEvent (object client, object param, object sender)
		{	
			return false;
		}
		public override bool OnMouseEvent (object client, EventType param)
		{						
			return false;
		}
		public override void EndState (object client)
		{
			myTutorial = null;
			myDialog = null;
			// The focus window is closed again on exit, so it is closed however the state is left.
			myFocus.Close();
		}
	}
	/// <summary>
	/// Resume step: the pause window is open, and the state waits for its resume button.
	/// </summary>
	public class Tutorial_10103_02 : EmptyState
	{
		PuzzleTutorialManager myTutorial = null;
		UITutorialDialog myDialog = null;
		UITutorialFocus myFocus = null;
		public override void StartState (object client)
		{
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
			// Two dialog lines are queued with the flags true and false. The callback runs when
			// the dialog sequence ends.
			myDialog.Open(new string[] { "TUTORIAL_EQUEST_00004_02", "TUTORIAL_EQUEST_00004_03" }, new bool[] { true, false }, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog, true, false);			
		}
		public override void ExecuteState (object client)
		{
			if(TurnManager.Singleton == null)
				return ;
		}
		public override bool OnGUIEvent (object client, object param, object sender)
		{															
			// Both values are cast with as, so an event whose sender or param has a different type
			// yields null and fails the check below.
			UIPause pauseSender = sender as UIPause;
			UIButton binding = param as UIButton;
			
			// Only the resume button of the pause window moves on to the closing step; any other
			// button is not consumed. Events from windows other than a UIPause are ignored.
			if(pauseSender != null && pauseSender.GetUIButton ("button_Resume") == binding)
			{	
				FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_10103_03).Name);				
				return true;
			}
			return false;
		}
		public override bool OnMouseEvent (object client, EventType param)
		{						
			return false;
		}
		public override void EndState (object client)
		{
			myTutorial = null;
			myDialog = null;
			myFocus.Close();
		}
		void CallBackStartDialog()
		{			
			// Finds the pause window by the name 9_Pause and highlights its resume button. Unlike
			// the pause step, no arrow is shown here.
			UIPause pause = UIWindow.GetUIWindowWithName("9_Pause").GetComponent<UIPause>();		
			GameObject resumeButton = pause.GetUIButton("button_Resume").gameObject;
			UITutorialFocus.ShowFocus(resumeButton.transform.position.x, resumeButton.transform.position.y);				
		}	
	}
	
	/// <summary>
	/// Closing state: it shows a last dialog, then leaves the tutorial state machine.
	/// </summary>
	public class Tutorial_10103_03 : EmptyState
	{
		PuzzleTutorialManager myTutorial = null;
		UITutorialDialog myDialog = null;		
		public override void StartState(object client)
		{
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
			// The dialog's callback is the only way out of this state, because both input handlers
			// return false.
			myDialog.Open(new string[] { "TUTORIAL_EQUEST_00004_04" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_EQUEST, CallBackStartDialog, true, false);		
		}
		public override void ExecuteState(object client)
		{
			if(TurnManager.Singleton == null)
				return ;
		}
		public override bool OnGUIEvent (object client, object param, object sender)
		{						
			return false;
		}
		public override bool OnMouseEvent (object client, EventType param)
		{						
			return false;
		}
		public override void EndState (object client)
		{
			myTutorial = null;
			myDialog = null;
			// The tutorial is marked finished on exit, which happens after the callback switches
			// to the empty state.
			TurnManager.Singleton.tutorialUtility.IsFinishedTutorial = true;
		}		 
		void CallBackStartDialog()
		{						
			// Switching to the empty state runs this state's EndState.
			FSMManager.Singleton.SetState(myTutorial, EmptyState.EMPTY_STATE_TYPENAME);
		}
	}
}
