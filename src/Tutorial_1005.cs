/*
 * Runs tutorial quest 1005 as a single state that holds until encounter "10105" is won. If that
 * encounter is already cleared and has no encounter quest, it checks the quest and empties the
 * state machine at once. Otherwise, as soon as the sidebar is open, at start or on any later
 * frame, it tells the sidebar to include the tutorial quest. While waiting, it shows a notice
 * instead of letting certain navigation buttons and the fifth team checkbox through. A "MAIN"
 * string event can unlock the encounter point in progress, and a win on "10105" checks the quest
 * and ends the tutorial state.
 */
using UnityEngine;
using FiniteStateMachine;
using JaltaTo;

public class Tutorial_1005
{
    const float DELAY_TO_SHOW_DIALOG = 1.0f;

    public class Tutorial_1005_Start
        : EmptyState
    {
        /// <summary>
        /// Set once the sidebar has been told to include the tutorial quest, so StartState or
        /// ExecuteState does it only once, whichever first sees the sidebar open.
        /// </summary>
        bool myEnableSidebar;

        public override void StartState(object client)
        {

            if(EncounterDataTable.Singleton.Find("10105").IsCleared && EncounterQuestDataTable.Singleton.Find("10105") == null)
            {
                ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true);
                FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
                return;
            }

            if(UIWindow.GetUIWindowWithName(typeof(UISidebar).Name).IsOpened)
            {
                UISidebar.IncludeTutorialQuest = true;
                ((UISidebar)UIWindow.GetUIWindowWithName(typeof(UISidebar).Name)).OnProcessQuest();
                myEnableSidebar = true;
            }
        }

        public override void ExecuteState(object client)
        {
            if (myEnableSidebar)
                return;

            if (UIWindow.GetUIWindowWithName(typeof(UISidebar).Name).IsOpened)
            {
                UISidebar.IncludeTutorialQuest = true;
                ((UISidebar)UIWindow.GetUIWindowWithName(typeof(UISidebar).Name)).OnProcessQuest();
                myEnableSidebar = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {

            // These navigation buttons return false after the notice box; every other GUI event
            // falls through to return true.
            if(typeof(UINavigation) == sender.GetType() && typeof(UIButton) == param.GetType()) {

                UIButton tempButton = (UIButton)param;

                if(tempButton == UINavigation.Singleton.GetUIButton("button_arena", null) ||
                    tempButton == UINavigation.Singleton.GetUIButton("button_03Random", null) ||
                    tempButton == UINavigation.Singleton.GetUIButton("button_04Formula", null) ||
                    tempButton == UINavigation.Singleton.GetUIButton("button_05Evolve", null) ||
                    tempButton == UINavigation.Singleton.GetUIButton("button_03Social", null)) {

                    UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("26_DESCRIPTION", "MESSAGEBOX"), null,
                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                    return false;
                }
            }
            else if(typeof(UIToggle) == param.GetType() && typeof(UITeam) == sender.GetType()) {

                UIToggle tempButton = (UIToggle)param;

                // The fifth team checkbox is blocked in the same way as the navigation buttons.
                if(tempButton == UIWindow.GetUIWindowWithName(typeof(UITeam).Name).GetUICheckbox("checkbox_team5", null)) {

                    UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("26_DESCRIPTION", "MESSAGEBOX"), null,
                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                    return false;
                }
            }

            return true;
        }

        public override bool OnEvent(object client, object param, object sender)
        {
            // Bool events from the friend hench or hench info windows are accepted with no action.
            if (typeof(bool) == param.GetType() && typeof(UIFriendHench) == sender.GetType())
            {
                return true;
            }
            else if (typeof(bool) == param.GetType() && typeof(UIHenchInfo) == sender.GetType())
            {
                return true;
            }

            else if (typeof(string) == param.GetType())
            {
                // The comparison ignores case through ToUpper, so "main" matches. It unlocks only
                // when both subzones exist, the subzone in progress is new, and the subzone to
                // play is not "10105".
                if(((string)param).ToUpper().Equals("MAIN") &&
                    (EncounterDataTable.Singleton.SubzoneToPlay != null) && (EncounterDataTable.Singleton.SubzoneInProgress != null) && (EncounterDataTable.Singleton.SubzoneInProgress.IsNew && !EncounterDataTable.Singleton.SubzoneToPlay.ID.Equals("10105")))
                {
                    ScreenManager.Singleton.UnlockEncounterPoint(EncounterDataTable.Singleton.SubzoneInProgress.Dungeon, EncounterDataTable.Singleton.SubzoneInProgress.ZoneID, EncounterDataTable.Singleton.SubzoneInProgress.StageID);
                }

                return true;
            }
            else if (typeof(MainTutorialManager.BattleResult) == param.GetType())
            {

                MainTutorialManager.BattleResult tempResult = (MainTutorialManager.BattleResult)param;

                // A loss, or a win on any other encounter, returns true without a transition.
                if (tempResult.ID.Equals("10105") && tempResult.IsForWin)
                {
                    ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true);
                    FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
                }

                return true;
            }

            // Any event type not handled above returns false.
            return false;
        }
    }
}
