/*
 * Nested finite-state-machine states run a scripted arena tutorial, each moved to by passing a
 * string equal to its class name to FSMManager.SetState. Each StartState casts the client to
 * MainTutorialManager and zeroes its PassedTime. ExecuteState then polls that timer to delay a
 * dialog or highlight, and OnGUIEvent moves on when the highlighted control is pressed. The chain
 * runs Start, 01 (stamina label, then ranking button), 02 (rewards checkbox), 03 (HUD back
 * button), 04 (swap button), 05 (challenger checkbox and a two-page dialog), 06 (duel button) and
 * End. End reports the quest to the server and starts the game once its last dialog closes.
 */
using UnityEngine;

public class Tutorial_1505
{
	/// <summary>
	/// Value in seconds; states 02 and 03 compare PassedTime against the same 0.2 written as a
	/// literal.
	/// </summary>
	private const float DELAY_TO_SHOW_DIALOG = 0.2f;
	/// <summary>
	/// Entry state: opens the arena UI, switches to the arena screen and hands over to state 01
	/// before StartState returns.
	/// </summary>
	public class Tutorial_1505_Start : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;
		private bool myHasFocused;
		public override void StartState(object client)
		{
			this.myTutorial = (MainTutorialManager)client;
			this.myTutorial.PassedTime = 0f;
			UIArena.OpenUIForArena();
			ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Arena, null, true);
			FiniteStateMachine.FSMManager.Singleton.SetState(this.myTutorial, "Tutorial_1505_01");
			// Runs after SetState has already started state 01.
			this.myTutorial.IsStartingInterativeTutorial = false;
		}
	}
	public class Tutorial_1505_01 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;
		private bool myFocused;
		private bool myHasShownDialog;
		public override void StartState(object client)
		{
			this.myTutorial = (MainTutorialManager)client;
			this.myTutorial.PassedTime = 0f;
			this.myFocused = false;
			this.myHasShownDialog = true;
		}
		/// <summary>
		/// One-shot: once the focus and dialog are shown, myFocused turns every later tick into a
		/// no-op.
		/// </summary>
		public override void ExecuteState(object client)
		{
			if (this.myFocused)
			{
				return;
			}
			// If the arena window is still closed after the delay, the timer is zeroed so the
			// check waits another full interval. For example, at PassedTime 1.05 with the arena
			// closed, it restarts from 0 and is tested again only after it passes 1 again.
			if (this.myTutorial.PassedTime > 1f)
			{
				if (UIArena.GetUI_Arena().IsOpened)
				{
					UILabel uILabel = UIHUD.GetUI_HUDMain().GetUILabel("label_pvpStaminaBalance", null);
					// The focus is placed at the label's world position shifted 0.07 along x, not
					// by window and control name as the later steps do.
					UITutorialFocus.ShowFocus(uILabel.transform.position.x + 0.07f, uILabel.transform.position.y, new Vector2(1.3f, 0.75f));
					this.myFocused = true;
					((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[]
					{
						"TUTORIAL_QUEST_1012_01"
					}, new bool[]
					{
						true
					}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, new UITutorialDialog.OnEndOfDialogDelegate(this.EndOfDialog), false, false);
					// Pairs with OpenEventBlock in OnGUIEvent, which runs when the ranking button
					// moves the tutorial on.
					UIWindow.CloseEventBlock();
					return;
				}
				this.myTutorial.PassedTime = 0f;
			}
		}
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// Only button presses from the arena window count; any other event is reported as not
			// handled.
			if (param.GetType() != typeof(UIButton) || sender.GetType() != typeof(UIArena) || !this.myHasShownDialog)
			{
				return false;
			}
			UIButton uIButton = (UIButton)param;
			// The match is by reference against the button fetched by name, so only that exact
			// instance advances the tutorial.
			if (uIButton == UIArena.GetUI_Arena().GetUIButton("button_ViewRanking", null))
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(this.myTutorial, "Tutorial_1505_02");
				UITutorialFocus.CloseFocus();
				UITutorialArrow.CloseArrow();
				UIWindow.OpenEventBlock();
				return true;
			}
			return false;
		}
		public void EndOfDialog()
		{
			this.myHasShownDialog = true;
			// When the dialog closes, focus and arrow move onto the ranking button the player must
			// press next.
			UITutorialFocus.ShowFocus(UIArena.GetUI_Arena().name, UIArena.GetUI_Arena().GetUIButton("button_ViewRanking", null).name);
			UITutorialArrow.ShowArrow(UIArena.GetUI_Arena().name, UIArena.GetUI_Arena().GetUIButton("button_ViewRanking", null).name);
		}
	}
	public class Tutorial_1505_02 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;
		private bool myHasShownDialog;
		public override void StartState(object client)
		{
			this.myTutorial = (MainTutorialManager)client;
			this.myTutorial.PassedTime = 0f;
			this.myHasShownDialog = false;
		}
		public override void ExecuteState(object client)
		{
			if (this.myHasShownDialog)
			{
				return;
			}
			// The dialog opens once PassedTime passes 0.2 and myHasShownDialog is set right away,
			// so it opens only once.
			if (this.myTutorial.PassedTime > 0.2f)
			{
				((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[]
				{
					"TUTORIAL_QUEST_1012_02"
				}, new bool[]
				{
					true
				}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, new UITutorialDialog.OnEndOfDialogDelegate(this.OnEndOfDialog), true, false);
				UIWindow.CloseEventBlock();
				this.myHasShownDialog = true;
			}
		}
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// Toggles are ignored until the dialog has been opened, since myHasShownDialog is set
			// when it opens at the end of ExecuteState.
			if (param.GetType() != typeof(UIToggle) || sender.GetType() != typeof(UIArena) || !this.myHasShownDialog)
			{
				return false;
			}
			UIToggle uIToggle = (UIToggle)param;
			if (uIToggle == UIArena.GetUI_Arena().GetUICheckbox("checkbox_Rewards", null))
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(this.myTutorial, "Tutorial_1505_03");
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				UIWindow.OpenEventBlock();
				return true;
			}
			return false;
		}
		public void OnEndOfDialog()
		{
			this.myHasShownDialog = true;
			// The checkbox is named by string here, while OnGUIEvent looks up the same name
			// through GetUICheckbox.
			UITutorialFocus.ShowFocus(UIArena.GetUI_Arena().name, "checkbox_Rewards");
			UITutorialArrow.ShowArrow(UIArena.GetUI_Arena().name, "checkbox_Rewards");
		}
	}
	public class Tutorial_1505_03 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;
		private bool myHasShownDialog;
		public override void StartState(object client)
		{
			this.myTutorial = (MainTutorialManager)client;
			this.myTutorial.PassedTime = 0f;
			this.myHasShownDialog = false;
		}
		public override void ExecuteState(object client)
		{
			if (this.myHasShownDialog)
			{
				return;
			}
			if (this.myTutorial.PassedTime > 0.2f)
			{
				((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[]
				{
					"TUTORIAL_QUEST_1012_03"
				}, new bool[]
				{
					true
				}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, new UITutorialDialog.OnEndOfDialogDelegate(this.OnEndOfDialog), true, false);
				UIWindow.CloseEventBlock();
				this.myHasShownDialog = true;
			}
		}
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// The awaited press comes from the HUD, not the arena, so the sender must be a UIHUD.
			if (param.GetType() != typeof(UIButton) || sender.GetType() != typeof(UIHUD) || !this.myHasShownDialog)
			{
				return false;
			}
			UIButton uIButton = (UIButton)param;
			if (uIButton == UIHUD.GetUI_HUDMain().GetUIButton("button_back", null))
			{
				// No cleanup here; EndState closes arrow and focus and reopens the event block on
				// every exit.
				FiniteStateMachine.FSMManager.Singleton.SetState(this.myTutorial, "Tutorial_1505_04");
				return true;
			}
			return false;
		}
		/// <summary>
		/// Runs on any exit from this state, so the arrow, focus and event block are cleared
		/// however the state is left.
		/// </summary>
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}
		public void OnEndOfDialog()
		{
			this.myHasShownDialog = true;
			UITutorialFocus.ShowFocus(UIHUD.GetUI_HUDMain().name, "button_back");
			UITutorialArrow.ShowArrow(UIHUD.GetUI_HUDMain().name, "button_back");
		}
	}
	public class Tutorial_1505_04 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;
		private bool myFocused;
		public override void StartState(object client)
		{
			this.myTutorial = (MainTutorialManager)client;
			this.myTutorial.PassedTime = 0f;
			this.myFocused = false;
		}
		public override void ExecuteState(object client)
		{
			if (this.myFocused)
			{
				return;
			}
			// The first tick shows the swap highlight and closes the event block; myFocused keeps
			// it from repeating.
			UITutorialFocus.ShowFocus(UIArena.GetUI_Arena().name, "button_Swap");
			UITutorialArrow.ShowArrow(UIArena.GetUI_Arena().name, "button_Swap");
			UIWindow.CloseEventBlock();
			this.myFocused = true;
		}
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// A press of the HUD back button is reported as handled with no state change while
			// this state is active, and this check comes before the sender check, so it applies
			// whatever the sender.
			if (param.GetType() == typeof(UIButton) && (UIButton)param == UIHUD.GetUI_HUDMain().GetUIButton("button_back", null))
			{
				return true;
			}
			if (param.GetType() != typeof(UIButton) || sender.GetType() != typeof(UIArena) || !this.myFocused)
			{
				return false;
			}
			UIButton uIButton = (UIButton)param;
			if (uIButton == UIArena.GetUI_Arena().GetUIButton("button_Swap", null))
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(this.myTutorial, "Tutorial_1505_05");
				return true;
			}
			return false;
		}
	}
	public class Tutorial_1505_05 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;
		private bool myFocused;
		private bool myShowingDialog;
		public override void StartState(object client)
		{
			this.myTutorial = (MainTutorialManager)client;
			this.myTutorial.PassedTime = 0f;
			this.myFocused = false;
			this.myShowingDialog = false;
		}
		public override void ExecuteState(object client)
		{
			if (this.myFocused)
			{
				return;
			}
			UITutorialFocus.ShowFocus(UIArena.GetUI_Arena().name, "checkbox_Challenger");
			UITutorialArrow.ShowArrow(UIArena.GetUI_Arena().name, "checkbox_Challenger");
			UIWindow.CloseEventBlock();
			this.myFocused = true;
		}
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// myShowingDialog is set on the first matching toggle, so further toggles are ignored
			// while the dialog is open.
			if (param.GetType() != typeof(UIToggle) || sender.GetType() != typeof(UIArena) || !this.myFocused || this.myShowingDialog)
			{
				return false;
			}
			UIToggle uIToggle = (UIToggle)param;
			if (uIToggle == UIArena.GetUI_Arena().GetUICheckbox("checkbox_Challenger", null))
			{
				this.myShowingDialog = true;
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[]
				{
					"TUTORIAL_QUEST_1012_04",
					"TUTORIAL_QUEST_1012_05"
				}, new bool[]
				{
					true,
					false
				}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, new UITutorialDialog.OnEndOfDialogDelegate(this.OnEndOfDialog), true, false);
				return true;
			}
			return false;
		}
		public void OnEndOfDialog()
		{
			// The move to state 06 waits until the whole two-page dialog has ended, not when the
			// checkbox is clicked.
			FiniteStateMachine.FSMManager.Singleton.SetState(this.myTutorial, "Tutorial_1505_06");
		}
	}
	public class Tutorial_1505_06 : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;
		public override void StartState(object client)
		{
			this.myTutorial = (MainTutorialManager)client;
			this.myTutorial.PassedTime = 0f;
			// Focus and arrow are shown at once in StartState, with no timer and no event-block
			// call.
			UITutorialFocus.ShowFocus(UIArena.GetUI_Arena().name, "button_Duel");
			UITutorialArrow.ShowArrow(UIArena.GetUI_Arena().name, "button_Duel");
		}
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// Unlike earlier states, no flag gates the press: any duel button press from the arena
			// moves on.
			if (param.GetType() != typeof(UIButton) || sender.GetType() != typeof(UIArena))
			{
				return false;
			}
			UIButton uIButton = (UIButton)param;
			if (uIButton == UIArena.GetUI_Arena().GetUIButton("button_Duel", null))
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(this.myTutorial, "Tutorial_1505_End");
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Final state: clears the highlights and waits for a string event before the closing dialog
	/// and the game start.
	/// </summary>
	public class Tutorial_1505_End : FiniteStateMachine.EmptyState
	{
		private bool myIsDialogFinished;
		public override void StartState(object client)
		{
			this.myIsDialogFinished = false;
			UITutorialFocus.CloseFocus();
			UITutorialArrow.CloseArrow();
		}
		/// <summary>
		/// Only string params are considered; non-strings return false, and other strings return
		/// true.
		/// </summary>
		public override bool OnEvent(object client, object param, object sender)
		{
			if (param.GetType() != typeof(string))
			{
				return false;
			}
			string text = (string)param;
			// Matching is case-insensitive through ToUpper, so "startPuzzle" matches too. It also
			// needs a PVP opponent to be set and the dialog not yet finished.
			if (text.ToUpper().Contains("STARTPUZZLE") && FriendDataTable.Singleton.PVPOpponent != null && !this.myIsDialogFinished)
			{
				QuestData questData = QuestDataTable.Singleton.Find("1505");
				// Quest "1505" is sent through CHECK_TUTORIAL; the reply comes back through
				// OnNetworkEvent.
				JaltaTo.ClientNetwork.CHECK_TUTORIAL(MainTutorialManager.Singleton, questData, 0);
				((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[]
				{
					"TUTORIAL_QUEST_1012_06"
				}, new bool[]
				{
					true
				}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, new UITutorialDialog.OnEndOfDialogDelegate(this.OnEndOfDialog), true, false);
				// The matching event returns false, unlike the true returned for every other
				// string.
				return false;
			}
			return true;
		}
		public void OnEndOfDialog()
		{
			// The flag is set first so any later STARTPUZZLE event no longer reopens the dialog.
			// Then the game starts and the machine is set to the empty state.
			this.myIsDialogFinished = true;
			TurnManager.Singleton.StartGame();
			FiniteStateMachine.FSMManager.Singleton.SetState(MainTutorialManager.Singleton, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);
		}
		public override bool OnNetworkEvent(object client, object param)
		{
			if (param.GetType() != typeof(MainTutorialManager.NetworkParam))
			{
				return false;
			}
			MainTutorialManager.NetworkParam networkParam = (MainTutorialManager.NetworkParam)param;
			// Only a successful CHECK_TUTORIAL reply is handled; other network params return
			// false.
			if (networkParam.IsSuccess && networkParam.FuncID == JaltaTo.FUNC_ID.FN_ID_CHECK_TUTORIAL)
			{
				QuestData questData = QuestDataTable.Singleton.Find("1505");
				// If quest 1505 already has its reward flag set, an error is logged and false is
				// returned; otherwise the reply is accepted with true.
				if (questData.GetReward)
				{
					ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
					return false;
				}
				return true;
			}
			return false;
		}
	}
}
