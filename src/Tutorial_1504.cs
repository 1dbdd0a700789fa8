/*
 * Runs a guided team-editing tutorial as a chain of finite-state-machine states, each driven by a
 * MainTutorialManager passed in as the client. Each state puts a focus and an arrow on one UI
 * control, then moves on with FSMManager.SetState when the matching GUI event or network reply
 * arrives. The usual path is Start, 01, 02, 03, 04, 05, 06, 07 and End. Start can jump to End, 02
 * can jump to 05, and 05 can jump to End. The states share data through the manager: PassedTime is
 * reset here and compared against thresholds, BoolParam marks the path where Start skipped the
 * walkthrough, and StringParam carries the chosen leader hench ID forward to 06.
 */
using UnityEngine;

using FiniteStateMachine;

using JaltaTo;

public class Tutorial_1504
{
	private const float DELAY_TO_SHOW_DIALOG = 1.0f;

	/// <summary>
	/// Points the player at Button_teamEdit in UIHenchView and moves to 01 when it is clicked. If
	/// the team already has a member in slot 0, it sends a tutorial check instead and waits for the
	/// reply.
	/// </summary>
	public class Tutorial_1504_Start : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UIHenchView myHenchView;
		/// <summary>
		/// True once the highlight is shown or is not needed; while it is false, ExecuteState polls
		/// every frame for the window to open.
		/// </summary>
		private bool myFocused;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0.0f;
			myTutorial.BoolParam = false;
			myTutorial.IsStartingInterativeTutorial = false;

			// An occupied slot 0 skips the whole walkthrough. BoolParam = true makes EndState
			// leave focus alone and makes End press the back button by itself. The CHECK_TUTORIAL
			// reply is handled in OnNetworkEvent.
			if (HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0) != null)
			{
				myTutorial.BoolParam = true;
				myFocused = true;
				ClientNetwork.CHECK_TUTORIAL(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, 0);
				return;
			}

			// myHenchView is only assigned on this path, which is the only one that can leave
			// myFocused false, so ExecuteState never reads it unassigned.
			myHenchView = (UIHenchView)UIWindow.GetUIWindowWithName("UIHenchView");
			if (myHenchView.IsOpened == false)
			{
				myFocused = false;
				return;
			}

			UITutorialFocus.ShowFocus(myHenchView.name, "Button_teamEdit");
			UITutorialArrow.ShowArrow(myHenchView.name, "Button_teamEdit");
			UIWindow.CloseEventBlock();

			myFocused = true;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused) return;

			if (myHenchView.IsOpened == true)
			{
				UITutorialFocus.ShowFocus(myHenchView.name, "Button_teamEdit");
				UITutorialArrow.ShowArrow(myHenchView.name, "Button_teamEdit");
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}
		
		public override void EndState(object client)
		{
			// Only the non-skipping path showed an arrow and focus, so only that path closes them
			// and reopens the event block.
			if (myTutorial.BoolParam == false)
			{
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				UIWindow.OpenEventBlock();
			}
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// Exact type comparison: instances of types derived from UIHenchView or UIButton are
			// rejected here.
			if (sender.GetType() != typeof(UIHenchView) || param.GetType() != typeof(UIButton)) return false;
			UIHenchView uiHenchView = (UIHenchView)sender;
			UIButton uiButton = (UIButton)param;
			// Reference comparison against the button looked up by name. Clicks on any other
			// button are left for other handlers.
			if (uiButton == uiHenchView.GetUIButton("Button_teamEdit"))
			{
				UIWindow.CloseEventBlock();
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_01");
				return true;
			}
			return false;
		}

		public override bool OnNetworkEvent(object client, object param)
		{
			if (param.GetType() != typeof(MainTutorialManager.NetworkParam)) return false;
			MainTutorialManager.NetworkParam networkParam = (MainTutorialManager.NetworkParam)param;
			// Only a successful CHECK_TUTORIAL reply counts. On the shown paths it is sent only by
			// the skipping branch of StartState.
			if (networkParam.IsSuccess && networkParam.FuncID == FUNC_ID.FN_ID_CHECK_TUTORIAL)
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_End");
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Highlights checkbox_team5 in UITeam and moves to 02 when that toggle fires. Arrow and focus
	/// are left open; 02 replaces them with a new target.
	/// </summary>
	public class Tutorial_1504_01 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UITeam myTeam;
		private bool myFocused;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0.0f;
			myTeam = UITeam.Singleton;

			if (myTeam.IsOpened == false)
			{
				myFocused = false;
				return;
			}

			UITutorialFocus.ShowFocus(myTeam.name, "checkbox_team5");
			UITutorialArrow.ShowArrow(myTeam.name, "checkbox_team5");
			UIWindow.CloseEventBlock();

			myFocused = true;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused) return;

			if (myTeam.IsOpened == true)
			{
				UITutorialFocus.ShowFocus(myTeam.name, "checkbox_team5");
				UITutorialArrow.ShowArrow(myTeam.name, "checkbox_team5");
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (sender.GetType() != typeof(UITeam) || param.GetType() != typeof(UIToggle)) return false;
			UIToggle uiToggle = (UIToggle)param;
			// Any event from this checkbox advances the state, whatever its new checked value.
			if (uiToggle == myTeam.GetUICheckbox("checkbox_team5"))
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_02");
				return true;
			}
			return false;
		}

	}

	/// <summary>
	/// Highlights the leader-swap button in UITeam, unless slot 0 already has a member.
	/// </summary>
	public class Tutorial_1504_02 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UITeam myTeam;
		private bool myFocused;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;

			// The existing leader's ID goes into StringParam so 06 excludes that hench, and 03 and
			// 04 are skipped.
			if (HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0) != null)
			{
				myTutorial.StringParam = HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0).ID;
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_05");
				return;
			}

			myTutorial.PassedTime = 0.0f;
			myTeam = UITeam.Singleton;

			if (myTeam.IsOpened == false)
			{
				myFocused = false;
				return;
			}

			UITutorialFocus.ShowFocus(myTeam.name, "imagebutton_leaderswap");
			UITutorialArrow.ShowArrow(myTeam.name, "imagebutton_leaderswap");
			UIWindow.CloseEventBlock();

			myFocused = true;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused) return;

			if (myTeam.IsOpened == true)
			{
				UITutorialFocus.ShowFocus(myTeam.name, "imagebutton_leaderswap");
				UITutorialArrow.ShowArrow(myTeam.name, "imagebutton_leaderswap");
				UIWindow.CloseEventBlock();
				myFocused = true;
			}
		}
		
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (sender.GetType() != typeof(UITeam) || param.GetType() != typeof(UIImageButton)) return false;
			UIImageButton uiButton = (UIImageButton)param;
			if (uiButton == myTeam.GetUIImageButton("imagebutton_leaderswap"))
			{
				// Arrow and focus are closed here because 03 shows a dialog before it highlights
				// anything.
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_03");
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Picks a hench, shows a dialog, then highlights that hench's button in the stable list and
	/// moves to 04 when it is clicked.
	/// </summary>
	public class Tutorial_1504_03 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UIStable myStable;
		private HenchUserData myTargetHench;
		private UIButton myTargetButton;
		/// <summary>
		/// Used as a wait flag: true while the dialog is open and again after the highlight, false
		/// only between EndOfDialog and a successful search.
		/// </summary>
		private bool myFocused;
		/// <summary>
		/// Gates OnGUIEvent so clicks made before the dialog closes are ignored.
		/// </summary>
		private bool myIsDialogFinished;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0.0f;

			// The first hench that is not a member of team "5" is picked. If every such hench
			// is in that team, none is picked and the state stays inert.
			HenchUserData[] HenchUserDatas = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray();
			HenchTeamData currentHenchTeamData = null;
			for (int i = 0; i < HenchUserDatas.Length; ++i)
			{
				currentHenchTeamData = HenchTeamDataTable.Singleton.GetMemberedTeam(HenchUserDatas[i]);

				// A null team means the hench is in no team, so it qualifies as well.
				if (currentHenchTeamData != null && currentHenchTeamData.ID.Equals("5"))
				{
					continue;
				}
				else
				{
					myTargetHench = HenchUserDatas[i];
					break;
				}
			}

			myStable = UIStable.Singleton;

			// myFocused = true keeps ExecuteState from searching, because that search dereferences
			// myTargetHench.
			if (myTargetHench == null)
			{
				ZENTATROLogger.Log("Can't find hench that is not a member of pvp team", ZENTATROLogger.LEVEL.ERROR);
				myFocused = true;
				return;
			}
			UITutorialDialog uiDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
			// EndOfDialog is the completion callback. Until it runs, myFocused stays true, so
			// ExecuteState idles.
			uiDialog.Open(new string[] { "TUTORIAL_QUEST_1011_01" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true, false);
			myFocused = true;
			myIsDialogFinished = false;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused) return;

			// The stable list is scanned only after 0.1 of PassedTime. If the button is not found,
			// the timer is reset and the scan is retried after another 0.1.
			if (myTutorial.PassedTime > 0.1f)
			{
				string[] separateStr = null;
				foreach (Transform childTransform in myStable.GridHenchList.transform)
				{
					// Child names are expected to have at least three '_'-separated parts, with
					// the hench ID third. For example, "a_b_123" splits into ["a","b","123"] and
					// matches ID "123".
					separateStr = childTransform.name.Split('_');
					if (separateStr[2].Equals(myTargetHench.ID))
					{
						myTargetButton = myStable.GetUIButton(childTransform.name);
						break;
					}
				}

				if (myTargetButton == null)
				{
					myTutorial.PassedTime = 0.0f;
					return;
				}

				// With UIDragScrollView disabled, drags that start on the highlighted button no
				// longer scroll the list, so it stays in view.
				myTargetButton.GetComponent<UIDragScrollView>().enabled = false;
				UITutorialFocus.ShowFocus(myStable.name, myTargetButton.name);
				UITutorialArrow.ShowArrow(myStable.name, myTargetButton.name);

				myFocused = true;
			}
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			// A click counts only after the dialog has finished and the highlight is shown.
			if (sender.GetType() != typeof(UIStable) || param.GetType() != typeof(UIButton) || myIsDialogFinished == false || myFocused == false) return false;
			UIButton uiButton = (UIButton)param;
			if (uiButton == myTargetButton)
			{
				// The chosen hench becomes the leader candidate; 06 reads this ID back to avoid
				// picking it again.
				myTutorial.StringParam = myTargetHench.ID;
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_04");
				return true;
			}
			return false;
		}

		public void EndOfDialog()
		{
			myIsDialogFinished = true;
			myFocused = false;
		}
	}

	/// <summary>
	/// Highlights the stable's select button. After a successful EDIT_TEAM reply, it polls every
	/// 0.5 of PassedTime until UITeam is open, then clears the highlight and moves to 05.
	/// </summary>
	public class Tutorial_1504_04 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UITeam myTeam;
		/// <summary>
		/// True means idle. The EDIT_TEAM reply sets it to false to start the polling in
		/// ExecuteState.
		/// </summary>
		private bool myIsUITeamOpened;

		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTeam = UITeam.Singleton;

			UITutorialFocus.ShowFocus(UIStable.Singleton.name, "button_henchInfoSelectHench");
			UITutorialArrow.ShowArrow(UIStable.Singleton.name, "button_henchInfoSelectHench");
			
			myTutorial.PassedTime = 0.0f;
			myIsUITeamOpened = true;
		}
		
		public override void ExecuteState(object client)
		{
			if (myIsUITeamOpened) return;
			
			if (myTutorial.PassedTime > 0.5f)
			{
				if (myTeam.IsOpened)
				{
					UITutorialArrow.CloseArrow();
					UITutorialFocus.CloseFocus();
					UIWindow.OpenEventBlock();
					myIsUITeamOpened = true;
					FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_05");
				}
				
				// Reset on every check, whether or not the team window is open, so the check
				// repeats about every 0.5.
				myTutorial.PassedTime = 0.0f;
			}
		}

		public override bool OnNetworkEvent(object client, object param)
		{
			if (param.GetType() != typeof(MainTutorialManager.NetworkParam)) return false;
			MainTutorialManager.NetworkParam networkParam = (MainTutorialManager.NetworkParam)param;
			if (networkParam.IsSuccess && networkParam.FuncID == FUNC_ID.FN_ID_EDIT_TEAM)
			{
				myIsUITeamOpened = false;
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Highlights the support-swap button in UITeam and moves to 06 when it is clicked. If no hench
	/// other than the leader exists, it sends the tutorial check instead.
	/// </summary>
	public class Tutorial_1504_05 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UITeam myTeam;
		private HenchUserData myTargetHench;
		private bool myFocused;
		
		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0.0f;

			HenchUserData[] HenchUserDatas = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray();
			HenchTeamData currentHenchTeamData = null;
			for (int i = 0; i < HenchUserDatas.Length; ++i)
			{
				currentHenchTeamData = HenchTeamDataTable.Singleton.GetMemberedTeam(HenchUserDatas[i]);

				// Reads slot 0 without a null check. On the shown paths, 02 or 04 only lead here
				// once the leader slot is filled. The first hench whose ID differs from the
				// leader's is chosen.
				if (HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0).ID.Equals(HenchUserDatas[i].ID))
				{
					continue;
				}
				else
				{
					myTargetHench = HenchUserDatas[i];
					break;
				}
			}
			
			// If there is no other hench to use as support, the server check is sent, and the
			// GET_HENCH_TEAM reply leads to Tutorial_1504_End.
			if (myTargetHench == null)
			{
				myFocused = true;
				ClientNetwork.CHECK_TUTORIAL(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, 0);
				return;
			}

			myTeam = UITeam.Singleton;
			
			// If UITeam is closed, ExecuteState later shows only the focus, without the arrow or
			// event block, and does not check IsOpened again.
			if (myTeam.IsOpened == false)
			{
				myFocused = false;
				return;
			}
			
			UITutorialFocus.ShowFocus(myTeam.name, "imagebutton_supportswap");
			UITutorialArrow.ShowArrow(myTeam.name, "imagebutton_supportswap");
			UIWindow.CloseEventBlock();
			
			myFocused = true;
		}
		
		public override void ExecuteState(object client)
		{
			if (myFocused) return;

			UITutorialFocus.ShowFocus(myTeam.name, "imagebutton_supportswap");
			myFocused = true;
		}

		/// <summary>
		/// Runs on both exits, to 06 and to End, so the highlight and event block are always reset
		/// when leaving.
		/// </summary>
		public override void EndState(object client)
		{
			UITutorialArrow.CloseArrow();
			UITutorialFocus.CloseFocus();
			UIWindow.OpenEventBlock();
		}
		
		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (sender.GetType() != typeof(UITeam) || param.GetType() != typeof(UIImageButton)) return false;
			UIImageButton uiButton = (UIImageButton)param;
			if (uiButton == myTeam.GetUIImageButton("imagebutton_supportswap"))
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_06");
				return true;
			}
			return false;
		}

		public override bool OnNetworkEvent(object client, object param)
		{
			if (param.GetType() != typeof(MainTutorialManager.NetworkParam)) return false;
			MainTutorialManager.NetworkParam networkParam = (MainTutorialManager.NetworkParam)param;
			if (networkParam.IsSuccess && networkParam.FuncID == FUNC_ID.FN_ID_CHECK_TUTORIAL)
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_End");
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Picks a second hench and highlights it in the stable list, with no dialog first, then moves
	/// to 07 when it is clicked.
	/// </summary>
	public class Tutorial_1504_06 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UIStable myStable;
		private HenchUserData myTargetHench;
		private UIButton myTargetButton;
		private bool myFocused;
		
		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTutorial.PassedTime = 0.0f;

			HenchUserData[] HenchUserDatas = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray();
			HenchTeamData currentHenchTeamData = null;
			for (int i = 0; i < HenchUserDatas.Length; ++i)
			{
				currentHenchTeamData = HenchTeamDataTable.Singleton.GetMemberedTeam(HenchUserDatas[i]);
				
				// && binds tighter than ||, so a hench is skipped if it is in team "5" or if it is
				// the leader stored in StringParam. StringParam is set by 02 or 03 before this
				// state runs.
				if (currentHenchTeamData != null && currentHenchTeamData.ID.Equals("5") || myTutorial.StringParam.Equals(HenchUserDatas[i].ID))
				{
					continue;
				}
				else
				{
					myTargetHench = HenchUserDatas[i];
					break;
				}
			}
			
			myStable = UIStable.Singleton;
			
			if (myTargetHench == null)
			{
				ZENTATROLogger.Log("Can't find hench that is not a member of pvp team", ZENTATROLogger.LEVEL.ERROR);
				myFocused = true;
				return;
			}
			
			// Clearing the flag here starts the delayed search in ExecuteState right away.
			myFocused = false;
		}

		public override void ExecuteState(object client)
		{
			if (myFocused) return;
			
			if (myTutorial.PassedTime > 0.1f)
			{
				string[] separateStr = null;
				foreach (Transform childTransform in myStable.GridHenchList.transform)
				{
					separateStr = childTransform.name.Split('_');
					if (separateStr[2].Equals(myTargetHench.ID))
					{
						myTargetButton = myStable.GetUIButton(childTransform.name);
						break;
					}
				}

				if (myTargetButton == null)
				{
					myTutorial.PassedTime = 0.0f;
					return;
				}

				myTargetButton.GetComponent<UIDragScrollView>().enabled = false;
				UITutorialFocus.ShowFocus(myStable.name, myTargetButton.name);
				UITutorialArrow.ShowArrow(myStable.name, myTargetButton.name);
				// Unlike 03, this state also closes the event block once the highlight is in
				// place.
				UIWindow.CloseEventBlock();

				myFocused = true;
			}
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (sender.GetType() != typeof(UIStable) || param.GetType() != typeof(UIButton) || myFocused == false) return false;
			UIButton uiButton = (UIButton)param;
			if (uiButton == myTargetButton)
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_07");
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Works like 04, except that the EDIT_TEAM reply also sends the tutorial check, and the
	/// CHECK_TUTORIAL reply moves to End. The UITeam polling only clears the highlight.
	/// </summary>
	public class Tutorial_1504_07 : EmptyState
	{
		private MainTutorialManager myTutorial;
		private UITeam myTeam;
		private bool myIsUITeamOpened;
		
		public override void StartState(object client)
		{
			myTutorial = (MainTutorialManager)client;
			myTeam = UITeam.Singleton;
			
			UITutorialFocus.ShowFocus(UIStable.Singleton.name, "button_henchInfoSelectHench");
			UITutorialArrow.ShowArrow(UIStable.Singleton.name, "button_henchInfoSelectHench");
			
			myTutorial.PassedTime = 0.0f;
			myIsUITeamOpened = true;
		}
		
		public override void ExecuteState(object client)
		{
			if (myIsUITeamOpened) return;
			
			if (myTutorial.PassedTime > 0.5f)
			{
				if (myTeam.IsOpened)
				{
					UITutorialArrow.CloseArrow();
					UITutorialFocus.CloseFocus();
					UIWindow.OpenEventBlock();
					myIsUITeamOpened = true;
				}
				
				myTutorial.PassedTime = 0.0f;
			}
		}
		
		public override bool OnNetworkEvent(object client, object param)
		{
			if (param.GetType() != typeof(MainTutorialManager.NetworkParam)) return false;
			MainTutorialManager.NetworkParam networkParam = (MainTutorialManager.NetworkParam)param;
			if (networkParam.IsSuccess && networkParam.FuncID == FUNC_ID.FN_ID_EDIT_TEAM)
			{
				// The check is sent before polling starts, so the reply can arrive while the
				// highlight is still waiting to be cleared.
				ClientNetwork.CHECK_TUTORIAL(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, 0);
				myIsUITeamOpened = false;
				return true;
			}
			if (networkParam.IsSuccess && networkParam.FuncID == FUNC_ID.FN_ID_CHECK_TUTORIAL)
			{
				FSMManager.Singleton.SetState(myTutorial, "Tutorial_1504_End");
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Finishes the tutorial through the HUD back button: it presses the button itself on the
	/// skipping path, and otherwise highlights it and waits for the player.
	/// </summary>
	public class Tutorial_1504_End : EmptyState
	{
		private bool myIsBackClicked;

		public override void StartState(object client)
		{
			// Reset on entry so OnGUIEvent accepts exactly one press each time this state is
			// entered.
			myIsBackClicked = false;

			MainTutorialManager tutorial = (MainTutorialManager)client;

			if (tutorial.BoolParam)
			{
				UIButton uiButton = UIHUD.Singleton.GetUIButton("button_back");
				// Feeds the real back button into this state's own handler, which makes the same
				// transition a player click would.
				OnGUIEvent(client, uiButton, UIHUD.Singleton);
				// Cleared after the simulated press so the flag does not leak into a later
				// tutorial run.
				tutorial.BoolParam = false;
			}
			else
			{
				UITutorialFocus.ShowFocus(UIHUD.Singleton.name, "button_back");
				UITutorialArrow.ShowArrow(UIHUD.Singleton.name, "button_back");
				UIWindow.CloseEventBlock();
			}
		}

		public override bool OnGUIEvent(object client, object param, object sender)
		{
			if (param.GetType() != typeof(UIButton) || sender.GetType() != typeof(UIHUD) || myIsBackClicked) return false;
			UIButton uiButton = (UIButton)param;
			if (uiButton == UIHUD.Singleton.GetUIButton("button_back"))
			{
				myIsBackClicked = true;

				//퀘스트 정보 갱신
				QuestData questData = QuestDataTable.Singleton.Find("1504");
				// If the reward was already taken, it logs and returns false. myIsBackClicked
				// stays true, so later presses are ignored and the state does not change.
				if (questData.GetReward)
				{
					ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
					return false;
				}
				else
				{
					QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(questData);
					UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
				}
				
				// The tutorial FSM is set to the empty state before the arrow and focus are
				// closed.
				FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
				UITutorialArrow.CloseArrow();
				UITutorialFocus.CloseFocus();
				return true;
			}
			return false;
		}
	}
}
