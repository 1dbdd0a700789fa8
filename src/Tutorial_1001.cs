/*
 * Nested FSM states that FSMManager runs one after another with a MainTutorialManager client,
 * moving from one to the next by state name through SetState. On entry each state resets the
 * client's PassedTime, and ExecuteState compares that value with a delay before it shows a dialog
 * or a focus. OnGUIEvent matches the exact sender window type and control type and advances only
 * on one named button. The path goes from a dialog, to the team-edit button, to support swap, to a
 * hench with no team in the stable, then to select-hench and a successful edit-team network reply.
 * Two explanatory dialogs follow, and the path ends on the HUD back button, which reports the
 * quest and returns to the empty state.
 */
using UnityEngine;
using FiniteStateMachine;
using JaltaTo;

public class Tutorial_1001
{
    /// <summary>
    /// Seconds of PassedTime that the states in this class wait before they show a dialog or focus.
    /// Tutorial_1002 declares its own separate value.
    /// </summary>
    private static readonly float DELAY_TO_SHOW_DIALOG = 0.1f;

    // 1001 튜토리얼 1002퀘스트 잠금 해제
    public class Tutorial_1001_Start : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private bool myHasShownDialog = false;

        public override void StartState(object client)
        {
            // client is cast without a check, so the FSM must pass a MainTutorialManager.
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;
            myHasShownDialog = false;
            UINavigation.Singleton.UpdateNavigationButtons();
        }

        public override void ExecuteState(object client)
        {
            // Once the dialog has been opened on this entry, ExecuteState does nothing, so the
            // dialog opens only once.
            if (myHasShownDialog) { return; }

            if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                UITutorialDialog myUITutorialDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
                // Opens one page with this key. OnEndOfDialog is passed as the callback, so the
                // dialog finishing is what advances to Tutorial_1001_01.
                myUITutorialDialog.Open(new string[] { "TUTORIAL_QUEST_1001_01" },
                                        new bool[] { true },
                                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                                        OnEndOfDialog,
                                        true,
										false);
                myHasShownDialog = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // Before the dialog opens, GUI events are not claimed. After that, every GUI event
            // returns true regardless of its sender.
            if (myHasShownDialog == false) { return false; }

            return true;
        }

        public void OnEndOfDialog()
        {
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1001_01");
        }
    }

    public class Tutorial_1001_01 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private UIHenchView myHenchView;
        private bool myFocused;

        // 끌림 비활성화
        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            myHenchView = (UIHenchView)UIWindow.GetUIWindowWithName("UIHenchView");
            // If the hench view is not open yet, the focus is deferred. With myFocused false,
            // ExecuteState shows it on the next tick.
            if (myHenchView.IsOpened == false)
            {
                myFocused = false;
                return;
            }

            UITutorialFocus.ShowFocus("UIHenchView", "Button_teamEdit");
            UITutorialArrow.ShowArrow("UIHenchView", "Button_teamEdit");
            myFocused = true;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused) { return; }
            
            UITutorialFocus.ShowFocus(myHenchView.name, "Button_teamEdit");
            UITutorialArrow.ShowArrow("UIHenchView", "Button_teamEdit");
            myFocused = true;
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // GetType is compared exactly, so subclasses of UIHenchView or UIButton do not match.
            if ((typeof(UIHenchView) != sender.GetType()) || (typeof(UIButton) != param.GetType()))
            { return false; }

            UIHenchView uiWindow = (UIHenchView)sender;
            UIButton uiButton = (UIButton)param;

            // Buttons are compared by reference with the one the window returns for that name.
            if (uiButton == uiWindow.GetUIButton("Button_teamEdit", null))
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1001_02");
                return true;
            }
        
            return false;
        }
   }

    public class Tutorial_1001_02 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam;
        private bool myFocused;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            // If team slot 1 already has a member, the swap and stable steps are skipped and the
            // flow jumps to Tutorial_1001_05. The arrow left over from the previous state is
            // closed first.
            if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
            {
                UITutorialArrow.CloseArrow();
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1001_05");
                return;
            }

            // As in Tutorial_1001_01, a closed team window leaves myFocused false so that
            // ExecuteState shows the focus later.
            myTeam = UITeam.Singleton;
            if (myTeam.IsOpened == false)
            {
                myFocused = false;
                return;
            }

            UITutorialFocus.ShowFocus(myTeam.name, "imagebutton_supportswap");
            UITutorialArrow.ShowArrow(myTeam.name, "imagebutton_supportswap");
            myFocused = true;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused) { return; }

            UITutorialFocus.ShowFocus(myTeam.name, "imagebutton_supportswap");
            UITutorialArrow.ShowArrow(myTeam.name, "imagebutton_supportswap");
            myFocused = true;
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // Only a UIImageButton sent by UITeam can advance this state.
            if ((typeof(UITeam) != sender.GetType()) || (typeof(UIImageButton) != param.GetType()))
            { return false; }

            UIImageButton uiButton = (UIImageButton)param;

            if (uiButton == myTeam.GetUIImageButton("imagebutton_supportswap", null))
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1001_03");
                return true;
            }

            return false;
        }
    }

    public class Tutorial_1001_03 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private UIStable myStable;
        private HenchUserData myTargetHench;
        private UIButton myTargetButton;
        private bool myFocused;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            //We need to find a hench that's not in a team
            HenchUserData[] uiHenchIcons = HenchUserDataTable.Singleton.GetAll().ToArray();
            // Takes the first hench in GetAll order for which IsMemberOfTeam is false.
            for (int i = 0; i < uiHenchIcons.Length; ++i)
            {
                if (HenchTeamDataTable.Singleton.IsMemberOfTeam( uiHenchIcons[i]) == false)
                {
                    myTargetHench = uiHenchIcons[i];
                    break;
                }
            }

            myStable = UIStable.Singleton;

            // With no candidate, the error is logged and myFocused is set to true, so ExecuteState
            // never looks up a button. myTargetButton stays null.
            if (myTargetHench == null)
            {
                ZENTATROLogger.Log("Can't find hench that is not a member of teams", ZENTATROLogger.LEVEL.ERROR);
                myFocused = true;
                return;
            }
            myFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused) { return; }

            if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                // The button name is built from a prefix and the hench ID; for example, ID 12
                // gives "button_01_12". A null result means the button is not found yet. Resetting
                // PassedTime makes the lookup try again after another DELAY_TO_SHOW_DIALOG.
                myTargetButton = myStable.GetUIButton("button_01_" + myTargetHench.ID);
                if (myTargetButton == null)
                {
                    myTutorial.PassedTime = 0f;
                    return;
                }
                // Turns off drag-scrolling on the target button so that the list cannot be dragged
                // from it while it is highlighted.
                myTargetButton.GetComponent<UIDragScrollView>().enabled = false;
                UITutorialFocus.ShowFocus(myStable.name, myTargetButton.name);
                UITutorialArrow.ShowArrow(myStable.name, myTargetButton.name);
                myFocused = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if ((typeof(UIStable) != sender.GetType()) || (typeof(UIButton) != param.GetType()))
            { return false; }

            UIButton uiButton = (UIButton)param;

            // Only the button resolved in ExecuteState counts. Any other stable button returns
            // false.
            if(uiButton == myTargetButton)
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1001_04");
                return true;
            }

            return false;
        }
    }

    public class Tutorial_1001_04 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam;
        private bool myIsUITeamOpened;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTeam = UITeam.Singleton;

            UITutorialFocus.ShowFocus(UIStable.Singleton.name, "button_henchInfoSelectHench");
            UITutorialArrow.ShowArrow(UIStable.Singleton.name, "button_henchInfoSelectHench");

            myTutorial.PassedTime = 0f;
            // Starts as true so that ExecuteState stays idle until OnNetworkEvent clears it after
            // a successful team edit.
            myIsUITeamOpened = true;
        }

        public override void ExecuteState(object client)
        {
            if (myIsUITeamOpened) { return; }

            // Checks about every 0.5 s whether the team window is open, and moves to
            // Tutorial_1001_05 once it is. PassedTime is reset in both cases so that the next
            // check waits another 0.5 s.
            if (myTutorial.PassedTime > 0.5f)
            {
                if(myTeam.IsOpened)
                {
                    myIsUITeamOpened = true;
                    FSMManager.Singleton.SetState(myTutorial, "Tutorial_1001_05");
                }
                myTutorial.PassedTime = 0f;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if ((typeof(UIStable) != sender.GetType()) || (typeof(UIButton) != param.GetType()))
            { return false; }

            UIButton uiButton = (UIButton)param;

            if (uiButton == UIStable.Singleton.GetUIButton("button_henchInfoSelectHench"))
            {
                // The network block opened here stays up until Tutorial_1001_05's StartState
                // closes it.
                UITutorialFocus.CloseFocus();
                UITutorialArrow.CloseArrow();
                UIWindow.OpenNetworkBlock();
                return true;
            }

            return false;
        }

        public override bool OnNetworkEvent(object client, object param)
        {
            // Only a NetworkParam whose IsSuccess is true and whose FuncID is FN_ID_EDIT_TEAM is
            // claimed. Every other network event returns false.
            if (typeof(MainTutorialManager.NetworkParam) != param.GetType()) { return false; }
            MainTutorialManager.NetworkParam myNetworkParam = (MainTutorialManager.NetworkParam)param;
            if (myNetworkParam.IsSuccess == true && myNetworkParam.FuncID == FUNC_ID.FN_ID_EDIT_TEAM)
            {
                AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] { "Team_Created" },
                                        default(AnalyticsManager.RGACURRENCY), null, null);
                // Clearing the flag starts the polling in ExecuteState that waits for the team
                // window.
                myIsUITeamOpened = false;
                return true;
            }
            return false;
        }
    }

    public class Tutorial_1001_05 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam;
        private bool myHasShownDialog = false;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            myTeam = UITeam.Singleton;

            UIButton button_SkillAbility1 = myTeam.GetUIButton("button_SkillAbility1");
            UIButton button_PowerAbility2 = myTeam.GetUIButton("button_PowerAbility2");

            // The focus is centred halfway between the two ability buttons. For example, positions
            // (0,1,0) and (2,3,0) give (1,2,0), with a focus size of 2 by 3.
            Vector3 position = (button_SkillAbility1.transform.position + button_PowerAbility2.transform.position) / 2;
            UITutorialFocus.ShowFocus(position.x, position.y, new Vector2(2.0f, 3.0f));

            // Closes the network block opened when select-hench was pressed in Tutorial_1001_04.
            UIWindow.CloseNetworkBlock();
            myHasShownDialog = false;
        }

        public override void ExecuteState(object client)
        {
            if (myHasShownDialog) { return; }

            if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                UITutorialDialog myUITutorialDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
                myUITutorialDialog.Open(new string[] { "TUTORIAL_QUEST_1001_02" },
                                        new bool[] { true },
                                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                                        OnEndOfDialog,
                                        false,
										false);
                myHasShownDialog = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // Returns false for every GUI event, so nothing is claimed while this dialog is shown.
            return false;
        }

        public void OnEndOfDialog()
        {
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1001_06");
        }
    }

    public class Tutorial_1001_06 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private UITeam myTeam;
        private bool myHasShownDialog = false;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            myTeam = UITeam.Singleton;

            UILabel uiLabel_ATK_Value = myTeam.GetUILabel("label_TeamInfo_ATK_Value");
            UILabel uiLabel_SPD_Value = myTeam.GetUILabel("label_TeamInfo_SPD_Value");

            // Same midpoint method as Tutorial_1001_05, here between the ATK and SPD labels, with
            // a focus size of 2 by 2.
            Vector3 tmpPosition = (uiLabel_ATK_Value.transform.position + uiLabel_SPD_Value.transform.position) / 2;
            UITutorialFocus.ShowFocus(tmpPosition.x, tmpPosition.y, new Vector2(2.0f, 2.0f));
            
            myHasShownDialog = false;
        }

        public override void ExecuteState(object client)
        {
            if (myHasShownDialog) { return; }

            if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                UITutorialDialog myUITutorialDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
                myUITutorialDialog.Open(new string[] { "TUTORIAL_QUEST_1001_03" },
                                        new bool[] { false },
                                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                                        OnEndOfDialog,
                                        false,
										false);
                myHasShownDialog = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            return false;
        }

        public void OnEndOfDialog()
        {
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1001_End");
        }
    }

    public class Tutorial_1001_End : EmptyState
    {
        /// <summary>
        /// Set on the first matching click so that later back clicks are not claimed and the quest
        /// is not reported again.
        /// </summary>
        private bool myIsBackClicked = false;

        public override void StartState(object client)
        {
            UITutorialFocus.ShowFocus(UIHUD.Singleton.name, "button_back");
            UITutorialArrow.ShowArrow(UIHUD.Singleton.name, "button_back");
            myIsBackClicked = false;
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if ((typeof(UIButton) != param.GetType()) ||
                (typeof(UIHUD) != sender.GetType()) ||
                 myIsBackClicked)
            {
                return false;
            }

            UIButton uiButton = (UIButton)param;
            if (uiButton == UIHUD.Singleton.GetUIButton("button_back"))
            {
                myIsBackClicked = true;
                // Reports the current tutorial quest through CHECK_QUEST, switches the manager to
                // the empty state, and then hides the focus and the arrow. The singleton manager
                // is used here, not the client argument.
                ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton,
                                        MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true, string.Empty);
                FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
                UITutorialFocus.CloseFocus();
                UITutorialArrow.CloseArrow();
                return true;
            }

            return false;
        }
    }
}
