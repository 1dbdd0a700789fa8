/*
 * Nested FSM states that lead the player from the navigation world button, to the DRAGON map
 * button, the zone and subzone buttons, and then the friend hench window's dialog and start
 * button. The flow ends by waiting for a battle result. The zone and subzone windows may not exist
 * when their state starts, so ExecuteState looks them up again about every 0.5 s of PassedTime. An
 * event block covers the wait and is closed once the window is found. The end state reports the
 * quest when battle "10101" is won, and sends the flow back to Tutorial_1002_03 when it is lost.
 */
using UnityEngine;
using FiniteStateMachine;
using JaltaTo;
using System;
public class Tutorial_1002
{
    /// <summary>
    /// Seconds waited before the second focus in Tutorial_1002_Start and the dialog in
    /// Tutorial_1002_04. This field is separate from the 0.1 s value in Tutorial_1001.
    /// </summary>
    private static readonly float DELAY_TO_SHOW_DIALOG = 1f;

    public class Tutorial_1002_Start : EmptyState
    {
        private MainTutorialManager myTutorial = null;

        private bool myHasFocused;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            // The focus is shown at once and then again after the delay. Clicks on the world
            // button are not claimed until that second showing sets myHasFocused.
            UITutorialFocus.ShowFocus("UINavigation", "button_world");
            UITutorialArrow.ShowArrow("UINavigation", "button_world");
            myHasFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (myHasFocused){ return;}

            if(myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                UITutorialFocus.ShowFocus("UINavigation", "button_world");
                UITutorialArrow.ShowArrow("UINavigation", "button_world");
                myHasFocused = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if ((typeof(UINavigation) != sender.GetType()) || (typeof(UIButton) != param.GetType()) || myHasFocused == false)
            { return false; }

            UINavigation uiWindow = (UINavigation)sender;
            UIButton uiButton = (UIButton)param;

            if (uiButton == uiWindow.GetUIButton("button_world"))
            {
                AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] { "Map_FTUE" },
                                        default(AnalyticsManager.RGACURRENCY), null, null);
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1002_01");
                return true;
            }

            return false;
        }
    }

    public class Tutorial_1002_01 : EmptyState
    {
        private MainTutorialManager myTutorial = null;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;
            // The DRAGON encounter point is unlocked before its map button is focused. Later
            // states repeat the same call when they find the zone or subzone window.
            ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 1);

            UITutorialFocus.ShowFocus("WorldMap", "button_DRAGON");
            UITutorialArrow.ShowArrow("WorldMap", "button_DRAGON");
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if ((typeof(WorldMap) != sender.GetType()) || (typeof(UIButton) != param.GetType()))
            { return false; }

            WorldMap uiWindow = (WorldMap)sender;
            UIButton uiButton = (UIButton)param;

            if (uiButton == uiWindow.GetUIButton("button_DRAGON"))
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1002_02");
                return true;
            }

            return false;
        }

    }

    public class Tutorial_1002_02 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private Zone myZone;
        private bool myFocused = false;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            UITutorialFocus.CloseFocus();
            UITutorialArrow.CloseArrow();
            // The event block covers the time while the DRAGON zone window may still be missing.
            // ExecuteState closes it once the Zone is found.
            UIWindow.OpenEventBlock();
            UIWindow zone = UIWindow.GetUIWindowWithName("DRAGON");
            if (zone != null)
            {
                // The as-cast gives null if the window is not a Zone, and ExecuteState treats that
                // the same as a missing window.
                myZone = zone as Zone;
                ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 1);
            }

            myFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFocused) { return; }

            // Every 0.5 s it tries the lookup again. On success it closes the block, focuses
            // button_1, and places the arrow 0.2 above the button; for example, a button at (1.0,
            // -0.5) puts the arrow at (1.0, -0.3). On failure it resets the timer.
            if (myTutorial.PassedTime > 0.5f)
            {
                if (myZone == null)
                {
                    UIWindow zone = UIWindow.GetUIWindowWithName("DRAGON");
                    if (zone != null)
                    {
                        myZone = zone as Zone;
                        ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 1);
                    }
                }

                if (myZone != null)
                {
                    UIWindow.CloseEventBlock();
                    UITutorialFocus.ShowFocus(myZone.name, "button_1");
                    UIButton button = myZone.GetUIButton("button_1");
                    UITutorialArrow.ShowArrow(button.transform.position.x, button.transform.position.y + 0.2f);

                    myFocused = true;
                }
                else
                {
                    myTutorial.PassedTime = 0f;
                }// 해당 몬스터가 잡혀오기까지 대기시간.
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // Clicks are ignored until the focus is shown. The name check below skips Zone windows
            // other than the one found.
            if ((typeof(Zone) != sender.GetType()) || (typeof(UIButton) != param.GetType()) || myFocused == false)
            { return false; }

            Zone uiWindow = (Zone)sender;
            UIButton uiButton = (UIButton)param;

            if (uiWindow.name.Equals(myZone.name) == false) { return false; }

            if (uiButton == uiWindow.GetUIButton("button_1"))
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1002_03");
                return true;
            }

            return false;
        }
    }

    public class Tutorial_1002_03 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private Subzone mySubzone;
        private bool myHasFocused = false;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myTutorial.PassedTime = 0f;

            // If the subzone window already exists, the event block opens and the old focus closes
            // here. Otherwise ExecuteState keeps looking for the window.
            UIWindow subzone = UIWindow.GetUIWindowWithName("DRAGON_01");
            if (subzone != null)
            {
                mySubzone = subzone as Subzone;
                ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 1);
                UIWindow.OpenEventBlock();
                UITutorialFocus.CloseFocus();
                UITutorialArrow.CloseArrow();
            }

            myHasFocused = false;
        }

        public override void ExecuteState(object client)
        {
            if (myHasFocused) { return; }

            if (myTutorial.PassedTime > 0.5f)
            {
                if (mySubzone == null)
                {
                    UIWindow subzone = UIWindow.GetUIWindowWithName("DRAGON_01");
                    if (subzone != null)
                    {
                        mySubzone = subzone as Subzone;
                        ScreenManager.Singleton.UnlockEncounterPoint(EncounterData.DungeonKind.DRAGON, 1, 1);
                    }
                }

                if (mySubzone != null)
                {
                    UIWindow.CloseEventBlock();
                    UITutorialFocus.ShowFocus(mySubzone.name, "button_1");
                    UITutorialArrow.ShowArrow(mySubzone.name, "button_1");

                    myHasFocused = true;
                }
                // PassedTime is reset whether or not the subzone was found. Once it is found,
                // myHasFocused stops further polling.
                myTutorial.PassedTime = 0f;// 해당 몬스터가 잡혀오기까지 대기시간.
            }
        }
        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // Unlike Tutorial_1002_02, clicks are gated on the subzone having been found, not on
            // the focus flag.
            if ((typeof(Subzone) != sender.GetType()) || (typeof(UIButton) != param.GetType()) || mySubzone == null)
            { return false; }

            Subzone uiWindow = (Subzone)sender;
            UIButton uiButton = (UIButton)param;

            if (uiWindow.name.Equals(mySubzone.name) == false) { return false; }

            if (uiButton == uiWindow.GetUIButton("button_1"))
            {
                // The event block is reopened while the friend hench window loads.
                // Tutorial_1002_04 closes it when it shows its dialog.
                UIWindow.OpenEventBlock();
                UITutorialFocus.CloseFocus();
                UITutorialArrow.CloseArrow();
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1002_04");
                return true;
            }

            return false;
        }

        public override bool OnEvent(object client, object param, object sender)
        {
            // Only a bool event sent by UIFriendHench is claimed while this state is active.
            if (param.GetType() != typeof(bool) ||
                sender.GetType() != typeof(UIFriendHench))
            {
                return false;
            }

            return true;
        }
    }

    public class Tutorial_1002_04 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private UIWindow myFriendHench;
        private bool myHasShownDialog = false;
        private bool myHasMovedToRandomUser;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myFriendHench = UIWindow.GetUIWindowWithName("UIFriendHench");
            // Clearing this on each entry lets ExecuteState open the dialog once the window is
            // open and the delay has passed, which also closes the event block from the previous
            // state.
            myHasShownDialog = false;
            // If the window is not open yet, PassedTime is not reset here, and ExecuteState waits
            // until IsOpened becomes true.
            if (myFriendHench.IsOpened == false) { return; }

            myTutorial.PassedTime = 0f;
            myHasMovedToRandomUser = false;
        }

        public override void ExecuteState(object client)
        {
            if (myFriendHench.IsOpened == false || myHasShownDialog) { return; }

            if (myTutorial.PassedTime > DELAY_TO_SHOW_DIALOG)
            {
                UIWindow.CloseEventBlock();
                UITutorialDialog myUITutorialDialog = (UITutorialDialog)UIWindow.GetUIWindowWithName("UITutorialDialog");
                // Two pages with the flags true and false. EndOfDialog moves to Tutorial_1002_05
                // when the dialog finishes.
                myUITutorialDialog.Open(new string[] { "TUTORIAL_QUEST_1002_01", "TUTORIAL_QUEST_1002_02" },
                                        new bool[] { true, false },
                                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                                        EndOfDialog,
                                        true,
										false);
                myHasShownDialog = true;
            }
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            // Every path returns false, so this state claims no GUI event.
            if ((typeof(UIToggle) != param.GetType()) ||
                (typeof(UIFriendHench) != sender.GetType()) ||
                myHasMovedToRandomUser)
            {
                return false;
            }

            return false;
        }

        public void EndOfDialog()
        {
            FSMManager.Singleton.SetState(myTutorial, "Tutorial_1002_05");
        }
    }

    public class Tutorial_1002_05 : EmptyState
    {
        private MainTutorialManager myTutorial = null;
        private UIFriendHench myFriendHench;
        private UIButton myTargetSlot;

        public override void StartState(object client)
        {
            myTutorial = (MainTutorialManager)client;
            myFriendHench = (UIFriendHench)UIWindow.GetUIWindowWithName("UIFriendHench");

            UITutorialFocus.ShowFocus(myFriendHench.name, "button_start");
            UITutorialArrow.ShowArrow(myFriendHench.name, "button_start");
        }

        public override void EndState(object client)
        {
            // The focus and arrow are cleared on leaving this state, for example after start moves
            // the flow to Tutorial_1002_End.
            UITutorialFocus.CloseFocus();
            UITutorialArrow.CloseArrow();
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            if ((typeof(UIButton) != param.GetType()) || (typeof(UIFriendHench) != sender.GetType()))
            { return false; }

            UIButton uiButton = (UIButton)param;

            if (uiButton == myFriendHench.GetUIButton("button_start"))
            {
                FSMManager.Singleton.SetState(myTutorial, "Tutorial_1002_End");
                return true;
            }

            return false;
        }
    }

    public class Tutorial_1002_End : EmptyState
    {
        public override bool OnEvent(object client, object param, object sender)
        {
            // A string event is claimed without any other action.
            if (param.GetType() == typeof(string))
            {
                return true;
            }

            if (param.GetType() != typeof(MainTutorialManager.BattleResult))
            {
                return false;
            }
            MainTutorialManager.BattleResult result = (MainTutorialManager.BattleResult)param;

            // Only battle ID "10101" is acted on. Results for other IDs are still claimed.
            if (result.ID.Equals("10101"))
            {
                // A win tracks analytics, reports the quest, and clears the FSM. A loss returns to
                // Tutorial_1002_03 so that the player starts again from the subzone button.
                if (result.IsForWin)
                {
                    AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] { "Mission_1_Completed" },
                        default(AnalyticsManager.RGACURRENCY), null, null);
                    ClientNetwork.CHECK_QUEST(MainTutorialManager.Singleton, 
                        MainTutorialManager.Singleton.CurrentTutorialQuest, string.Empty, 0, true, string.Empty);
                    FSMManager.Singleton.SetState(MainTutorialManager.Singleton, EmptyState.EMPTY_STATE_TYPENAME);
                }
                else
                {
                    FSMManager.Singleton.SetState((FSMClient)client, "Tutorial_1002_03" );
                }
            }

            return true;
        }
    }
}
