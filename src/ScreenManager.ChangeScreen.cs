using UnityEngine;

public partial class ScreenManager
{
    /// <summary>
    /// Leaves the current screen for screenTo: the screen being left closes and the new one opens
    /// through LoadScreen, with its unlock animation when playUnlock is set. screenToDeactivate,
    /// when given, is the screen object being left; otherwise it is the current one. A screen with
    /// no object of its own, such as a window opened by its caller, only changes the current
    /// screen.
    /// </summary>
    public void changeScreen(Screen screenTo, GameObject screenToDeactivate = null, bool playUnlock = true)
    {
        GameObject screenToActivate = (int)screenTo < ScreenObjectList.Count ? ScreenObjectList[(int)screenTo] : null;

        // A dungeon's zone comes from its asset bundle. Once spawned it is found by its window
        // name and kept in the list; before that JumpTo spawns it, and the spawn callback comes
        // back here.
        EncounterData.DungeonKind dungeon = ConvertScreenToDungeonKind(screenTo);
        if (screenToActivate == null && dungeon != EncounterData.DungeonKind.INVALID)
        {
            Zone zone = Zone.GetZone(dungeon);
            if (zone == null)
            {
                JumpTo(dungeon, 0, 0, playUnlock);
                return;
            }

            zone.OnSpawned();
            zone.transform.parent = transform;
            zone.transform.localPosition = Vector3.zero;
            zone.transform.localScale = Vector3.one;
            ScreenObjectList[(int)screenTo] = zone.gameObject;
            screenToActivate = zone.gameObject;
        }

        //close quest arrow
        UIWindow questArrow = UIWindow.GetUIWindowWithName("UIQuestArrow");
        if (questArrow != null)
        {
            questArrow.Close();
        }

        previousScreen = currentScreen;
        if (screenToDeactivate != null)
        {
            // List positions follow the Screen enum order, as in changeToSubzoneScreen.
            for (int i = 0; i < ScreenObjectList.Count; i++)
            {
                if (ScreenObjectList[i] == screenToDeactivate)
                {
                    previousScreen = (Screen)i;
                }
            }
            UnloadScreen(screenToDeactivate);
        }
        else if (myCurSceenObj != null)
        {
            UnloadScreen(myCurSceenObj);
        }

        currentScreen = screenTo;
        myCurSceenObj = screenToActivate;

        if (screenToActivate != null)
        {
            LoadScreen(screenToActivate, playUnlock);
        }
    }
}
