/*
 * Runs one tutorial state that waits for encounter "30105" to be won, then marks the tutorial
 * quest through ClientNetwork.CHECK_QUEST and sets the empty state. StartState does this at once
 * when that encounter is already cleared and EncounterQuestDataTable has no entry for it.
 * Otherwise it makes UISidebar include the tutorial quest, retrying from ExecuteState until the
 * sidebar window is open. While active, OnGUIEvent blocks three navigation buttons with a notice
 * box, and OnEvent filters events and watches for the winning battle result.
 */
using System;
using UnityEngine;
using FiniteStateMachine;
using JaltaTo;

public class Tutorial_1013
{
    #region Recruit
    public class Tutorial_1013_Start : EmptyState
    {
        /// <summary>
        /// True once the sidebar has been told to include the tutorial quest; ExecuteState polls
        /// only until then.
        /// </summary>
        bool myEnableSidebar;

        public override void StartState( object client )
        {
            var aEncounter30105 = EncounterDataTable.Singleton.Find( "30105" );

            // Both conditions must hold for the early exit; otherwise the state stays active and
            // waits for the battle result in OnEvent.
            if ( aEncounter30105.IsCleared && EncounterQuestDataTable.Singleton.Find( "30105" ) == null )
            {
                ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true, string.Empty);
                FSMManager.Singleton.SetState( MainTutorialManager.Singleton, EMPTY_STATE_TYPENAME );
            }
            else
            {
                myEnableSidebar = false;

                if (UIWindow.GetUIWindowWithName("UISidebar").IsOpened)
                {
                    UISidebar.IncludeTutorialQuest = true;

                    ((UISidebar)UIWindow.GetUIWindowWithName("UISidebar")).OnProcessQuest();
                    myEnableSidebar = true;
                }
            }
        }

        public override void ExecuteState( object client )
        {
            if ( myEnableSidebar )
                return;

            if (UIWindow.GetUIWindowWithName("UISidebar").IsOpened)
            {
                UISidebar.IncludeTutorialQuest = true;

                ((UISidebar)UIWindow.GetUIWindowWithName("UISidebar")).OnProcessQuest();
                myEnableSidebar = true;
            }
        }

        public override bool OnGUIEvent( object client, object param, object sender )
        {
            if ( sender.GetType() == typeof( UINavigation ) && param.GetType() == typeof( UIButton ) )
            {
                var aButtonGUI = ( UIButton )param;

                // Guild, formula and evolve buttons get a localized notice and false; every other
                // GUI event returns true.
                if ( aButtonGUI == UINavigation.Singleton.GetUIButton( "button_04Guild" ) || aButtonGUI == UINavigation.Singleton.GetUIButton( "button_04Formula" ) || aButtonGUI == UINavigation.Singleton.GetUIButton( "button_05Evolve" ) )
                {
                    UIWindow.ShowConfirmMessagebox( LocalizeUILabel.Get( "26_DESCRIPTION", "MESSAGEBOX" ), null, LocalizeUILabel.Get( "0_NOTICE", "MESSAGEBOX" ), LocalizeUILabel.Get( "0_OK", "MESSAGEBOX" ) );

                    return false;
                }
            }

            return true;
        }

        public override bool OnEvent( object client, object param, object sender )
        {
            // Bool events from UIFriendHench or UIHenchInfo are accepted without further checks.
            if ( ( param.GetType() == typeof( bool ) && sender.GetType() == typeof( UIFriendHench ) ) || ( param.GetType() == typeof( bool ) && sender.GetType() == typeof( UIHenchInfo ) ) )
                return true;

            if ( param.GetType() == typeof( string ) )
            {
                string aEventID = ( string )param;
                // "MAIN" in any case unlocks the in-progress subzone's encounter point when both
                // subzones are set, the in-progress one is new and the one to play isn't "30105";
                // any string returns true.
                if ( aEventID.ToUpper().Equals( "MAIN" ) && EncounterDataTable.Singleton.SubzoneToPlay != null && EncounterDataTable.Singleton.SubzoneInProgress != null && EncounterDataTable.Singleton.SubzoneInProgress.IsNew && !EncounterDataTable.Singleton.SubzoneToPlay.ID.Equals( "30105" ) )
                    ScreenManager.Singleton.UnlockEncounterPoint( EncounterDataTable.Singleton.SubzoneInProgress.Dungeon, EncounterDataTable.Singleton.SubzoneInProgress.ZoneID, EncounterDataTable.Singleton.SubzoneInProgress.StageID );

                return true;
            }

            if ( param.GetType() != typeof( MainTutorialManager.BattleResult ) )
                return false;

            var aBattleResult = ( MainTutorialManager.BattleResult )param;

            // Only a win on "30105" ends the state; losses and other results return true and leave
            // it active.
            if ( aBattleResult.ID.Equals( "30105" ) && aBattleResult.IsForWin )
            {
                ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true, string.Empty);
                FSMManager.Singleton.SetState( MainTutorialManager.Singleton, EMPTY_STATE_TYPENAME);
            }

            return true;
        }
    }
    #endregion Recruit

    const float DELAY_TO_SHOW_DIALOG = 1.0f;
}
