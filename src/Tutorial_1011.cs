/*
 * Guides the player through a chain of finite-state-machine states for MainTutorialManager, each a
 * nested class. The chain runs through the town-map button, the hench view's team edit, the team-5
 * checkbox, leader and support swaps picked in the stable, and finally the HUD back button, which
 * completes the current tutorial quest. Each state mostly highlights one widget with
 * UITutorialFocus and UITutorialArrow, and calls SetState with the next class name when the
 * matching GUI event arrives. Several states poll in ExecuteState against the manager's
 * PassedTime, which they reset on entry. The manager's StringParam carries the chosen leader's
 * hench ID from state 03 or 04 on to state 07.
 */
using UnityEngine;
using System.Linq;

using JaltaTo;

public class Tutorial_1011
{
    /// <summary>
    /// Compared with PassedTime in Tutorial_1011_Start before the town-map highlight appears; the
    /// later states use literal thresholds of 0.1 and 0.5 instead.
    /// </summary>
    private const float DELAY_TO_SHOW_DIALOG = 1f;
    #region Methods
    public class Tutorial_1011_Start : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        /// <summary>
        /// Set once the town-map highlight is shown, so ExecuteState stops running its check and
        /// OnGUIEvent starts accepting the button.
        /// </summary>
        private bool myHasFocused = false;
        /// <summary>
        /// Becomes true only in OnFinishUnlock; until then ExecuteState and OnGUIEvent both do
        /// nothing.
        /// </summary>
        private bool myIsUnlocked = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            
            // When the player is already on the town screen, the unlock and map-button steps are
            // skipped and the chain continues at Tutorial_1011_01.
            if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
            {
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_01");
                return;
            }

            myIsUnlocked = false;
            // When UnlockEncounterPoint invokes OnFinishUnlock, the delay timer restarts and
            // ExecuteState is armed.
            ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON,
                                                         1,
                                                         2,
                                                         OnFinishUnlock);

            // Input stays blocked from here until ExecuteState closes the block after the delay.
            UIWindow.OpenEventBlock();
        }

        public override void ExecuteState(object client)
        {
            if (myHasFocused == true || myIsUnlocked == false)
            {
                return;
            }

            // Example: OnFinishUnlock resets PassedTime to 0, so the highlight waits until
            // PassedTime goes past 1. The check is strict, so a value of exactly 1 is not enough.
            if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                UITutorialFocus.ShowFocus("UIMainHUD", "button_townMap");
                UITutorialArrow.ShowArrow("UIMainHUD", "button_townMap");
                UIWindow.CloseEventBlock();
                myHasFocused = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender) 
        {
            // Clicks that arrive before the highlight is shown, or that come from windows other
            // than UIHUD, are ignored.
            if (typeof(UIHUD) != sender.GetType() || typeof(UIButton) != param.GetType() ||
                 myHasFocused == false || myIsUnlocked == false)
            {
                return false;
            }

            UIHUD uiWindow = (UIHUD)sender;
            UIButton uiButton = (UIButton)param;

            if (uiButton == uiWindow.GetUIButton("button_townMap", null))
            {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                // Reopened so input stays blocked across the switch; Tutorial_1011_01 closes it
                // again once Button_teamEdit is highlighted.
                UIWindow.OpenEventBlock();
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_01");
                return true;
            }

            return false;
        }

        public void OnFinishUnlock()
        {
            // Resetting here makes the DELAY_TO_SHOW_DIALOG wait count from the end of the unlock
            // rather than from state entry.
            myTutorial.PassedTime = 0f;
            myHasFocused = false;
            myIsUnlocked = true;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_01 : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        private UIHenchView myHenchView = null;

        private bool myFocused = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            // When PVP team slot 1 is already filled, the quest is checked and the manager goes to
            // the empty state without showing any highlight.
            if (HenchTeamDataTable.Singleton.PVPTeamData.GetMember(1) != null)
            {
                ClientNetwork.CHECK_QUEST
                (
                    MainTutorialManager.Singleton,
                    MainTutorialManager.Singleton.CurrentTutorialQuest,
                    string.Empty,
                    0,
                    true,
                    string.Empty
                );
                FiniteStateMachine.FSMManager.Singleton.SetState(MainTutorialManager.Singleton, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);
                return;
            }

            myHenchView = (UIHenchView)UIWindow.GetUIWindowWithName("UIHenchView");
            // If the hench view is not open yet, ExecuteState checks IsOpened each time it runs
            // and shows the highlight once the view opens. The event block stays up until then.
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
            if (myFocused == true)
            {
                return;
            }

            if (myHenchView.IsOpened == true)
            {
                UITutorialFocus.ShowFocus(myHenchView.name, "Button_teamEdit");
                UITutorialArrow.ShowArrow(myHenchView.name, "Button_teamEdit");
                UIWindow.CloseEventBlock();
                myFocused = true;
            }
        }

        /// <summary>
        /// Clears the highlight and reopens the event block on exit, so OnGUIEvent only needs to
        /// switch to Tutorial_1011_02.
        /// </summary>
        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();
            UIWindow.OpenEventBlock();
        }

        public override bool OnGUIEvent(object client, object param, object sender) 
        {
            if (typeof(UIHenchView) != sender.GetType() || typeof(UIButton) != param.GetType())
            {
                return false;
            }

            UIHenchView uiWindow = (UIHenchView)sender;
            UIButton uiButton = (UIButton)param;

            if (uiButton == uiWindow.GetUIButton("Button_teamEdit", null))
            {
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_02");
                return true;
            }

            return false;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_02 : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam = null;
        private bool myFocused = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            myTeam = UITeam.Singleton;
            // Uses the same wait-for-window pattern as Tutorial_1011_01, here for UITeam and its
            // checkbox_team5 toggle.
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
            if (myFocused == true)
            {
                return;
            }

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
            // Only a UIToggle from UITeam counts. The arrow and focus are left on here, and
            // Tutorial_1011_03 shows its own on entry.
            if (typeof(UITeam) != sender.GetType() || typeof(UIToggle) != param.GetType())
            {
                return false;
            }

            UIToggle uiToggle = (UIToggle)param;

            if (uiToggle == myTeam.GetUICheckbox("checkbox_team5", null))
            {
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_03");
                return true;
            }

            return false;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_03 : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam = null;
        private bool myFocused = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            // If PVP team slot 0 already has a member, its ID becomes StringParam. States 04 and
            // 05 are then skipped, going straight to the support swap in Tutorial_1011_06.
            if (HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0) != null)
            {
                myTutorial.StringParam = HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0).ID;
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_06");
                return;
            }

            myTutorial.PassedTime = 0f;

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
            if (myFocused == true)
            {
                return;
            }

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
            if (typeof(UITeam) != sender.GetType() || typeof(UIImageButton) != param.GetType())
            {
                return false;
            }

            UIImageButton uiButton = (UIImageButton)param;

            // The arrow and focus are closed here, since this class has no EndState; the event
            // block is not reopened.
            if (uiButton == myTeam.GetUIImageButton("imagebutton_leaderswap", null))
            {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_04");
                return true;
            }

            return false;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_04 : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        private UIStable myStable = null;

        private HenchUserData myTargetHench = null;
        private UIButton myTargetButton = null;
        private bool myFocused = false;

        private bool myIsDialogFinished = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            // Pick the first hench that is not already on team 5, the PvP team, as the
            // leader to guide the player to.
            HenchUserData[] allHenches = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray<HenchUserData>();
            HenchTeamData memberedTeamHench = null;
            for (int i = 0; i < allHenches.Length; i++)
            {
                memberedTeamHench = HenchTeamDataTable.Singleton.GetMemberedTeam(allHenches[i]);
                // The team ID is compared as text, so only a team whose ID string is exactly "5"
                // is skipped. Henches on no team (null) or on another team qualify. If every hench
                // is on that team, myTargetHench stays null.
                if (memberedTeamHench != null && memberedTeamHench.ID.Equals((5).ToString()) == true)
                {
                    continue;
                }

                myTargetHench = allHenches[i];
                break;
            }

            myStable = UIStable.Singleton;
            // With no candidate, myFocused stays true and no dialog opens, so ExecuteState never
            // searches the grid and OnGUIEvent never passes its myIsDialogFinished check.
            if (myTargetHench == null)
            {
                ZENTATROLogger.Log("Can't find hench that is not a member of pvp team",
                              ZENTATROLogger.LEVEL.ERROR);
                myFocused = true;

                return;
            }

			((UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog")).Open(new string[] { "TUTORIAL_QUEST_1011_01" }, new bool[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true, false);

            // Here myFocused is true only to hold ExecuteState off while the dialog is open.
            // EndOfDialog clears it, which starts the search for the hench button.
            myFocused = true;
            myIsDialogFinished = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused == true)
            {
                return;
            }

            // Each time PassedTime goes past 0.1 the grid children are scanned. If no button
            // matches, PassedTime is reset so the scan retries after another 0.1.
            if (myTutorial.PassedTime > 0.1f)
            {
                string[] splittedStr = null;
                foreach (Transform eachTransform in myStable.GridHenchList.transform)
                {
                    // Each child name is split on '_' and its third part is compared with the
                    // hench ID, so "x_y_42" matches ID "42". Every child name needs at least three
                    // parts for splittedStr[2] to exist.
                    splittedStr = eachTransform.name.Split(new char[] { '_' });
                    if (splittedStr[2].Equals(myTargetHench.ID))
                    {
                        myTargetButton = myStable.GetUIButton(eachTransform.name, null);
                        break;
                    }
                }

                if (myTargetButton == null)
                {
                    myTutorial.PassedTime = 0f;

                    return;
                }

                // NOTE : This is for preventing to drag
                myTargetButton.GetComponent<UIDragScrollView>().enabled = false;

                UITutorialFocus.ShowFocus(myStable.name, myTargetButton.name);
			    UITutorialArrow.ShowArrow(myStable.name, myTargetButton.name);
                myFocused = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender) 
        {
            // The target button only counts after the dialog has ended and the focus is shown. The
            // two flags keep taps made while the dialog is up from advancing the state.
            if (typeof(UIStable) != sender.GetType() || typeof(UIButton) != param.GetType() ||
                myIsDialogFinished == false || myFocused == false)
            { 
                return false;
            }

            UIButton uiButton = (UIButton)param;

            if (uiButton == myTargetButton)
            {
                // StringParam carries the chosen leader's ID to Tutorial_1011_07, which skips that
                // hench when it picks the support hench.
                myTutorial.StringParam = myTargetHench.ID;
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_05");
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// This is the callback handed to UITutorialDialog.Open. Clearing myFocused lets
        /// ExecuteState start looking for the target button.
        /// </summary>
        public void EndOfDialog()
        {
            myIsDialogFinished = true;
            myFocused = false;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_05 : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam = null;
        private bool myIsUITeamOpened = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTeam = UITeam.Singleton;

            UITutorialFocus.ShowFocus(UIStable.Singleton.name, "button_henchInfoSelectHench");
            UITutorialArrow.ShowArrow(UIStable.Singleton.name, "button_henchInfoSelectHench");
            myTutorial.PassedTime = 0f;
            // Setting this true here pauses ExecuteState until OnNetworkEvent sees a successful
            // response with FuncID 1004101, which sets it back to false.
            myIsUITeamOpened = true;
        }

        public override void ExecuteState(object client)
        {
            if (myIsUITeamOpened == true)
            {
                return;
            }

            // Once unpaused, the state checks every 0.5 of PassedTime whether UITeam is open. When
            // it is, the highlight closes, input is blocked and the chain moves on to
            // Tutorial_1011_06.
            if (myTutorial.PassedTime > 0.5f)
            {
                if (myTeam.IsOpened == true)
                {
                    UITutorialArrow.CloseArrow();
                    UITutorialFocus.CloseFocus();
                    UIWindow.OpenEventBlock();
                    myIsUITeamOpened = true;
                    FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_06");
                }
                myTutorial.PassedTime = 0f;
            }
        }

        public override bool OnNetworkEvent(object client, object param) 
        {
            if (param.GetType() != typeof(MainTutorialManager.NetworkParam))
            {
                return false;
            }

            MainTutorialManager.NetworkParam evt = (MainTutorialManager.NetworkParam)param;
            // A failed call, or any other function ID, leaves the state paused and returns false.
            if (evt.IsSuccess == true &&
                (int)evt.FuncID == 1004101)
            {
                myIsUITeamOpened = false;
                return true;
            }

            return false;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_06 : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam = null;

        private HenchUserData myTargetHench = null;
        private bool myFocused = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            // Uses the same search as Tutorial_1011_04. Here, finding no candidate skips the
            // support step and jumps to Tutorial_1011_End.
            HenchUserData[] allHenches = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray<HenchUserData>();
            HenchTeamData memberedTeamHench = null;
            for (int i = 0; i < allHenches.Length; i++)
            {
                memberedTeamHench = HenchTeamDataTable.Singleton.GetMemberedTeam(allHenches[i]);
                if (memberedTeamHench != null && memberedTeamHench.ID.Equals((5).ToString()) == true)
                {
                    continue;
                }

                myTargetHench = allHenches[i];
                break;
            }

            if (myTargetHench == null)
            {
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_End");
                return;
            }

            myTeam = UITeam.Singleton;
            // If UITeam is not open yet, ExecuteState shows the focus on its next run, without
            // checking IsOpened and without the arrow.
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
            if (myFocused == true)
            {
                return;
            }

            UITutorialFocus.ShowFocus(myTeam.name, "imagebutton_supportswap");
            myFocused = true;
        }

        /// <summary>
        /// Clears the highlight and reblocks input on exit, so OnGUIEvent only switches to
        /// Tutorial_1011_07.
        /// </summary>
        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();
            UIWindow.OpenEventBlock();
        }

        public override bool OnGUIEvent(object client, object param, object sender) 
        {
            if (typeof(UITeam) != sender.GetType() || typeof(UIImageButton) != param.GetType())
            {
                return false;
            }

            UIImageButton uiButton = (UIImageButton)param;

            if (uiButton == myTeam.GetUIImageButton("imagebutton_supportswap", null))
            {
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_07");
                return true;
            }

            return false;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_07 : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        private UIStable myStable = null;

        private HenchUserData myTargetHench = null;
        private UIButton myTargetButton = null;
        private bool myFocused = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            HenchUserData[] allHenches = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray<HenchUserData>();
            HenchTeamData memberedTeamHench = null;
            for (int i = 0; i < allHenches.Length; i++)
            {
                memberedTeamHench = HenchTeamDataTable.Singleton.GetMemberedTeam(allHenches[i]);
                // Also skips the hench whose ID is in StringParam, the leader picked in
                // Tutorial_1011_03 or 04, so that hench is not offered again. StringParam must be
                // non-null when this state starts.
                if ((memberedTeamHench != null &&
                    memberedTeamHench.ID.Equals((5).ToString()) == true) ||
                    myTutorial.StringParam.Equals(allHenches[i].ID))
                {
                    continue;
                }

                myTargetHench = allHenches[i];
                break;
            }

            myStable = UIStable.Singleton;
            if (myTargetHench == null)
            {
                ZENTATROLogger.Log("Can't find hench that is not a member of pvp team",
                              ZENTATROLogger.LEVEL.ERROR);
                myFocused = true;

                return;
            }

            // There is no dialog here, unlike Tutorial_1011_04, so polling for the button starts
            // right away.
            myFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused == true)
            {
                return;
            }

            if (myTutorial.PassedTime > 0.1f)
            {
                string[] splittedStr = null;
                foreach (Transform eachTransform in myStable.GridHenchList.transform)
                {
                    splittedStr = eachTransform.name.Split(new char[] { '_' });
                    if (splittedStr[2].Equals(myTargetHench.ID))
                    {
                        myTargetButton = myStable.GetUIButton(eachTransform.name, null);
                        break;
                    }
                }

                if (myTargetButton == null)
                {
                    myTutorial.PassedTime = 0f;

                    return;
                }

                // NOTE : This is for preventing to drag
                myTargetButton.GetComponent<UIDragScrollView>().enabled = false;

                UITutorialFocus.ShowFocus(myStable.name, myTargetButton.name);
			    UITutorialArrow.ShowArrow(myStable.name, myTargetButton.name);
                // Closes the event block that Tutorial_1011_06's EndState opened, so the
                // highlighted hench can be tapped.
                UIWindow.CloseEventBlock();
                myFocused = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender) 
        {
            if (typeof(UIStable) != sender.GetType() || typeof(UIButton) != param.GetType() ||
                myFocused == false)
            { 
                return false;
            }

            UIButton uiButton = (UIButton)param;

            // Arrow and focus stay on here; Tutorial_1011_08 shows its own on the select-hench
            // button.
            if (uiButton == myTargetButton)
            {
                FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_08");
                return true;
            }
            
            return false;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_08 : FiniteStateMachine.EmptyState
    {
        #region Field
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam = null;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTeam = UITeam.Singleton;  

            UITutorialFocus.ShowFocus(UIStable.Singleton.name, "button_henchInfoSelectHench");
            UITutorialArrow.ShowArrow(UIStable.Singleton.name, "button_henchInfoSelectHench");
            myTutorial.PassedTime = 0f;
        }

        public override void ExecuteState(object client)
        {
            // Every 0.5 of PassedTime the state checks whether UITeam is open and, if so, moves to
            // Tutorial_1011_End; the click handler below never changes state itself.
            if (myTutorial.PassedTime > 0.5f)
            {
                if (myTeam.IsOpened == true)
                {
                    FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1011_End");
                }
                myTutorial.PassedTime = 0f;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender) 
        {
            if (typeof(UIStable) != sender.GetType() || typeof(UIButton) != param.GetType())
            {
                return false;
            }

            UIButton uiButton = (UIButton)param;

            // Tapping the select button only clears the highlight and blocks input. The state
            // change comes from ExecuteState once UITeam reports open.
            if (uiButton == UIStable.Singleton.GetUIButton("button_henchInfoSelectHench", null))
            {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                UIWindow.OpenEventBlock();
                return true;
            }

            return false;
        }
        #endregion
    }

    //--------------------------------------------------
    public class Tutorial_1011_End : FiniteStateMachine.EmptyState
    {
        #region Field
        /// <summary>
        /// Keeps a second back tap from sending CHECK_QUEST again while this state is still active.
        /// </summary>
        private bool myIsBackClicked = false;
        #endregion

        #region Methods
        public override void StartState(object client)
        {
            UITutorialFocus.ShowFocus(UIHUD.Singleton.name, "button_back");
			UITutorialArrow.ShowArrow(UIHUD.Singleton.name, "button_back");
            // Unblocks input so the HUD back button can be tapped; nothing in this state blocks it
            // again.
            UIWindow.CloseEventBlock();
            myIsBackClicked = false;
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if (param.GetType() != typeof(UIButton) || sender.GetType() != typeof(UIHUD) ||
                myIsBackClicked == true)
            {
                return false;
            }

            UIButton uiButton = (UIButton)param;
            if (uiButton == UIHUD.Singleton.GetUIButton("button_back", null))
            {
                myIsBackClicked = true;

				// Completes the chain the same way as the other early exits: check the current
				// tutorial quest, then switch to the empty state. The highlight is closed
				// afterwards, since this class has no EndState.
				ClientNetwork.CHECK_QUEST
				(
					MainTutorialManager.Singleton,
					MainTutorialManager.Singleton.CurrentTutorialQuest,
					string.Empty,
					0,
					true,
					string.Empty
				);
				FiniteStateMachine.FSMManager.Singleton.SetState(MainTutorialManager.Singleton, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);

                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                return true;
            }

            return false;
        }
        #endregion
    }
    #endregion
}
