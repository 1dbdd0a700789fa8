/*
 * Walks the player through the arena screen as a chain of finite-state-machine states: Start, then
 * 01 to 06, then End. FSMManager.Singleton.SetState moves the chain on, taking the next state's
 * class name. Every state but the last casts its client to MainTutorialManager and zeroes that
 * shared PassedTime in StartState, so ExecuteState can compare it with a delay before highlighting
 * a control or opening a UITutorialDialog. OnGUIEvent then waits for the one highlighted button or
 * toggle, while dialog callbacks either place the next highlight or advance the state. Most states
 * call UIWindow.CloseEventBlock once their highlight is up and OpenEventBlock again on leaving.
 */
using System;
using UnityEngine;
using FiniteStateMachine;
using JaltaTo;

public class Tutorial_1012
{
    #region Friend
    /// <summary>
    /// First step: after more than one second it highlights the navigation bar's arena button and
    /// waits for that button to be pressed.
    /// </summary>
    public class Tutorial_1012_Start : EmptyState
    {
        MainTutorialManager myTutorial;

        /// <summary>
        /// Set once the highlight is shown; it stops ExecuteState from reshowing it each tick and
        /// keeps OnGUIEvent from reacting to clicks before then.
        /// </summary>
        bool myHasFocused;

        public override void StartState(object client)
        {
            myTutorial = ( MainTutorialManager )client;

            myTutorial.PassedTime = 0.0f;

            UINavigation.Singleton.UpdateNavigationButtons();

            UIWindow.OpenEventBlock();

            myHasFocused = false;
        }

        public override void ExecuteState( object client )
        {
            if ( myHasFocused )
                return;

            // PassedTime was zeroed in StartState, so this fires on the first tick after one
            // second has built up (for example at 1.02 s), and only once, because myHasFocused is
            // set below.
            if ( myTutorial.PassedTime > 1.0f )
            {
                UITutorialFocus.ShowFocus( "UINavigation", "button_arena" );
                UITutorialArrow.ShowArrow( "UINavigation", "button_arena" );

                UIWindow.CloseEventBlock();

                myHasFocused = true;
            }
        }

        /// <summary>
        /// Removes the highlight and reopens the event block before the next state takes over.
        /// </summary>
        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();

            UIWindow.OpenEventBlock();
        }

        public override bool OnGUIEvent( object client, object param, object sender )
        {
            // Only a UIButton reported by UINavigation counts, and only after the highlight is
            // visible; types are compared exactly, so subclasses fail this test.
            if ( sender.GetType() != typeof( UINavigation ) || param.GetType() != typeof( UIButton ) || !myHasFocused )
                return false;

            var aButton = ( UINavigation )sender;
            var aButtonGUI = ( UIButton )param;

            if ( aButtonGUI == aButton.GetUIButton( "button_arena" ) )
            {
                FSMManager.Singleton.SetState( myTutorial, "Tutorial_1012_01" );

                return true;
            }

            return false;
        }
    }
    #endregion Friend

    #region Arena
    /// <summary>
    /// Waits for the arena window, points at the stamina balance label and explains it in a dialog,
    /// then highlights the ranking button and advances when it is pressed.
    /// </summary>
    public class Tutorial_1012_01 : EmptyState
    {
        MainTutorialManager myTutorial;

        bool myFocused;
        bool myHasShownDialog;

        public override void StartState( object client )
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0.0f;

            myFocused = false;

            myHasShownDialog = true;
        }

        public override void ExecuteState( object client )
        {
            if ( myFocused )
                return;

            if ( myTutorial.PassedTime > 1.0f )
            {
                // When the arena window isn't open, the timer is zeroed below, so the check
                // repeats about every second; a window that opens half a second after a failed
                // check is noticed roughly a second after that check.
                if ( UIArena.GetUI_Arena().IsOpened )
                {
                    var aLeftLabel = UIHUD.GetUI_HUDMain().GetUILabel("label_pvpStaminaBalance");

                    // The focus is placed 0.07 units right of the label's world position with a
                    // 1.3 by 0.75 size, rather than on a named widget.
                    UITutorialFocus.ShowFocus( aLeftLabel.transform.position.x + 0.07f, aLeftLabel.transform.position.y, new Vector2( 1.3f , 0.75f ) );

                    myFocused = true;

                    var aTutorialDialog = ( UITutorialDialog )UIWindow.GetUIWindowWithName( "UITutorialDialog" );

                    // EndOfDialog is the dialog's callback and moves the highlight to the ranking
                    // button.
                    aTutorialDialog.Open( new[]{ "TUTORIAL_QUEST_1012_01" }, new[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, EndOfDialog, false );

                    UIWindow.CloseEventBlock();
                }
                else
                {
                    myTutorial.PassedTime = 0;
                }
            }
        }

        public override bool OnGUIEvent( object client, object param, object sender )
        {
            if ( param.GetType() != typeof( UIButton ) || sender.GetType() != typeof( UIArena ) || !myHasShownDialog )
                return false;

            var aButtonGUI = ( UIButton )param;

            // This state overrides no EndState, so the highlight and event block are cleared here,
            // after SetState.
            if ( aButtonGUI == UIArena.GetUI_Arena().GetUIButton( "button_ViewRanking" ) )
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1012_02");

                UITutorialFocus.CloseFocus();
                UITutorialArrow.CloseArrow();
                UIWindow.OpenEventBlock();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Callback from the dialog opened in ExecuteState; focus and arrow find the ranking button
        /// by the arena window's and the button's object names.
        /// </summary>
        public void EndOfDialog()
        {
            myHasShownDialog = true;

            UITutorialFocus.ShowFocus( UIArena.GetUI_Arena().name, UIArena.GetUI_Arena().GetUIButton( "button_ViewRanking" ).name );
            UITutorialArrow.ShowArrow( UIArena.GetUI_Arena().name, UIArena.GetUI_Arena().GetUIButton( "button_ViewRanking" ).name );
        }
    }
    /// <summary>
    /// Opens a dialog 0.2 s after entry; when it closes, highlights the rewards checkbox and
    /// advances when that toggle reports an event.
    /// </summary>
    public class Tutorial_1012_02 : EmptyState
    {
        MainTutorialManager myTutorial;

        /// <summary>
        /// Set when the dialog opens, so ExecuteState opens it only once; it also gates OnGUIEvent.
        /// </summary>
        bool myHasShownDialog;

        public override void StartState(object client)
        {
            myTutorial = ( MainTutorialManager )client;

            myTutorial.PassedTime = 0.0f;

            myHasShownDialog = false;
        }

        public override void ExecuteState( object client )
        {
            if ( myHasShownDialog )
                return;

            if ( myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG )
            {
                var aTutorialDialog = ( UITutorialDialog )UIWindow.GetUIWindowWithName( "UITutorialDialog" );

                aTutorialDialog.Open( new[]{ "TUTORIAL_QUEST_1012_02" }, new[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, OnEndOfDialog, true );

                UIWindow.CloseEventBlock();

                myHasShownDialog = true;
            }
        }

        public override bool OnGUIEvent( object client, object param, object sender )
        {
            if ( param.GetType() != typeof( UIToggle ) || sender.GetType() != typeof( UIArena ) || !myHasShownDialog )
                return false;

            var aToggle = ( UIToggle )param;

            // Matched by reference against the arena's checkbox_Rewards toggle; other UIToggle
            // events from the arena are ignored.
            if ( aToggle == UIArena.GetUI_Arena().GetUICheckbox( "checkbox_Rewards" ) )
            {
                FSMManager.Singleton.SetState( myTutorial, "Tutorial_1012_03" );

                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();

                UIWindow.OpenEventBlock();

                return true;
            }

            return false;
        }

        public void OnEndOfDialog()
        {
            myHasShownDialog = true;

            UITutorialFocus.ShowFocus( UIArena.GetUI_Arena().name, "checkbox_Rewards" );
            UITutorialArrow.ShowArrow( UIArena.GetUI_Arena().name, "checkbox_Rewards" );
        }
    }
    /// <summary>
    /// Same dialog-then-highlight pattern, pointing at the HUD back button; pressing it moves on to
    /// Tutorial_1012_04.
    /// </summary>
    public class Tutorial_1012_03 : EmptyState
    {
        MainTutorialManager myTutorial;

        bool myHasShownDialog;

        public override void StartState(object client)
        {
            myTutorial = ( MainTutorialManager )client;
            myTutorial.PassedTime = 0.0f;

            myHasShownDialog = false;
        }

        public override void ExecuteState( object client )
        {
            if ( myHasShownDialog )
                return;

            if ( myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG )
            {
                var aTutorialDialog = ( UITutorialDialog )UIWindow.GetUIWindowWithName( "UITutorialDialog" );

                aTutorialDialog.Open( new[]{ "TUTORIAL_QUEST_1012_03" }, new[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, OnEndOfDialog, true );

                UIWindow.CloseEventBlock();

                myHasShownDialog = true;
            }
        }

        public override bool OnGUIEvent( object client, object param, object sender )
        {
            if ( param.GetType() != typeof( UIButton ) || sender.GetType() != typeof( UIHUD ) || !myHasShownDialog )
                return false;

            var aButtonGUI = ( UIButton )param;

            if ( aButtonGUI == UIHUD.GetUI_HUDMain().GetUIButton( "button_back" ) )
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1012_04");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Cleanup lives in EndState, so highlight and event block are cleared when the state is
        /// left, not in OnGUIEvent.
        /// </summary>
        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();

            UIWindow.OpenEventBlock();
        }

        public void OnEndOfDialog()
        {
            myHasShownDialog = true;

            UITutorialFocus.ShowFocus( UIHUD.GetUI_HUDMain().name, "button_back" );
            UITutorialArrow.ShowArrow( UIHUD.GetUI_HUDMain().name, "button_back" );
        }
    }
    /// <summary>
    /// Highlights the arena's swap button on the first tick, with no delay, and advances when it is
    /// pressed.
    /// </summary>
    public class Tutorial_1012_04 : EmptyState
    {
        MainTutorialManager myTutorial;

        bool myFocused;

        public override void StartState(object client)
        {
            myTutorial = ( MainTutorialManager )client;

            myTutorial.PassedTime = 0.0f;

            myFocused = false;
        }

        public override void ExecuteState( object client )
        {
            // PassedTime is zeroed but not read here; the flag alone limits the highlight to one
            // showing.
            if ( myFocused )
                return;

            UITutorialFocus.ShowFocus( UIArena.GetUI_Arena().name, "button_Swap" );
            UITutorialArrow.ShowArrow( UIArena.GetUI_Arena().name, "button_Swap" );

            UIWindow.CloseEventBlock();

            myFocused = true;
        }

        public override void EndState(object client)
        {
            UITutorialArrow.CloseArrow();
            UITutorialFocus.CloseFocus();

            UIWindow.OpenEventBlock();
        }

        public override bool OnGUIEvent( object client, object param, object sender )
        {
            // The HUD back button is matched first, before the sender and focus checks, so a press
            // of it returns true here and never reaches the swap transition.
            if ( param.GetType() == typeof( UIButton ) && (( UIButton ) param) == UIHUD.GetUI_HUDMain().GetUIButton( "button_back" ) )
                return true;

            if ( param.GetType() != typeof( UIButton ) || sender.GetType() != typeof( UIArena ) || !myFocused )
                return false;

            var aButtonGUI = ( UIButton )param;

            if ( aButtonGUI == UIArena.GetUI_Arena().GetUIButton( "button_Swap" ) )
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1012_05");

                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Highlights the challenger checkbox; toggling it opens a two-page dialog whose callback moves
    /// on to Tutorial_1012_06.
    /// </summary>
    public class Tutorial_1012_05 : EmptyState
    {
        MainTutorialManager myTutorial;

        bool myFocused;

        /// <summary>
        /// Set when the dialog opens, so later toggles of the checkbox are ignored and the dialog
        /// is not opened again.
        /// </summary>
        bool myShowingDialog;

        public override void StartState(object client)
        {
            myTutorial = ( MainTutorialManager )client;

            myTutorial.PassedTime = 0.0f;

            myFocused = false;
            myShowingDialog = false;
        }

        public override void ExecuteState( object client )
        {
            if ( myFocused )
                return;

            UITutorialFocus.ShowFocus( UIArena.GetUI_Arena().name, "checkbox_Challenger" );
            UITutorialArrow.ShowArrow( UIArena.GetUI_Arena().name, "checkbox_Challenger" );

            UIWindow.CloseEventBlock();

            myFocused = true;
        }

        public override bool OnGUIEvent( object client, object param, object sender )
        {
            if ( param.GetType() != typeof( UIToggle ) || sender.GetType() != typeof( UIArena ) || !myFocused || myShowingDialog )
                return false;

            var aToggle = ( UIToggle )param;

            if ( aToggle == UIArena.GetUI_Arena().GetUICheckbox( "checkbox_Challenger" ) )
            {
                myShowingDialog = true;

                UITutorialArrow.CloseArrow();
                UITutorialFocus.CloseFocus();

                var aTutorialDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");

                // Two text keys with one flag each, in matching order; the transition waits for
                // OnEndOfDialog instead of happening here.
                aTutorialDialog.Open(new[] { "TUTORIAL_QUEST_1012_04", "TUTORIAL_QUEST_1012_05" }, new[] { true, false }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, OnEndOfDialog, true);

                return true;
            }

            return false;
        }

        public void OnEndOfDialog()
        {
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1012_06");
        }
    }
    /// <summary>
    /// Highlights the duel button straight away in StartState; with no flag guard, any press of
    /// that button from the arena moves to Tutorial_1012_End.
    /// </summary>
    public class Tutorial_1012_06 : EmptyState
    {
        MainTutorialManager myTutorial;

        public override void StartState(object client)
        {
            myTutorial = ( MainTutorialManager )client;

            myTutorial.PassedTime = 0.0f;

            UITutorialFocus.ShowFocus( UIArena.GetUI_Arena().name, "button_Duel" );
            UITutorialArrow.ShowArrow( UIArena.GetUI_Arena().name, "button_Duel" );
        }

        public override bool OnGUIEvent( object client, object param, object sender )
        {
            if ( param.GetType() != typeof( UIButton ) || sender.GetType() != typeof( UIArena ) )
                return false;

            var aButtonGUI = ( UIButton )param;

            if ( aButtonGUI == UIArena.GetUI_Arena().GetUIButton( "button_Duel" ) )
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1012_End");

                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Final state; it keeps no MainTutorialManager field and uses MainTutorialManager.Singleton
    /// directly.
    /// </summary>
    public class Tutorial_1012_End : EmptyState
    {
        bool myIsDialogFinished;

        public override void StartState(object client)
        {
            myIsDialogFinished = false;
        }

        /// <summary>
        /// Only string events matter. While a PVP opponent is set and the dialog hasn't finished,
        /// one containing STARTPUZZLE in any letter case (e.g. "StartPuzzle_PvP") sends a quest
        /// check through ClientNetwork, opens the last dialog and returns false. Other strings
        /// return true; non-string parameters return false.
        /// </summary>
        public override bool OnEvent(object client, object param, object sender)
        {
            if (param.GetType() != typeof(string))
                return false;

            var aStateName = (string)param;

            if (aStateName.ToUpper().Contains("STARTPUZZLE") && FriendDataTable.Singleton.PVPOpponent != null && !myIsDialogFinished)
            {
                ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true, string.Empty);

                var aTutorialDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
                aTutorialDialog.Open(new[] { "TUTORIAL_QUEST_1012_06" }, new[] { true }, UITutorialDialog.TutorialKind.TUTORIAL_QUEST, OnEndOfDialog, true);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks the dialog done, starts the game through TurnManager, then leaves the tutorial
        /// chain by setting the empty state.
        /// </summary>
        public void OnEndOfDialog()
        {
            myIsDialogFinished = true;

            TurnManager.Singleton.StartGame();
            FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EMPTY_STATE_TYPENAME);
        }
    }
    #endregion Arena

    /// <summary>
    /// Delay in seconds that Tutorial_1012_02 and Tutorial_1012_03 compare against PassedTime
    /// before opening their dialogs.
    /// </summary>
    const float DELAY_TO_SHOW_DIALOG = 0.2f;
}
