/*
 * Runs one tutorial step as a finite-state-machine state for MainTutorialManager. On entry it
 * either completes the current tutorial quest at once or turns on tutorial quests in the sidebar.
 * It completes at once when encounter "30101" is cleared but has no quest entry. While the state
 * is active, four navigation buttons and the team-5 checkbox get a notice message box, and a won
 * battle result for "30101" completes the quest. Both completion paths send CHECK_QUEST for
 * CurrentTutorialQuest and then switch the manager to the empty state.
 */
using UnityEngine;

using JaltaTo;

public class Tutorial_1010
{
    private const float DELAY_TO_SHOW_DIALOG = 1f;
    #region Methods
    public class Tutorial_1010_Start : FiniteStateMachine.EmptyState
    {
        #region Methods

        //--------------------------------------------------
        public override void StartState(object client)
        {
            EncounterData encounterData = EncounterDataTable.Singleton.Find("30101");
            // A cleared encounter with no quest record takes the early exit. A cleared encounter
            // that has a record, or an uncleared one, falls through to the sidebar set-up.
            if (encounterData.IsCleared==true)
            {
                EncounterQuestData encQuestData = EncounterQuestDataTable.Singleton.Find("30101");
                if (encQuestData == null)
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
                    // Switching to the empty state ends this tutorial; the return keeps the
                    // sidebar code below from running after the state change.
                    FiniteStateMachine.FSMManager.Singleton.SetState(MainTutorialManager.Singleton, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);
                    return;
                }
            }
            
            // The static flag is set before OnProcessQuest is called, so that call already sees it
            // on.
            UISidebar.IncludeTutorialQuest = true;
            UISidebar uiSidebar = (UISidebar)UIWindow.GetUIWindowWithName("UISidebar");
            uiSidebar.OnProcessQuest();
        }

        //--------------------------------------------------
        public override bool OnGUIEvent(object client, object param, object sender) 
        {
            // These are exact type checks, so a subclass of UINavigation or UIButton does not
            // match.
            if (sender.GetType() == typeof(UINavigation) && param.GetType() == typeof(UIButton))
            {
                UIButton uiButton = (UIButton)param;
                // The button lookups run again on every click. All four buttons share one
                // localized notice, and false is returned for them, while any GUI event not caught
                // here returns true.
                if (uiButton == UINavigation.Singleton.GetUIButton("button_04Guild", null) ||
                    uiButton == UINavigation.Singleton.GetUIButton("button_arena", null) ||
                    uiButton == UINavigation.Singleton.GetUIButton("button_04Formula", null) ||
                    uiButton == UINavigation.Singleton.GetUIButton("button_05Evolve", null))
                {
                    UIWindow.ShowConfirmMessagebox(
                        LocalizeUILabel.Get("26_DESCRIPTION", "MESSAGEBOX"), 
                        null, 
                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                        LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));

                    return false;
                }
            }
			else if (param.GetType() == typeof(UIToggle) && sender.GetType() == typeof(UITeam))
			{
                // The team-5 checkbox of the UITeam window gets the same notice and the same false
                // result as the navigation buttons.
                if ((UIToggle)param == UIWindow.GetUIWindowWithName("UITeam").GetUICheckbox("checkbox_team5", null))
                {
                    UIWindow.ShowConfirmMessagebox(
                        LocalizeUILabel.Get("26_DESCRIPTION", "MESSAGEBOX"),
                        null,
                        LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                        LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));

                    return false;
                }
			}

            return true;
        }

        //--------------------------------------------------
        public override bool OnEvent(object client, object param, object sender) {

            // Bool events from either hench window, and any string event, return true without
            // further checks. Any other type that is not a BattleResult returns false.
            if ((param.GetType() == typeof(bool) && sender.GetType() == typeof(UIFriendHench)) ||
                (param.GetType() == typeof(bool) && sender.GetType() == typeof(UIHenchInfo)))
			{
				return true;
			} 
			else if (param.GetType() == typeof(string))
			{
                return true;
			}

            if (param.GetType() != typeof(MainTutorialManager.BattleResult))
                return false;
			
            MainTutorialManager.BattleResult evt = (MainTutorialManager.BattleResult)param;

            // Only a win for ID "30101" completes the quest. A loss or another ID still returns
            // true but leaves the state unchanged.
            if (evt.ID.Equals("30101") && evt.IsForWin)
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
			}

            return true;
        }
        //--------------------------------------------------

        #endregion
    }
    #endregion
}
