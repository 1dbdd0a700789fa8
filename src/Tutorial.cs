/*
 * Runs the guided steps of tutorial quests 1006, 1007 and 1008 as finite-state steps, each an
 * EmptyState subclass driven by the MainTutorialManager passed in as client. StartState prepares a
 * step. ExecuteState polls every tick until a window is open or PassedTime has grown past a
 * threshold, then shows a focus and an arrow on a named widget and releases the event block.
 * OnGUIEvent, OnNetworkEvent and OnEvent watch for the expected action or response, then call
 * FSMManager.SetState with the next step's name. A sequence ends either by reporting the quest
 * with CHECK_QUEST and returning to EMPTY_STATE_TYPENAME, or, for 1008, by opening the reward
 * window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using FiniteStateMachine;
using JaltaTo;

/// <summary>
/// Quest 1006 leads the player through these steps: the town map button, the Social navigation
/// button, the Friends search tab, a friend invite, and then the back button.
/// </summary>
public class Tutorial_1006
{
	/// <summary>
	/// Used only by Tutorial_1006_02, as the wait between toggling the search tab and opening its
	/// dialog.
	/// </summary>
	private const float DELAY_TO_SHOW_DIALOG = 0.2f;

	/// <summary>
	/// The entry step goes straight to Tutorial_1006_01 in town. On any other screen it unlocks an
	/// encounter point and then waits for the town map button.
	/// </summary>
	public class Tutorial_1006_Start : EmptyState
	{
		private MainTutorialManager myTutorial;

		/// <summary>
		/// Both flags gate ExecuteState and OnGUIEvent, so a press that comes before the unlock
		/// finishes or before the focus is shown is ignored.
		/// </summary>
		private bool myHasFocused;
		private bool myIsUnlocked;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;

			if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
			{
				List<FriendData> tempData = FriendDataTable.Singleton.GetRentableRandomUserList();
				// The random user list is refilled when fewer than 10 rentable users are cached.
				// For example, 9 cached users trigger a request for 15 more.
				if (tempData.Count < 10)
				{
					ClientNetwork.GET_RANDOMUSER(UINavigation.Singleton, 15);
				}

				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1006_01");
			}
			else
			{
				myIsUnlocked = false;
				// Outside town, the DRAGON dungeon point is unlocked first; focus waits for
				// OnFinishUnlock plus one second.
				ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 1, OnFinishUnlock);
				// Input stays blocked until ExecuteState shows the focus and calls
				// CloseEventBlock.
				UIWindow.OpenEventBlock();
			}
		}

		public override void ExecuteState(object client)
		{
			// This returns until OnFinishUnlock has fired, and again once the focus is up, so the
			// focus is shown only one time.
			if (myHasFocused || !myIsUnlocked)
				return;

			if (myTutorial.PassedTime > 1f)
			{
				UITutorialFocus.ShowFocus("UIMainHUD", "button_townMap");
				UITutorialArrow.ShowArrow("UIMainHUD", "button_townMap");
				// The block opened in StartState is lifted only after the guidance is visible.
				UIWindow.CloseEventBlock();
				myHasFocused = true;
			}
		}

		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			// The block is reopened on leaving this step. The next step lifts it again when its
			// own focus appears.
			UIWindow.OpenEventBlock();
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			System.Type aSenderType = sender.GetType();
			// Only a UIButton press from the HUD or the navigation bar counts, and only after
			// unlock and focus. Anything else returns false.
			if ((typeof(UIHUD) != aSenderType && typeof(UINavigation) != aSenderType) || typeof(UIButton) != param.GetType() || !myHasFocused || !myIsUnlocked)
				return false;

			UIButton aButton = (UIButton)param;
			if (aButton == UIHUD.GetUI_HUDMain().GetUIButton("button_townMap"))
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1006_01");
				return true;
			}

			return false;
		}

		/// <summary>
		/// This is the completion callback given to UnlockEncounterPoint. Resetting PassedTime
		/// makes the ExecuteState delay count from the end of the unlock.
		/// </summary>
		public void OnFinishUnlock()
		{
			myTutorial.PassedTime = 0f;
			myHasFocused = false;
			myIsUnlocked = true;
		}
	}

	/// <summary>
	/// After PassedTime passes 1, this step focuses the Social button and opens the first dialog.
	/// Pressing Social advances only after that dialog ends.
	/// </summary>
	public class Tutorial_1006_01 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UINavigation myNavi;

		private bool myFocused;
		private bool myIsFinishedDialog;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			// The timer is reset so the delay counts from entry into this step.
			myTutorial.PassedTime = 0f;
			myNavi = UINavigation.Singleton;
			UIWindow.OpenEventBlock();
			myFocused = false;
			myIsFinishedDialog = false;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused)
				return;

			if (myTutorial.PassedTime > 1f)
			{
				UITutorialFocus.ShowFocus(myNavi.name, "button_03Social");
				UITutorialArrow.ShowArrow(myNavi.name, "button_03Social");

				UIWindow.CloseEventBlock();
				// The dialog opens in the same tick as the focus. Its callback, EndOfDialog, is
				// what lets OnGUIEvent accept the press.
				myFocused = true;
				((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[] { "TUTORIAL_QUEST_1006_01" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog);
			}
		}

		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// A Social press made before the dialog ends returns false.
			if (typeof(UINavigation) != sender.GetType() || typeof(UIButton) != param.GetType() || !myIsFinishedDialog)
				return false;

			UIButton aButton = (UIButton)param;
			if (aButton == myNavi.GetUIButton("button_03Social"))
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1006_02");
				return true;
			}

			return false;
		}

		public void EndOfDialog()
		{
			myIsFinishedDialog = true;
		}
	}

	/// <summary>
	/// This step waits for the Friends window, points at the search checkbox, and once it is
	/// toggled opens a dialog after DELAY_TO_SHOW_DIALOG. The end of that dialog moves to
	/// Tutorial_1006_03.
	/// </summary>
	public class Tutorial_1006_02 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UIWindow myFriend;

		private bool myFocused;
		/// <summary>
		/// While true, no dialog is pending. OnGUIEvent sets it false to arm the delayed dialog in
		/// ExecuteState.
		/// </summary>
		private bool myHasShownDialog;
		private bool myHasMovedToSearchUser;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myFriend = UIWindow.GetUIWindowWithName("UIFriends");

			// If Friends is already open on entry, the focus shows at once. myFocused stays false,
			// so the next tick still runs the open branch of ExecuteState, which lifts the block
			// and resets the timer.
			if (myFriend.IsOpened)
			{
				UITutorialFocus.ShowFocus(myFriend.name, "checkbox_03Search");
				UITutorialArrow.ShowArrow(myFriend.name, "checkbox_03Search");

				myTutorial.PassedTime = 0f;
				myFocused = false;
				myHasShownDialog = true;
				myHasMovedToSearchUser = false;
			}
			else
				myFocused = false;
		}

		public override void ExecuteState(object client)
		{
			if (!myFocused)
			{
				// This is polled every tick until the Friends window opens.
				if (myFriend.IsOpened)
				{
					UITutorialFocus.ShowFocus(myFriend.name, "checkbox_03Search");
					UITutorialArrow.ShowArrow(myFriend.name, "checkbox_03Search");

					UIWindow.CloseEventBlock();
					myTutorial.PassedTime = 0f;
					myFocused = true;
					myHasShownDialog = true;
					myHasMovedToSearchUser = false;
				}
			}
			else
			{
				// This returns while no dialog is pending, which covers the time before the toggle
				// and the time after the dialog has opened.
				if (myHasShownDialog)
					return;

				// For example, with the toggle at PassedTime 0, the dialog opens on the first tick
				// where PassedTime exceeds 0.2.
				if (myTutorial.PassedTime > Tutorial_1006.DELAY_TO_SHOW_DIALOG)
				{
					((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[] { "TUTORIAL_QUEST_1006_02" }, new bool[] { false }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true);
					myHasShownDialog = true;
				}
			}
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// myHasMovedToSearchUser makes the search toggle count only once. Later toggles return
			// false.
			if (typeof(UIToggle) != param.GetType() || typeof(UIFriends) != sender.GetType() || myHasMovedToSearchUser)
				return false;

			UIToggle aToggle = (UIToggle)param;
			if (aToggle == myFriend.GetUICheckbox("checkbox_03Search"))
			{
				// Resetting the timer and clearing myHasShownDialog arms the delayed-dialog branch
				// of ExecuteState.
				myTutorial.PassedTime = 0f;
				myHasShownDialog = false;
				myHasMovedToSearchUser = true;
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				return true;
			}

			return false;
		}

		public void EndOfDialog()
		{
			// The step advances when the dialog ends, not when the toggle is pressed.
			FSMManager.Singleton.SetState(myTutorial, "Tutorial_1006_03");
		}
	}

	/// <summary>
	/// This step points at the first search-result invite button and waits for the server's
	/// response to the invite.
	/// </summary>
	public class Tutorial_1006_03 : EmptyState
	{
		private MainTutorialManager myTutorial;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;

			UITutorialFocus.ShowFocus("UIFriends", "button_searchUserInvite1");
			UITutorialArrow.ShowArrow("UIFriends", "button_searchUserInvite1");
		}

		public override bool OnNetworkEvent(object client, object param)
		{
			if(typeof(MainTutorialManager.NetworkParam) != param.GetType())
				return false;

			MainTutorialManager.NetworkParam aParam = (MainTutorialManager.NetworkParam)param;
			// A failed invite, or a response for another function ID, leaves the focus in place
			// and the step unchanged.
			if(aParam.IsSuccess && aParam.FuncID == FUNC_ID.FN_ID_INVITE_FRIEND)
			{
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[] { "TUTORIAL_QUEST_1006_03" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true);
				return true;
			}

			return false;
		}

		public void EndOfDialog()
		{
			// The back-button focus is shown before switching. Tutorial_1006_End has no
			// StartState, so this focus stays up during that step.
			UITutorialFocus.ShowFocus("UIMainHUD", "button_back");
			UITutorialArrow.ShowArrow("UIMainHUD", "button_back");
			FSMManager.Singleton.SetState(myTutorial, "Tutorial_1006_End");
		}
	}

	public class Tutorial_1006_End : EmptyState
	{
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// The sender is not checked here. Any UIButton that matches the HUD back button
			// finishes the quest.
			if (typeof(UIButton) != param.GetType())
				return false;

			UIButton aButton = (UIButton)param;
			if (aButton == UIHUD.GetUI_HUDMain().GetUIButton("button_back"))
			{
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();

				// The quest is reported to the server, and then the FSM returns to the empty
				// state.
				ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true);
				FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EMPTY_STATE_TYPENAME);
				return true;
			}

			return false;
		}
	}
}

/// <summary>
/// Quest 1007 has no pointed steps. One state restricts certain features and waits for a won battle
/// on encounter 20105.
/// </summary>
public class Tutorial_1007
{
	private const float DELAY_TO_SHOW_DIALOG = 1.0f;

	public class Tutorial_1007_Start : EmptyState
	{
		private bool myEnableSidebar;

		public override void StartState(object client)
		{
			// If 20105 is already cleared and EncounterQuestDataTable has no entry for it, the
			// quest is reported and the FSM goes straight to the empty state.
			if (EncounterDataTable.Singleton.Find("20105").IsCleared && EncounterQuestDataTable.Singleton.Find("20105") == null)
			{
				ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true);
				FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EMPTY_STATE_TYPENAME);
				return;
			}

			myEnableSidebar = false;
			// The sidebar may not be open yet. ExecuteState repeats this every tick until it
			// opens.
			if (UIWindow.GetUIWindowWithName("UISidebar").IsOpened)
			{
				// Setting IncludeTutorialQuest before OnProcessQuest makes the sidebar refresh
				// include the tutorial quest.
				UISidebar.IncludeTutorialQuest = true;
				((UISidebar)UIWindow.GetUIWindowWithName("UISidebar")).OnProcessQuest();
				myEnableSidebar = true;
			}
		}

		public override void ExecuteState(object client)
		{
			if (myEnableSidebar)
				return;

			if (UIWindow.GetUIWindowWithName("UISidebar").IsOpened)
			{
				UISidebar.IncludeTutorialQuest = true;
				((UISidebar)UIWindow.GetUIWindowWithName("UISidebar")).OnProcessQuest();
				myEnableSidebar = true;
			}
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (typeof(UINavigation) == sender.GetType() && typeof(UIButton) == param.GetType())
			{
				UIButton aButton = (UIButton)param;
				// Pressing any of these five navigation buttons shows a notice message box and
				// returns false.
				if (aButton == UINavigation.Singleton.GetUIButton("button_04Guild") || aButton == UINavigation.Singleton.GetUIButton("button_arena") ||
					aButton == UINavigation.Singleton.GetUIButton("button_03Random") || aButton == UINavigation.Singleton.GetUIButton("button_04Formula") ||
					aButton == UINavigation.Singleton.GetUIButton("button_05Evolve"))
				{
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("26_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
					return false;
				}
			}

			else if (typeof(UIToggle) == param.GetType() && typeof(UITeam) == sender.GetType() && (UIToggle)param == UIWindow.GetUIWindowWithName("UITeam").GetUICheckbox("checkbox_team5"))
			{
				// The fifth team checkbox in UITeam gets the same notice and the same false
				// result.
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("26_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				return false;
			}

			// Every other GUI event returns true.
			return true;
		}

		public override bool OnEvent(object client, object param, object sender)
		{
			// The && checks bind before the ||, so this matches a bool sent by either
			// UIFriendHench or UIHenchInfo.
			if (typeof(bool) == param.GetType() && typeof(UIFriendHench) == sender.GetType() || typeof(bool) == param.GetType() && typeof(UIHenchInfo) == sender.GetType())
				return true;

			if (typeof(string) == param.GetType())
			{
				String aParam = (string)param;
				// The match is case-insensitive through ToUpper, so "main" and "Main" both match.
				if(aParam.ToUpper().Equals("MAIN"))
				{
					// When returning to the main screen, a new in-progress subzone other than
					// 20105 gets its encounter point unlocked.
					if(null != EncounterDataTable.Singleton.SubzoneToPlay && null != EncounterDataTable.Singleton.SubzoneInProgress && EncounterDataTable.Singleton.SubzoneInProgress.IsNew && false == EncounterDataTable.Singleton.SubzoneToPlay.ID.Equals("20105"))
					{
						ScreenManager.Singleton.UnlockEncounterPoint(EncounterDataTable.Singleton.SubzoneInProgress.Dungeon, 
						                                             EncounterDataTable.Singleton.SubzoneInProgress.ZoneID, EncounterDataTable.Singleton.SubzoneInProgress.StageID);
					}
				}
				return true;
			}

			else if (typeof(MainTutorialManager.BattleResult) == param.GetType())
			{
				MainTutorialManager.BattleResult aBattleResult = (MainTutorialManager.BattleResult)param;
				// Only a win on encounter 20105 completes the quest. Other battle results still
				// return true.
				if (aBattleResult.ID.Equals("20105") && aBattleResult.IsForWin)
				{
					ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true);
					FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EMPTY_STATE_TYPENAME);
				}
				return true;
			}

			// Any param type not handled above returns false.
			return false;
		}
	}
}

/// <summary>
/// Quest 1008 leads the player through these steps: the town map, the Store button, the first GEM
/// product, its minimum buy, and then the reward window.
/// </summary>
public class Tutorial_1008
{
	private const float DELAY_TO_SHOW_DIALOG = 1.0f;

	public class Tutorial_1008_Start : EmptyState
	{
		private MainTutorialManager myTutorial;

		private bool myHasFocused;
		private bool myIsUnlocked;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;

			// If the quest is already cleared but the reward has not been taken, the steps are
			// skipped and the FSM goes to Tutorial_1008_End.
			if (myTutorial.CurrentTutorialQuest.IsCleared && !myTutorial.CurrentTutorialQuest.GetReward)
			{
				// On an ID mismatch a warning is logged and the step stays here with nothing else
				// done.
				if (!myTutorial.CurrentTutorialQuestID.Equals("1008"))
				{
					ZENTATROLogger.Log("Current tutorial quest state is for quest id 1008, but the current tutorial quest id is " + myTutorial.CurrentTutorialQuestID, ZENTATROLogger.LEVEL.WARNING);
					return;
				}
				
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1008_End");
				UIWindow.CloseEventBlock();
			}
			else
			{
				// The town and non-town branches match those of Tutorial_1006_Start, but lead into
				// Tutorial_1008_01.
				if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
				{
					FSMManager.Singleton.SetState(myTutorial, "Tutorial_1008_01");
				}
				else
				{
					myIsUnlocked = false;
					// Outside town, the DRAGON dungeon point is unlocked first; focus waits for
					// OnFinishUnlock plus one second.
					ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 1, OnFinishUnlock);
					UIWindow.OpenEventBlock();
				}
			}
		}

		public override void ExecuteState(object client)
		{
			// This returns until OnFinishUnlock has fired and after the focus is shown once.
			if (myHasFocused || !myIsUnlocked)
				return;

			if (myTutorial.PassedTime > 1f)
			{
				UITutorialFocus.ShowFocus("UIMainHUD", "button_townMap");
				UITutorialArrow.ShowArrow("UIMainHUD", "button_townMap");
				UIWindow.CloseEventBlock();
				myHasFocused = true;
			}
		}

		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			System.Type aSenderType = sender.GetType();
			// Only a HUD or navigation UIButton press made after both unlock and focus counts.
			if ((typeof(UIHUD) != aSenderType && typeof(UINavigation) != aSenderType) || typeof(UIButton) != param.GetType() || !myHasFocused || !myIsUnlocked)
				return false;

			UIButton aButton = (UIButton)param;
			if (aButton == UIHUD.GetUI_HUDMain().GetUIButton("button_townMap"))
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1008_01");
				return true;
			}

			return false;
		}

		public void OnFinishUnlock()
		{
			// The one-second wait in ExecuteState counts from this callback.
			myTutorial.PassedTime = 0f;
			myHasFocused = false;
			myIsUnlocked = true;
		}
	}

	/// <summary>
	/// This step works the same way as Tutorial_1006_01, using the Store button and its own dialog
	/// key.
	/// </summary>
	public class Tutorial_1008_01 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UINavigation myNavi;

		private bool myFocused;
		private bool myIsFinishedDialog;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0f;
			myNavi = UINavigation.Singleton;
			UIWindow.OpenEventBlock();
			myFocused = false;
			myIsFinishedDialog = false;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused)
				return;

			// The focus and the dialog appear on the first tick after PassedTime exceeds 1.
			if (myTutorial.PassedTime > 1f)
			{
				UITutorialFocus.ShowFocus(myNavi.name, "button_02Store");
				UITutorialArrow.ShowArrow(myNavi.name, "button_02Store");

				UIWindow.CloseEventBlock();
				myFocused = true;
				((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[] { "TUTORIAL_QUEST_1008_01" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog);
			}
		}

		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// A Store press made before EndOfDialog has run returns false.
			if (typeof(UINavigation) != sender.GetType() || typeof(UIButton) != param.GetType() || !myIsFinishedDialog)
				return false;

			UIButton aButton = (UIButton)param;
			if (aButton == myNavi.GetUIButton("button_02Store"))
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1008_02");
				return true;
			}

			return false;
		}

		public void EndOfDialog()
		{
			myIsFinishedDialog = true;
		}
	}

	/// <summary>
	/// This step waits for the store to open, finds the slot button of the chosen GEM product, and
	/// advances when that button is pressed.
	/// </summary>
	public class Tutorial_1008_02 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UIStore myStore;
		private StoreData myTargetData;
		private UIButton myTargetButton;

		private bool myFocused;
		private bool myHasShownDialog;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myStore = UIStore.GetUIStore();

			// Takes the first diamond bundle in table order; an empty result throws here, so the
			// store table must hold at least one GEM entry.
			myTargetData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.GEM)[0];
			myTutorial.PassedTime = 0f;
			myFocused = false;
			// Because this starts true, OnGUIEvent accepts the target press without waiting for
			// the dialog to end.
			myHasShownDialog = true;

			myTargetButton = null;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused)
				return;

			// This is polled every tick until the store is open and the slot button is found. A
			// null lookup is retried on the next tick.
			if (myStore.IsOpened && myTargetButton == null)
			{
				// The name is built from DisplayOrder and the trimmed ID. For example,
				// DisplayOrder 3 and ID " 101 " give "button_item_slot_3_101".
				myTargetButton = myStore.GetUIButton(string.Format("button_item_slot_{0}_{1}", myTargetData.DisplayOrder, myTargetData.ID.Trim()));
				if (myTargetButton != null)
				{
					// With the drag-scroll disabled, dragging on the target slot no longer scrolls
					// the store list out from under the focus.
					myTargetButton.GetComponent<UIDragScrollView>().enabled = false;
					UITutorialFocus.ShowFocus(myStore.name, myTargetButton.name);
					UITutorialArrow.ShowArrow(myStore.name, myTargetButton.name);

					UIWindow.CloseEventBlock();
					myFocused = true;
					((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[] { "TUTORIAL_QUEST_1008_02" }, new bool[] { false }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog);
				}
			}
		}

		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (typeof(UIButton) != param.GetType() || typeof(UIStore) != sender.GetType() || !myHasShownDialog)
				return false;

			UIButton aButton = (UIButton)param;
			// Only the slot button found in ExecuteState advances the step. Other store buttons
			// return false.
			if (aButton == myTargetButton)
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1008_03");
				return true;
			}

			return false;
		}

		public void EndOfDialog()
		{
			myHasShownDialog = true;
		}
	}

	/// <summary>
	/// This step points at the minimum-buy button once the buy window shows, and advances on the
	/// purchase result.
	/// </summary>
	public class Tutorial_1008_03 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UIStore myStore;

		private bool myFocused;
		
		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myStore = UIStore.GetUIStore();
			
			myFocused = false;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused)
				return;

			// This waits for both the store and its buy window to be open.
			if (myStore.IsOpened && myStore.IsBuyWindow)
			{
				UITutorialFocus.ShowFocus(myStore.name, "button_itembuy_min");
				UITutorialArrow.ShowArrow(myStore.name, "button_itembuy_min");

				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (typeof(UIButton) != param.GetType() || typeof(UIStore) != sender.GetType())
				return false;

			UIButton aButton = (UIButton)param;
			// The press only clears the guidance. Advancing waits for OnEvent to receive the
			// purchase result.
			if (aButton == UIStore.GetUIStore().GetUIButton("button_itembuy_min"))
			{
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				return true;
			}

			return false;
		}

		public override bool OnEvent(object client, object param, object sender)
		{
			// Params that are not StoreData[] return true and leave the step unchanged.
			if (typeof(StoreData[]) != param.GetType())
				return true;

			StoreData[] someData = ((StoreData[])param);
			// The quest is reported and advanced only for a single-item result whose first item is
			// GEM.
			if (someData[0].Type == StoreData.ProductType.GEM && someData.Length == 1)
			{
				ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true);
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1008_04");
			}

			return true;
		}
	}

	public class Tutorial_1008_04 : EmptyState
	{
		public override bool OnEvent(object client, object param, object sender)
		{
			// Only a bool event from UIHenchInfo is handled here.
			if (typeof(bool) != param.GetType() || typeof(UIHenchInfo) != sender.GetType())
				return false;

			// The reward step is entered only if the reward is still unclaimed. Otherwise a
			// warning is logged and the method returns false.
			if (false == MainTutorialManager.Singleton.CurrentTutorialQuest.GetReward)
			{					
				FSMManager.Singleton.SetState(MainTutorialManager.Singleton, "Tutorial_1008_End");
			}
			else
			{
				ZENTATROLogger.Log("CurrentTutorialQuest with ID: " + MainTutorialManager.Singleton.CurrentTutorialQuestID + " has been set to be received reward", ZENTATROLogger.LEVEL.WARNING);
				return false;
			}

			return true;
		}
	}

	public class Tutorial_1008_End : EmptyState
	{		
		public override void StartState(object client)
		{
			MainTutorialManager aTutorial = (MainTutorialManager)client;

			// A reward already taken logs a warning and leaves the FSM in this state.
			if (aTutorial.CurrentTutorialQuest.GetReward)
			{
				ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.WARNING);
				return;
			}

			// The quest is queued for reward before the reward window opens, and then the FSM
			// returns to the empty state.
			QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(MainTutorialManager.Singleton.CurrentTutorialQuest);
			UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
			FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EMPTY_STATE_TYPENAME);
		}
	}
}
