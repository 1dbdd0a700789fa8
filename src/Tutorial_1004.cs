/*
 * Drives the guided steps of tutorial quest 1004 as a chain of finite-state-machine states, each
 * an EmptyState subclass that FSMManager switches to by its class name through SetState on the
 * MainTutorialManager client. The path runs from unlocking an encounter point and pointing at the
 * town map, through the campus and fusion buttons, to picking a team member in the stable. It then
 * opens fusion, picks a material hench that is on no team, processes and fuses, checks the quest
 * and finally opens the reward window. The states share the manager's PassedTime, which most of
 * them reset and then compare against a delay, and the UIWindow event block, which a state opens
 * while it prepares a highlight and closes once the focus and arrow are shown. Clicks reach each
 * state through OnGUIEvent, and non-GUI notifications such as fusion requests arrive through
 * OnEvent.
 */
using UnityEngine;
using JaltaTo;
using FiniteStateMachine;
using System.Linq;

public class Tutorial_1004
{
    /// <summary>
    /// Compared with the manager's PassedTime after a state resets it to zero, so a focus appears
    /// on the first ExecuteState in which more than this much has built up since the reset.
    /// </summary>
    const float DELAY_TO_SHOW_DIALOG = 1.0f;

    /// <summary>
    /// Entry state, with three outcomes: if the quest is cleared but its reward is not yet taken,
    /// it jumps to the end state. If there is no subzone to play, it goes straight to step 01.
    /// Otherwise it unlocks an encounter point and then waits to highlight the town map button.
    /// </summary>
    public class Tutorial_1004_Start : EmptyState
    {
        MainTutorialManager myTutorial;

        /// <summary>
        /// myIsUnlocked is set only by the unlock callback, and myHasFocused is set once the
        /// highlight is shown; ExecuteState and OnGUIEvent both need the unlock to have finished.
        /// </summary>
        bool myHasFocused;
        bool myIsUnlocked;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;

            if(myTutorial.CurrentTutorialQuest.IsCleared && !myTutorial.CurrentTutorialQuest.GetReward) {

                //  Trying to cancel the progress of quest
                if(!myTutorial.CurrentTutorialQuestID.Equals("1004")) {

                    // It returns without a transition, and myIsUnlocked stays false, so
                    // ExecuteState and OnGUIEvent do nothing for the rest of this state.
                    ZENTATROLogger.Log("Current tutorial quest state is for quest id 1004, but the current tutorial quest id is " + myTutorial.CurrentTutorialQuestID, ZENTATROLogger.LEVEL.ERROR);
                    return;
                }

                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_End).Name);
                UIWindow.CloseEventBlock();
                return;
            }

            //  Map is unlocked if the quest is newly provided
            if(EncounterDataTable.Singleton.SubzoneToPlay == null) {

                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_01).Name);
                return;
            }

            // The unlock reports back through OnFinishUnlock, and the flag stays false until then.
            // The event block opened here stays on until ExecuteState shows the highlight.
            myIsUnlocked = false;
            ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 3, OnFinishUnlock);
            UIWindow.OpenEventBlock();
        }

        public override void ExecuteState(object client)
        {
            // Runs the highlight at most once, and only after the unlock callback.
            if(myHasFocused || !myIsUnlocked)
                return;

            // OnFinishUnlock reset PassedTime, so the delay counts from the end of the unlock, not
            // from the start of the state.
            if(myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG) {

                UITutorialFocus.ShowFocus("UIMainHUD", "button_townMap");
                UITutorialArrow.ShowArrow("UIMainHUD", "button_townMap");

                UIWindow.CloseEventBlock();

                myHasFocused = true;
            }
        }

        /// <summary>
        /// Clears this step's highlight and opens the event block again for the next state, which
        /// closes it once its own highlight is ready.
        /// </summary>
        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();
            UIWindow.OpenEventBlock();
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // These checks compare exact types with GetType, so a subclass of UIHUD or UIButton
            // does not match.
            if(typeof(UIHUD) != sender.GetType())
                return false;

            if(typeof(UIButton) != param.GetType())
                return false;

            if(!myHasFocused)
                return false;

            if(!myIsUnlocked)
                return false;

            UIHUD tempUI = (UIHUD)sender;
            UIButton tempBtn = (UIButton)param;

            // Only the town map button advances the tutorial, and only after the highlight has
            // been shown; any other click returns false.
            if (tempBtn == tempUI.GetUIButton("button_townMap", null))
            {
                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_01).Name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passed to UnlockEncounterPoint in StartState. It restarts the timer and clears the focus
        /// flag so ExecuteState can show the highlight after the delay.
        /// </summary>
        public void OnFinishUnlock()
        {
            myTutorial.PassedTime = 0.0f;
            myHasFocused = false;
            myIsUnlocked = true;
        }
    }

    public class Tutorial_1004_01 : EmptyState
    {
        MainTutorialManager myTutorial;
        UINavigation myNavi;

        bool myFocused;

        bool myIsFinishedDialog;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0.0f;
            myNavi = UINavigation.Singleton;

            // The block stays on until ExecuteState shows the highlight and the dialog.
            UIWindow.OpenEventBlock();
            myFocused = false;
            myIsFinishedDialog = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused)
                return;

            if(myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                UITutorialFocus.ShowFocus(myNavi.name, "button_01Campus");
                UITutorialArrow.ShowArrow(myNavi.name, "button_01Campus");

                UIWindow.CloseEventBlock();

                myFocused = true;

                UITutorialDialog tempTutorialLog = (UITutorialDialog)UIWindow.GetUIWindowWithName(typeof(UITutorialDialog).Name);
                // Passes one text key with a one-element bool array whose entry defaults to false.
                // EndOfDialog is the callback that unlocks the button click.
                tempTutorialLog.Open(
                    new string[] { "TUTORIAL_QUEST_1004_01" }, 
                    new bool[1], 
                    UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                    new UITutorialDialog.OnEndOfDialogDelegate(EndOfDialog),
                    false,
                    false);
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
            if(typeof(UINavigation) != sender.GetType())
                return false;

            if(typeof(UIButton) != param.GetType())
                return false;

            // Clicks are ignored while the dialog is still running, even when the highlight is
            // already visible.
            if(!myIsFinishedDialog)
                return false;

            UIButton tempBtn = (UIButton)param;

            if (tempBtn == myNavi.GetUIButton("button_01Campus", null))
            {
                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_02).Name);
                return true;
                
            }

            return false;
           
        }

        /// <summary>
        /// Callback from the tutorial dialog, and the only place that lets OnGUIEvent accept the
        /// campus button.
        /// </summary>
        public void EndOfDialog()
        {
            myIsFinishedDialog = true;
        }
    }

    /// <summary>
    /// Same pattern as step 01 for the fusion button, but without a dialog. StartState does not
    /// open the event block itself; ExecuteState closes the block left open by the previous
    /// EndState.
    /// </summary>
    public class Tutorial_1004_02 : EmptyState
    {
        MainTutorialManager myTutorial;
        UINavigation myNavi;

        bool myFocused;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0.0f;
            myNavi = UINavigation.Singleton;

            myFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused)
                return;

            // The timer was reset in StartState, so the highlight appears one delay period after
            // entering this step.
            if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                UITutorialFocus.ShowFocus(myNavi.name, "button_02Fusion");
                UITutorialArrow.ShowArrow(myNavi.name, "button_02Fusion");

                UIWindow.CloseEventBlock();

                myFocused = true;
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
            if (typeof(UINavigation) != sender.GetType())
                return false;

            if (typeof(UIButton) != param.GetType())
                return false;

            UIButton tempBtn = (UIButton)param;

            // Unlike step 01, there is no focus or dialog check here, so a click on the fusion
            // button advances to step 03 even before the highlight appears.
            if (tempBtn == myNavi.GetUIButton("button_02Fusion", null))
            {
                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_03).Name);
                return true;
            }

            return false;

        }
    }

    /// <summary>
    /// Highlights the stable row of the first member of the current team and waits for its checkbox
    /// to be switched on.
    /// </summary>
    public class Tutorial_1004_03 : EmptyState
    {
        MainTutorialManager myTutorial;
        UIStable myStable;

        HenchUserData myTargetHench;

        UIToggle myTargetCheckbox;

        bool myFocused;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0.0f;

            myTargetHench = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0);


            myStable = UIStable.Singleton;

            // With no team member at index 0, it logs and sets myFocused so ExecuteState does
            // nothing, and the state waits only on clicks that cannot match a null checkbox.
            if(myTargetHench == null)
            {
                ZENTATROLogger.Log("Can't find hench that is not a member of teams", ZENTATROLogger.LEVEL.ERROR);
                myFocused = true;
                return;
            }

            myFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused)
                return;

            // Polls every 0.1 seconds until the stable grid contains the row.
            if (myTutorial.PassedTime > 0.1f)
            {
                string[] tempStr = null;
                // Row names are split on '_', and the third part is compared with the hench ID.
                // For example, a row named "row_hench_42" gives "42", which matches a hench whose
                // ID is "42".
                foreach(Transform t in myStable.GridHenchList.transform)
                {
                    tempStr = t.name.Split('_');
                    if (tempStr[2].Equals(myTargetHench.ID))
                    {
                        myTargetCheckbox = myStable.GetUICheckbox(t.name, null);
                        break;
                    }
                }

                // The row is not built yet, so the timer resets and the search runs again after
                // another 0.1 seconds.
                if (myTargetCheckbox == null)
                {
                    myTutorial.PassedTime = 0.0f;
                    return;
                }

                

                // Turns off drag scrolling on the highlighted row so dragging it no longer scrolls
                // the grid while the tutorial points at it.
                myTargetCheckbox.GetComponent<UIDragScrollView>().enabled = false;

                UITutorialFocus.ShowFocus(myStable.name, myTargetCheckbox.name);
                UITutorialArrow.ShowArrow(myStable.name, myTargetCheckbox.name);

                UIWindow.CloseEventBlock();

                myFocused = true;
            }
        }

        /// <summary>
        /// Advances to step 04 only when the target checkbox in the stable is switched on while the
        /// hench view accepts input. Switching it off returns false and stays here.
        /// </summary>
        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if (typeof(UIStable) != sender.GetType())
                return false;

            if (typeof(UIToggle) != param.GetType())
                return false;
            
            //  Bypassing the on-click event when a hench in stable is clicked
            if (!UIHenchView.Singleton.CanGetInput)
                return false;

            UIToggle tempBtn = (UIToggle)param;

            if (tempBtn == myTargetCheckbox)
            {
                if (!tempBtn.value)
                    return false;

                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_04).Name);
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Points at the stable's select-hench button. A click on it clears the highlight and opens the
    /// event block without a transition. ExecuteState then moves to step 05 once the fusion window
    /// reports it is open.
    /// </summary>
    public class Tutorial_1004_04 : EmptyState
    {
        MainTutorialManager myTutorial;
        UIFusion myFusion;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;

            myFusion = UIFusion.GetUI_Fuse();

            UITutorialFocus.ShowFocus( UIStable.Singleton.name, "button_henchInfoSelectHench");
            UITutorialArrow.ShowArrow( UIStable.Singleton.name, "button_henchInfoSelectHench");

            myTutorial.PassedTime = 0.0f;
        }

        public override void ExecuteState(object client)
        {
            // Checks every 0.5 seconds. The timer resets on each check, whether or not the fusion
            // window is open yet.
            if(myTutorial.PassedTime > 0.5f)
            {
                if (myFusion.IsOpened)
                    FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_05).Name);
                myTutorial.PassedTime = 0.0f;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if(typeof(UIStable) != sender.GetType())
                return false;

            if (typeof(UIButton) != param.GetType())
                return false;

            UIButton btn = (UIButton)param;

            if (btn == UIStable.Singleton.GetUIButton("button_henchInfoSelectHench", null))
            {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();
                UIWindow.OpenEventBlock();
                return true;
            }
            
            return false;
        }
    }

    /// <summary>
    /// Waits, with no delay, until the fusion window is open, then highlights its select-henches
    /// button. A click on that button moves to step 06.
    /// </summary>
    public class Tutorial_1004_05: EmptyState
    {
        MainTutorialManager myTutorial;

        bool myFocused;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused)
                return;

            if (UIFusion.GetUI_Fuse().IsOpened)
            {
                UITutorialFocus.ShowFocus(UIFusion.GetUI_Fuse().name, "button_selectHenches");
                UITutorialArrow.ShowArrow(UIFusion.GetUI_Fuse().name, "button_selectHenches");

                UIWindow.CloseEventBlock();

                myFocused = true;
            }
                
        }

        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();
            UIWindow.OpenEventBlock();

        }

        /// <summary>
        /// Here the param type is checked before the sender, the reverse of the earlier steps; both
        /// must match.
        /// </summary>
        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if (typeof(UIButton) != param.GetType())
                return false;

            if (typeof(UIFusion) != sender.GetType())
                return false;

            UIButton tempBtn = (UIButton)param;

            if (tempBtn == UIFusion.GetUI_Fuse().GetUIButton("button_selectHenches", null))
            {
                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_06).Name);
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Highlights the row of a hench that is on no team in the fusion hench selector, and waits for
    /// its checkbox to be switched on.
    /// </summary>
    public class Tutorial_1004_06 : EmptyState
    {
        MainTutorialManager myTutorial;

        UIMultipleHenchSelector myFuseSelector;

        HenchUserData myTargetHench;

        UIToggle myTargetCheckbox;

        bool myFocused;
        

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            // The selector is found by its window name and cast, so this step depends on that
            // window being registered under "UIFuseHenchSelector".
            myFuseSelector = (UIMultipleHenchSelector)UIWindow.GetUIWindowWithName("UIFuseHenchSelector");

            // The fusion material is the first hench not on any team, so a team member is never
            // offered for fusing; with none found the step logs and stays idle.
            HenchUserData[] tempHenches = HenchUserDataTable.Singleton.GetAllHenchWithRace(HenchData.HenchRace.ALL, false).ToArray();

            for(int i = 0; i < tempHenches.Length; i++)
            {
                if(HenchTeamDataTable.Singleton.IsMemberOfTeam(tempHenches[i]))
                {
                    continue;
                }

                myTargetHench = tempHenches[i];
                break;
            }

            // Setting myFocused without resetting the timer keeps ExecuteState idle for the rest
            // of this state.
            if(myTargetHench == null)
            {
                ZENTATROLogger.Log("Can't find hench that is not a member of teams", ZENTATROLogger.LEVEL.ERROR);
                myFocused = true;
                return;
            }

            myTutorial.PassedTime = 0.0f;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused)
                return;

            if (myTutorial.PassedTime > 0.5f)
            {
                string[] tempStr = null;
                foreach (Transform t in myFuseSelector.GridHenchList.transform)
                {
                    // Uses the same name rule as step 03: the third '_'-separated part of the row
                    // name must equal the hench ID.
                    tempStr = t.name.Split('_');
                    if (tempStr[2].Equals(myTargetHench.ID))
                    {
                        myTargetCheckbox = myFuseSelector.GetUICheckbox(t.name, null);
                        break;
                    }
                }

                // Retries every 0.5 seconds until the selector grid holds the row for the chosen
                // hench.
                if (myTargetCheckbox == null)
                {
                    myTutorial.PassedTime = 0.0f;
                    return;
                }

                // Stops the highlighted row from dragging the selector's scroll view.
                myTargetCheckbox.GetComponent<UIDragScrollView>().enabled = false;

                UITutorialFocus.ShowFocus(myFuseSelector.name, myTargetCheckbox.name);
                UITutorialArrow.ShowArrow(myFuseSelector.name, myTargetCheckbox.name);

                UIWindow.CloseEventBlock();

                myFocused = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if(typeof(UIMultipleHenchSelector) != sender.GetType())
                return false;

            if(typeof(UIToggle) != param.GetType())
                return false;

            UIToggle tempBtn = (UIToggle)param;

            // Only switching the target on advances to step 07; switching it off returns false.
            if (tempBtn == myTargetCheckbox)
            {
                if(!tempBtn.value)
                    return false;

                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_07).Name);
                return true;
            }

            return false;
        }
    }

    public class Tutorial_1004_07: EmptyState
    {
        MainTutorialManager myTutorial;
        UIFusion myFusion;

        bool myShowingDialog;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myFusion = UIFusion.GetUI_Fuse();

            UITutorialFocus.ShowFocus("UIFuseHenchSelector", "button_processHench");
            UITutorialArrow.ShowArrow("UIFuseHenchSelector", "button_processHench");

            myShowingDialog = false;
        }

        public override void ExecuteState(object client)
        {
            if (myShowingDialog)
                return;

            if(myFusion.IsOpened)
            {
                // Set before opening the dialog so ExecuteState opens it only once.
                myShowingDialog = true;

                UIWindow.CloseEventBlock();

                UITutorialDialog tempTutorialLog = (UITutorialDialog)UIWindow.GetUIWindowWithName(typeof(UITutorialDialog).Name);
                tempTutorialLog.Open(
                    new string[] { "TUTORIAL_QUEST_1004_02" }, 
                    new bool[] { true }, 
                    UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                    new UITutorialDialog.OnEndOfDialogDelegate(OnEndOfDialog),
                    true,
                    false);
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if(typeof(UIButton) != param.GetType())
                return false;

            if(typeof(UIMultipleHenchSelector) != sender.GetType())
                return false;

            UIButton tempBtn = (UIButton)param;

            // The process button is looked up by window name on every click and compared by
            // reference.
            if(tempBtn == UIWindow.GetUIWindowWithName("UIFuseHenchSelector").GetUIButton("button_processHench", null))
            {
                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();

                UIWindow.OpenEventBlock();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Dialog callback and the only way out of this step.
        /// </summary>
        public void OnEndOfDialog()
        {
            FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_08).Name);
        }
    }

    /// <summary>
    /// Highlights the fuse button. The click only records an analytics event and clears the
    /// highlight; the move to step 09 waits for the fusion request event.
    /// </summary>
    public class Tutorial_1004_08 : EmptyState
    {
        MainTutorialManager myTutorial;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;

            UITutorialFocus.ShowFocus(UIFusion.GetUI_Fuse().name, "button_fuse");
            UITutorialArrow.ShowArrow(UIFusion.GetUI_Fuse().name, "button_fuse");
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if(typeof(UIButton) != param.GetType())
                return false;

            if(typeof(UIFusion) != sender.GetType())
                return false;

            UIButton tempBtn = (UIButton)param;

            if(tempBtn == UIFusion.GetUI_Fuse().GetUIButton("button_fuse", null))
            {

                AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[]{"Fusion_Completed"});

                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();

                return true;
            }

            return false;
        }

        public override bool OnEvent(object client, object param, object sender)
        {
            // Events of any other type are answered with true and otherwise ignored.
            if (typeof(MainTutorialManager.FusionMixEvolveRequest) != param.GetType())
                return true;

            MainTutorialManager.FusionMixEvolveRequest tempFuse = (MainTutorialManager.FusionMixEvolveRequest)param;

            // Needs a base hench and at least one material. With a null base or an empty material
            // array, the state stays here and no quest check is sent.
            if(tempFuse.BaseHench != null && tempFuse.MaterialHench.Length > 0)
            {

                ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true);
                FSMManager.Singleton.SetState(myTutorial, typeof(Tutorial_1004_09).Name);
            }

            return true;
        }
    }

    public class Tutorial_1004_09
        : EmptyState
    {
        public override bool OnEvent(object client, object param, object sender)
        {
            if(typeof(bool) != param.GetType())
                return false;

            if(typeof(UIHenchInfo) != sender.GetType())
                return false;

            bool tempIsInStable = (bool)param;

            if(tempIsInStable)
            {
                UITutorialDialog tempLogWindow = (UITutorialDialog)UIWindow.GetUIWindowWithName(typeof(UITutorialDialog).Name);
                tempLogWindow.Open(
                    new string[] { "TUTORIAL_QUEST_1004_03" }, 
                    new bool[] { true }, 
                    UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                    null,
                    true,
                    false);
            }
            else
            {

                if (!MainTutorialManager.Singleton.CurrentTutorialQuest.GetReward)
                {
                    FSMManager.Singleton.SetState(MainTutorialManager.Singleton, typeof(Tutorial_1004_End).Name);
                }
                else
                {
                    ZENTATROLogger.Log("CurrentTutorialQuest with ID: " + MainTutorialManager.Singleton.CurrentTutorialQuestID + " has been set to be received reward", ZENTATROLogger.LEVEL.ERROR);
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Finishes the quest: unless the reward was already received, it updates the quest list, opens
    /// the reward window and empties the state machine. If the reward was already received, it logs
    /// and stays in this state.
    /// </summary>
    public class Tutorial_1004_End
        : EmptyState
    {
        public override void StartState(object client)
        {
            MainTutorialManager tempManager = (MainTutorialManager)client;
            if(tempManager.CurrentTutorialQuest.GetReward)
            {
                ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
                return;
            }

            QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(MainTutorialManager.Singleton.CurrentTutorialQuest);

            UIWindow tempQuestReward = UIWindow.GetUIWindowWithName(typeof(UIQuestReward).Name);
            tempQuestReward.Open(true);

            FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
        }
    }
}
