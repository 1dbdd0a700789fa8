/*
 * Walks the player through one tutorial step as a chain of finite-state-machine states, each
 * entered by name through FSMManager.SetState on the shared MainTutorialManager client. The chain
 * unlocks a dragon encounter point, highlights the sidebar quest button, then a help button in the
 * quest log with a dialog, then "button_2" on the "DRAGON_01" subzone, then the start button of
 * the UIFriendHench window. The last state waits for a battle result. A win reports the quest and
 * clears the machine, and a loss sends the chain back to the subzone step. The manager's
 * PassedTime serves as a shared retry timer: states reset it on entry and poll for windows or
 * buttons that may not exist yet.
 */
using System;
using UnityEngine;
using JaltaTo;
using FiniteStateMachine;

///////////////////////////////////////////////////////////////////////////////////////////////////
// Tutorial_1003
///////////////////////////////////////////////////////////////////////////////////////////////////
public class Tutorial_1003
{
	const float DELAY_TO_SHOW_DIALOG = 1.0f;
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	// Tutorial_1003_Start
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class Tutorial_1003_Start : EmptyState
	{
		/// <summary>
		/// Kept from StartState so the unlock callback, which gets no client argument, can still
		/// reach the manager.
		/// </summary>
		MainTutorialManager myTutorial = null;

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void StartState(object client)
		{
			// Assumes the client is a MainTutorialManager, so the cast throws for any other
			// client.
			myTutorial = (MainTutorialManager)client;

			// 튜토리얼 몬스터도 뚫어준다.
			if (EncounterDataTable.Singleton.SubzoneToPlay == null)
			{
				// When no subzone is queued to play, the unlock is skipped and the chain goes
				// straight to the first highlight.
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1003_01");
			}
			else
			{
				// OnFinishUnlock is handed to the unlock call as its completion callback. The
				// event block opened next is closed only inside that callback.
				ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 2, OnFinishUnlock);
				UIWindow.OpenEventBlock();
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public void OnFinishUnlock()
		{
			// Pairs with the OpenEventBlock in StartState.
			UIWindow.CloseEventBlock();
			myTutorial.PassedTime = 0.0f;
			FSMManager.Singleton.SetState(myTutorial, "Tutorial_1003_01");
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	// Tutorial_1003_01
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class Tutorial_1003_01 : EmptyState
	{
		MainTutorialManager myTutorial = null;
		UISidebar mySidebar = null;
		UIButton myTargetButton = null;
		/// <summary>
		/// Set to true once the focus and arrow are shown, and from then on ExecuteState does
		/// nothing.
		/// </summary>
		bool myFocused = false;

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0.0f;

			// 튜토리얼 퀘스트가 보이게 해서, 다이알로그가 보이도록!
			UISidebar.IncludeTutorialQuest = true;

			mySidebar = (UISidebar)UIWindow.GetUIWindowWithName("UISidebar");
			mySidebar.OnProcessQuest();
			// The name is a prefix plus the enum member name, giving "button_2_QUEST".
			myTargetButton = mySidebar.GetUIButton("button_2_" + UISidebar.SidebarButtonKind.QUEST.ToString());

			if (myTargetButton != null)
			{
				UITutorialFocus.ShowFocus(mySidebar.name, myTargetButton.name);
				UITutorialArrow.ShowArrow(mySidebar.name, myTargetButton.name);
				myFocused = true;
			}
			else
			{
				// The button is not found yet. The timer is zeroed so ExecuteState retries once
				// PassedTime passes 0.25.
				myTutorial.PassedTime = 0.0f;
				myFocused = false;
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void ExecuteState(object client)
		{
			if (myFocused == true)
				return;

			// Each failed lookup zeroes the timer again, so the search repeats about every quarter
			// second until the button appears.
			if (myTutorial.PassedTime > 0.25f && myTargetButton == null)
			{
				myTargetButton = mySidebar.GetUIButton("button_2_" + UISidebar.SidebarButtonKind.QUEST.ToString());

				if (myTargetButton != null)
				{
					UITutorialFocus.ShowFocus(mySidebar.name, myTargetButton.name);
					UITutorialArrow.ShowArrow(mySidebar.name, myTargetButton.name);
					myFocused = true;
				}
				else
				{
					myTutorial.PassedTime = 0.0f;
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override bool OnGUIEvent( object client, object param, object sender )
		{
			// Exact type equality is used, so events from subclasses are not matched. Returning
			// false leaves unhandled events unconsumed.
			if (typeof(UISidebar) != sender.GetType() || typeof(UIButton) != param.GetType())
				return false;

			UIButton eventButton = (UIButton)param;

			if (eventButton == myTargetButton)
			{
				UITutorialFocus.CloseFocus();
				UITutorialArrow.CloseArrow();
				// This block stays open until Tutorial_1003_02 has found and highlighted the help
				// button.
				UIWindow.OpenEventBlock();
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1003_02");
				return true;
			}

			return false;
		}
    }


	///////////////////////////////////////////////////////////////////////////////////////////////
	// Tutorial_1003_02
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class Tutorial_1003_02 : EmptyState
	{
		MainTutorialManager myTutorial = null;
		UIQuestLog	myQuestLog = null;
		UIButton myTargetButton = null;
		bool myFocused = false;

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0.0f;
			// Fetched once here. ExecuteState dereferences it without a null check.
			myQuestLog = (UIQuestLog)UIWindow.GetUIWindowWithName("UIQuestLog");
			myFocused = false;
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void ExecuteState(object client)
		{
			if (myFocused == true)
				return;

			// Waits half a second after entry before each lookup attempt. A failed attempt zeroes
			// the timer and waits again.
			if (myTutorial.PassedTime > 0.5f)
			{
				// The row name comes from the current quest ID; for example, an ID of 7 gives
				// "button_000_7".
				myTargetButton = myQuestLog.GetUIButton("button_000_" + myTutorial.CurrentTutorialQuestID);

				if (myTargetButton == null)
				{
					myTutorial.PassedTime = 0.0f;
					return;
				}

				// Drag scrolling is switched off on the row being highlighted.
				myTargetButton.GetComponent<UIDragScrollView>().enabled = false;

				UIButton helpButton = null;
				// Takes the first direct child that has a UIButton and makes it the target, so
				// later clicks are matched against that child rather than the row. If no child has
				// one, the row itself stays the target.
				foreach (Transform questLogButton in myTargetButton.transform)
				{
					helpButton = questLogButton.GetComponent<UIButton>();
					if (helpButton == null)
						continue;

					myTargetButton = helpButton;
					break;
				}


				if (myTargetButton == null)
				{
					ZENTATROLogger.Log("Can't find help button", ZENTATROLogger.LEVEL.WARNING);
					myTargetButton = null;
					return;
				}

				UITutorialFocus.ShowFocus(myTargetButton.transform.position.x, myTargetButton.transform.position.y, new Vector2(1.0f, 0.5f));
				UITutorialArrow.ShowArrow(myTargetButton.transform.position.x, myTargetButton.transform.position.y);
				// Releases the block opened when the sidebar quest button was clicked.
				UIWindow.CloseEventBlock();
				myFocused = true;

				// 다이얼로그 호출 시 이벤트 비차단 모드 세팅
				string[] pageIndex = { "TUTORIAL_QUEST_1003_01" };
				// Page keys and next-page flags are parallel arrays, one entry per page; here
				// there is a single page.
				bool[] nextPageEnablePerPage = { true };
				((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(pageIndex, nextPageEnablePerPage, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, OnEndOfDialog, false, false);
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (typeof(UIQuestLog) != sender.GetType() || typeof(UIButton) != param.GetType())
				return false;

			UIButton eventButton = (UIButton)param;

			if (eventButton == myTargetButton)
			{
				// The sidebar is closed before moving to the subzone step.
				UIWindow.GetUIWindowWithName("UISidebar").Close();
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1003_03");
				return true;
			}

			return false;
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override bool OnEvent(object client, object param, object sender)
		{
			// Consumes bool events sent by UIFriendHench without acting on them, and rejects
			// everything else.
			if (param.GetType() != typeof(bool) || sender.GetType() != typeof(UIFriendHench))
				return false;

			return true;
		}		

		///////////////////////////////////////////////////////////////////////////////////////////
		public void OnEndOfDialog()
		{
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	// Tutorial_1003_03
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class Tutorial_1003_03 : EmptyState
	{
		MainTutorialManager myTutorial = null;
		/// <summary>
		/// Remains null until a window named "DRAGON_01" is found. Until then, OnGUIEvent ignores
		/// every click.
		/// </summary>
		Subzone mySubzone = null;

		bool myHasFocused = false;

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0.0f;

			// 튜토리얼 몬스터도 뚫어준다.
			UIWindow window = UIWindow.GetUIWindowWithName("DRAGON_01");

			if (window != null)
			{
				// Unlocks the same point (DRAGON, 1, 2) as the start state, here without a
				// callback.
				ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 2);

				mySubzone = (Subzone)window;

				UITutorialFocus.ShowFocus(mySubzone.name, "button_2");
				UITutorialArrow.ShowArrow(mySubzone.name, "button_2");
			}
			else
			{
				// FSM의 버그로 보임!!! 불완전한 화살표는 지워준다!!!
				UITutorialFocus.CloseFocus();
				UITutorialArrow.CloseArrow();
			}

			myHasFocused = false;
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void ExecuteState( object client )
		{
			if (myHasFocused == true)
				return;

			// Every half second, this tries to find the subzone if it is still missing. The timer
			// is zeroed whether or not the lookup succeeds. Once the subzone is found, the unlock
			// and highlight are repeated, and myHasFocused stops further work.
			if (myTutorial.PassedTime > 0.5f)
			{ 
				if (mySubzone == null)
				{
					UIWindow window = UIWindow.GetUIWindowWithName("DRAGON_01");
					if (window != null)
					{
						mySubzone = (Subzone)window;
					}
				}

				if (mySubzone != null)
				{
					ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 2);

					UITutorialFocus.ShowFocus(mySubzone.name, "button_2");
					UITutorialArrow.ShowArrow(mySubzone.name, "button_2");
					myHasFocused = true;
				}

				myTutorial.PassedTime = 0.0f;
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (typeof(Subzone) != sender.GetType() || typeof(UIButton) != param.GetType() || mySubzone == null)
				return false;

			Subzone sz = (Subzone)sender;
			UIButton eventButton = (UIButton)param;

			// Matches by name, so only clicks from the tracked subzone can advance the chain.
			if (sz.name.Equals(mySubzone.name) == false)
				return false;

			// The expected button is looked up on the sender at click time rather than cached.
			if (eventButton == sz.GetUIButton("button_2"))
			{
				UITutorialFocus.CloseFocus();
				UITutorialArrow.CloseArrow();
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1003_04");
				return true;
			}

			return false;
		}

		///////////////////////////////////////////////////////////////////////////////////////////////
		public override bool OnEvent(object client, object param, object sender)
		{
			// Same filter as in Tutorial_1003_02: bool events from UIFriendHench are swallowed.
			if (param.GetType() != typeof(bool) || sender.GetType() != typeof(UIFriendHench))
				return false;

			return true;
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	// Tutorial_1003_04
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class Tutorial_1003_04 : EmptyState
	{
		MainTutorialManager myTutorial = null;
		UIFriendHench	myFriendHench = null;		
		bool myFocused = false;

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void StartState( object client )
		{
			myTutorial = (MainTutorialManager)client;

			// Assumes the window exists, since IsOpened is read right after without a null check.
			myFriendHench = (UIFriendHench)UIWindow.GetUIWindowWithName("UIFriendHench");

			// If the window is not open yet, highlighting is left to ExecuteState, which checks
			// IsOpened on every tick with no time threshold.
			if (myFriendHench.IsOpened == false)
			{
				myFocused = false;
				return;
			}

			UITutorialFocus.ShowFocus(myFriendHench.name, "button_start");
			UITutorialArrow.ShowArrow(myFriendHench.name, "button_start");

			myTutorial.PassedTime = 0.0f;
			myFocused = false;
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void ExecuteState( object client)
		{
			if (myFocused == true)
				return;

			if (myFriendHench.IsOpened == true)
			{
				UITutorialFocus.ShowFocus(myFriendHench.name, "button_start");
				UITutorialArrow.ShowArrow(myFriendHench.name, "button_start");
				myTutorial.PassedTime = 0.0f;
				myFocused = true;
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////////
		public override void EndState(object client)
		{
			// Runs on any exit from this state, so the click handler can switch states without
			// closing the arrow and focus itself.
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
		}


		///////////////////////////////////////////////////////////////////////////////////////////
		public override bool OnGUIEvent( object client, object param, object sender )
		{
			if (param.GetType() != typeof(UIButton) || sender.GetType() != typeof(UIFriendHench))
				return false;

			UIButton eventButton = (UIButton)param;
 
			if (eventButton == myFriendHench.GetUIButton("button_start"))
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1003_End");
				return true;
			}

			return false;
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	// Tutorial_1003_End
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class Tutorial_1003_End : EmptyState
	{
		public override bool OnEvent(object client, object param, object sender)
		{
			// A string event is consumed with no other effect.
			if (param.GetType() == typeof(string))
			{
				// 이함수가 호출되는 시점에 이미 타임아웃으로 메인씬로 가 있으니까...
				return true;
			}

			// Only a BattleResult is handled past this point; any other type is left unconsumed.
			if (param.GetType() != typeof(MainTutorialManager.BattleResult))
				return false;

			MainTutorialManager.BattleResult result = (MainTutorialManager.BattleResult)param;

			// Only the result with ID "10102" changes state; any other BattleResult is still
			// consumed, but nothing happens.
			if (result.ID.Equals("10102"))
			{
				if (result.IsForWin == true)
				{
					AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] { "Mission_2_Completed" });

					// Uses the manager singleton rather than the client argument, both for the
					// quest report and for the state change that follows.
					ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true);

					// Moving to the empty state ends this tutorial chain.
					FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
				}
				else
				{
					// A loss returns to the subzone step, so the encounter button is highlighted
					// again for a retry.
					FSMManager.Singleton.SetState((FSMClient)client, "Tutorial_1003_03");
				}
			}

			return true;
		}
	}
}
