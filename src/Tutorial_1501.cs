/*
 * Runs a friend-invitation tutorial as a chain of finite-state-machine states, each receiving the
 * MainTutorialManager as its client. The start state opens the friends window with an intro
 * dialog. Closing that dialog leads through three steps: pressing the search checkbox, inviting
 * the first searched user, and pressing the second checkbox. The last step queues the quest reward
 * and empties the machine. States move forward through FSMManager.SetState by type-name string,
 * triggered by dialog-close callbacks, GUI events and network responses. The manager's PassedTime
 * is reset to zero by states and compared against delays.
 */
using UnityEngine;
using JaltaTo;
using FiniteStateMachine;

public class Tutorial_1501 {
    /// <summary>
    /// Threshold for PassedTime before Tutorial_1501_01 opens its second dialog: a value of 0.25
    /// passes 0.25 &gt; 0.2, while exactly 0.2 does not.
    /// </summary>
    private const float DELAY_TO_SHOW_DIALOG = 0.2f;
        
    // friend tutorial start
    public class Tutorial_1501_Start : EmptyState {
        private MainTutorialManager myTutorial;
        
        #region OVERRIDE
        public override void StartState(object client) {
            // set the tutorial
            myTutorial = (MainTutorialManager)client;
            
            myTutorial.PassedTime = 0.0f;
            
            // Download fake user info for invitation unless there are already enough
            if(FriendDataTable.Singleton.GetRentableRandomUserList().Count < 10) {         
                ClientNetwork.GET_RANDOMUSER(myTutorial, 15);
            }

            UITutorialDialog uiTutorialDialog = (UITutorialDialog)(UIWindow.GetUIWindowWithName("UITutorialDialog"));
            // The dialog's close callback, EndOfDialog, is the only exit from this state; the
            // one-element bool array has the same length as the single text key.
            uiTutorialDialog.Open(new string[] {"TUTORIAL_QUEST_1006_01"}, new bool[] {true}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, false);
            
            UIFriends.OpenUIForFriends();
            myTutorial.IsStartingInterativeTutorial = false;
        }
        #endregion

        private void EndOfDialog() {
            // The target state is named by a string that matches the nested class name, so
            // renaming that class means changing this literal.
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1501_01");
        }
    }
    
    // check the box to search new user
    public class Tutorial_1501_01 : EmptyState {
        private MainTutorialManager myTutorial;
        
        private UIWindow myFriend;
        /// <summary>
        /// Becomes true once the search checkbox has been highlighted on an open friends window;
        /// until then ExecuteState keeps retrying.
        /// </summary>
        private bool myFocused;
        /// <summary>
        /// While true, ExecuteState never opens the delayed dialog; OnGUIEvent clears it after the
        /// checkbox press, and the dialog then sets it back, so the dialog opens once.
        /// </summary>
        private bool myHasShownDialog;
        /// <summary>
        /// Set on the first checkbox press so later presses are ignored.
        /// </summary>
        private bool myHasMovedToSearchUser;
        
        #region OVERRIDE
        public override void StartState(object client) {
            // set the tutorial
            myTutorial = (MainTutorialManager)client;
            myFriend = UIWindow.GetUIWindowWithName("UIFriends");
            // If the friends window is not open yet, only myFocused is cleared; ExecuteState then
            // does the highlighting and flag setup once the window opens.
            if (!myFriend.IsOpened) {
                myFocused = false;
                return;
            }
            UITutorialFocus.ShowFocus(myFriend.name, "checkbox_03Search");
            UITutorialArrow.ShowArrow(myFriend.name, "checkbox_03Search");
            
            myTutorial.PassedTime = 0.0f;

            myFocused = false;
            myHasShownDialog = true;
            myHasMovedToSearchUser = false;
        }
        
        /// <summary>
        /// Runs in two phases: first waits for the open window and highlights the checkbox, then,
        /// after the press, waits for the delay before opening the dialog.
        /// </summary>
        public override void ExecuteState(object client) {
            if (!myFocused) {
                if(myFriend.IsOpened) {
                    UITutorialFocus.ShowFocus(myFriend.name, "checkbox_03Search");
                    UITutorialArrow.ShowArrow(myFriend.name, "checkbox_03Search");
                    
                    UIWindow.CloseEventBlock();
                    
                    myTutorial.PassedTime = 0.0f;
                    myFocused = true;
                    myHasShownDialog = true;
                    myHasMovedToSearchUser = false;
                }
                
                return;
            }
            
            // Nothing more happens until OnGUIEvent clears this flag after the checkbox press.
            if( myHasShownDialog == true ) {
                return;
            }
            
            if( myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG ) {
                UITutorialDialog uiTutorialDialog = (UITutorialDialog)(UIWindow.GetUIWindowWithName("UITutorialDialog"));
                // This dialog passes a single false flag, unlike the true used by the other
                // dialogs, and its close callback advances the state.
                uiTutorialDialog.Open(new string[] {"TUTORIAL_QUEST_1006_02"}, new bool[1], UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true);
                
                myHasShownDialog = true;    
            }
        }
        
        public override bool OnGUIEvent(object client, object param, object sender) {
            // Only toggles sent by the UIFriends window are considered; anything else returns
            // false.
            if((param.GetType() != typeof(UIToggle)) || (sender.GetType() != typeof(UIFriends))) {
                return false;
            }
            
            // check compared button
            UIToggle Param = (UIToggle)param;
            // Matches the window's own checkbox by reference; on the first match it restarts the
            // timer and arms the delayed dialog, then removes the highlight and returns true.
            if( Param == myFriend.GetUICheckbox("checkbox_03Search") && !myHasMovedToSearchUser ) {
                myTutorial.PassedTime = 0.0f;
                
                myHasShownDialog = false;
                myHasMovedToSearchUser = true;
                
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                return true;
            }
            
            return false;
        }
        #endregion
        
        /// <summary>
        /// Closing the delayed dialog moves on to the invitation step.
        /// </summary>
        public void EndOfDialog() {
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1501_02");
        }
    }
    
    // check the friend invitation completed
    public class Tutorial_1501_02 : EmptyState {
        private MainTutorialManager myTutorial;
        /// <summary>
        /// Together with IsDialogFinished, this makes the move to the End state happen only after
        /// both the CHECK_TUTORIAL response and the dialog close, whichever comes second.
        /// </summary>
        private bool IsCheckTutorialFinished;
        private bool IsDialogFinished;

        private UIFriends myFriendUI;
        #region OVERRIDE
        public override void StartState(object client) {
            // set the tutorial
            myTutorial = (MainTutorialManager)client;

            myFriendUI = (UIFriends)(UIWindow.GetUIWindowWithName("UIFriends"));
            
            // Slot 1 targets the first search result, so the control name becomes
            // "button_searchUserInvite1".
            int Slot = 1;
            UITutorialFocus.ShowFocus("UIFriends", "button_searchUserInvite" + Slot);
            UITutorialArrow.ShowArrow("UIFriends", "button_searchUserInvite" + Slot);
        }
        
        public override bool OnGUIEvent(object client, object param, object sender) {
            if((param.GetType() != typeof(UIButton)) || (sender.GetType() != typeof(UIFriends))) {
                return false;
            }
            
            UIButton Param = (UIButton)param;
            if (Param == myFriendUI.GetUIButton("button_searchUserInvite1")) {
                // Calls the window's success handler directly with the invite function ID and the
                // friend shown on that button; the method returns false either way.
                myFriendUI.OnSuccessfulCall(FUNC_ID.FN_ID_INVITE_FRIEND, myFriendUI.GetSearchedFriendFromButtonName("button_searchUserInvite1"));
            }

            return false;
        }
        
        public override bool OnNetworkEvent(object client, object param) {
            if (param.GetType() != typeof(MainTutorialManager.NetworkParam)) {
                return false;
            }
            
            MainTutorialManager.NetworkParam Param = (MainTutorialManager.NetworkParam)param;

            // A successful invite response removes the highlight, resets both completion flags,
            // opens the closing dialog and sends CHECK_TUTORIAL for the current quest.
            if (Param.IsSuccess && Param.FuncID == FUNC_ID.FN_ID_INVITE_FRIEND) {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();

                IsDialogFinished = false;
                UITutorialDialog uiTutorialDialog = (UITutorialDialog)(UIWindow.GetUIWindowWithName("UITutorialDialog"));
                uiTutorialDialog.Open(new string[] {"TUTORIAL_QUEST_1006_03"}, new bool[] {true}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true);

                IsCheckTutorialFinished = false;
                ClientNetwork.CHECK_TUTORIAL(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, 0);
                return true;
            }

            // If the dialog already closed, this response performs the transition. Otherwise
            // EndOfDialog sees IsCheckTutorialFinished true later and makes the move itself.
            if (Param.IsSuccess && Param.FuncID == FUNC_ID.FN_ID_CHECK_TUTORIAL) {
                IsCheckTutorialFinished = true;
                if (IsDialogFinished) {
                    FSMManager.Singleton.SetState(myTutorial, "Tutorial_1501_End");
                }
                return true;
            }
            
            return false;
        }
        #endregion

        /// <summary>
        /// The mirror of the response branch: it transitions only if CHECK_TUTORIAL has already
        /// succeeded.
        /// </summary>
        public void EndOfDialog() {
            IsDialogFinished = true;
            if (IsCheckTutorialFinished) {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1501_End");
            }
        }
    }

    public class Tutorial_1501_End : EmptyState {
        private UIWindow myFriend;
        /// <summary>
        /// OnGUIEvent ignores events while this is false; StartState sets it true.
        /// </summary>
        private bool IsDialogFinished;
        #region OVERRIDE
        public override void StartState(object client) {
            myFriend = UIWindow.GetUIWindowWithName("UIFriends");
            // Points the player at the second checkbox of the friends window.
            UITutorialFocus.ShowFocus(myFriend.name, "checkbox_02InviteFB");
            UITutorialArrow.ShowArrow(myFriend.name, "checkbox_02InviteFB" );
            IsDialogFinished = true;
        }
        
        public override bool OnGUIEvent(object client, object param, object sender) {
            if((param.GetType() != typeof(UIToggle)) || (sender.GetType() != typeof(UIFriends)) || IsDialogFinished == false) {
                return false;
            }

            UIToggle Param = (UIToggle)param;
            // Pressing that checkbox removes the highlight and opens the final dialog, whose close
            // callback hands out the reward.
            if( Param == myFriend.GetUICheckbox("checkbox_02InviteFB")) {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                
                UITutorialDialog uiTutorialDialog = (UITutorialDialog)(UIWindow.GetUIWindowWithName("UITutorialDialog"));
                uiTutorialDialog.Open(new string[] {"TUTORIAL_QUEST_1006_04"}, new bool[] {true}, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, true);
                return true;
            }
            
            return false;
        }
        #endregion

        public void EndOfDialog() {
            IsDialogFinished = true;

            // Looks up quest "1501". If its reward was already received, only an error is logged
            // and the state stays. Otherwise the reward is queued, the reward window opens and the
            // machine returns to the empty state.
            QuestData ReadyToRewardQuestData = QuestDataTable.Singleton.Find("1501");
            if (ReadyToRewardQuestData.GetReward) {
                ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
            }
            else {
                QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(ReadyToRewardQuestData);
                UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
                FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
            }
        }
    }
}
