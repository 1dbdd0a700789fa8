/*
 * Switches the game between the world map, dungeon zones, subzones, town and menu screens, and
 * keeps one static instance for other code to reach. On start it hands its jump, unlock and
 * quest-arrow methods to the quest tables as delegates, then picks the first screen from the
 * pending subzone, special subzone or PVP state. Zone objects live in ScreenObjectList at the
 * index of their Screen value; a zone not yet spawned is loaded through AssetBundleManager, and a
 * coroutine resumes the jump one frame after the spawn callback. previousScreen, myCurSceenObj and
 * the pending subzone index are shared by the jump, point and unlock paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;

public partial class ScreenManager : MonoBehaviour, NetworkCaller {
    /// <summary>
    /// The order matters: values DragonZone through SpecialZone (1 to 9) are cast straight to and
    /// from EncounterData.DungeonKind, and ScreenObjectList is indexed by these values.
    /// </summary>
    public enum Screen {
        WorldMap,
        DragonZone,
        DevilZone,
        NatureZone,
        ElementalZone,
        MachineZone,
        AquaZone,
        ReservedZone01,
        ReservedZone02,
        SpecialZone,
        SubZone,

        Town,
        HenchCampus,
        TeamEdit,
        Stable,
        Fusion,
        RandomMix,
        FormulaMix,
        Evolve,
        Arena,
        None, // This is used when jumping to a UI directly
    }

    /// <summary>
    /// Keeps the numeric value, so AquaZone (6) becomes (DungeonKind)6; WorldMap, SubZone and every
    /// town or menu screen give INVALID.
    /// </summary>
    public static EncounterData.DungeonKind ConvertScreenToDungeonKind(Screen input)
    {
        if (input < Screen.DragonZone || input > Screen.SpecialZone)
            return EncounterData.DungeonKind.INVALID;
        else
            return (EncounterData.DungeonKind)input;
    }

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before Start runs and after the object
    /// is destroyed.
    /// </summary>
    private static ScreenManager mySingleton;
    public static ScreenManager Singleton {
        get {
            return mySingleton;
        }
    }

    public GameObject prefabHenchPortrait;
	
	/// <summary>
	/// Holds the dungeon screen a subzone was entered from. PointTo uses it to choose the back
	/// arrow, and the spawn coroutine uses it to pick the zone.
	/// </summary>
	public Screen previousScreen;
    public Screen currentScreen;

    /// <summary>
    /// Indexed by Screen value, for example index 1 for DragonZone. A null slot means that zone has
    /// not been spawned, which makes JumpTo load it first.
    /// </summary>
    public List<GameObject> ScreenObjectList;

    /// <summary>
    /// The screen object that is open now. It is unloaded when a subzone replaces it, and it is
    /// searched for unlock buttons.
    /// </summary>
    private GameObject myCurSceenObj;

    /// <summary>
    /// Zero-based subzone to open once an async zone spawn finishes; -1 means open the zone map
    /// instead. JumpTo stores subZoneID - 1, so subzone 3 is stored as 2 and subzone 0 as -1.
    /// </summary>
    private int mySpawnedSubzoneIndex = -1;

    /// <summary>
    /// Carries JumpTo's playUnlock flag across the async spawn to the changeScreen call in the
    /// coroutine.
    /// </summary>
    public bool NeedToPlayUnlockAfterSpawnZone = true;

    /// <summary>
    /// Registers this object as the singleton and delegate target, then chooses the start screen in
    /// priority order: a pending regular subzone or an in-progress world boss, then a special
    /// subzone, then a PVP opponent, then the town.
    /// </summary>
    void Start() {
        mySingleton = this;

        // The quest tables call back into these methods to unlock points, show the quest arrow and
        // jump between screens; the UI dictionary maps window names to the single-bool jump
        // methods.
        QuestManager.Singleton.DelegateUnlockEP = UnlockEncounterPoint;
        QuestManager.Singleton.DelegateUnlockSEP = UnlockSpecialEncounterPoint;
        QuestDataTable.Singleton.DelegatePointPath = PointTo;
        QuestDataTable.Singleton.DelegateJumpToTown = JumpToTown;
        QuestDataTable.Singleton.DelegateJumpToHenchCampus = JumpToHenchCampus;
        QuestDataTable.Singleton.DelegateJumpToUI = new Dictionary<string, QuestDataTable.JumpTo> {
			{"UITeam", JumpToTeamEdit},
            {"UIStable", JumpToStable},
            {"UIFusion", JumpToFusion},
            {"UIRandomMix", JumpToRandomMix},
            {"UIFormulaMix", JumpToFormulaMix},
            {"UIEvolve", JumpToEvolve},
            {"UIArena", JumpToArena},
            {"UIFriends", JumpToSocial},
            {"UIEvent", JumpToWorldBoss},
            {"UIStore", JumpToStore},
        };

        EncounterQuestDataTable.Singleton.DelegateJumpTo = JumpTo;

        // Both screens start as None, so the first jump below always takes the path that closes
        // town UIs.
        previousScreen = Screen.None;
        currentScreen = Screen.None;
        myCurSceenObj = null;
		
		if ((EncounterDataTable.Singleton.SubzoneToPlay != null && EncounterDataTable.Singleton.SubzoneToPlay.Dungeon != EncounterData.DungeonKind.INVALID) ||
            (WorldBossDataTable.Singleton.WorldBossToPlay != null && EncounterDataTable.Singleton.PreviouslySubzoneToPlay != null))
        {
            //We set it to previous value if user start or login game with World Boss in progress
            if (WorldBossDataTable.Singleton.WorldBossToPlay != null && EncounterDataTable.Singleton.PreviouslySubzoneToPlay != null) {
                EncounterDataTable.Singleton.SubzoneToPlay = EncounterDataTable.Singleton.PreviouslySubzoneToPlay;
            }

            // When the in-progress subzone is new, its own dungeon or zone is opened without the
            // unlock animation. A different dungeon goes to the world map, the same zone goes into
            // that subzone, and any other zone goes to its dungeon map (subzone 0).
            if (EncounterDataTable.Singleton.SubzoneInProgress.IsNew)
            {
                if (EncounterDataTable.Singleton.SubzoneInProgress.Dungeon != EncounterDataTable.Singleton.SubzoneToPlay.Dungeon)
                {
                    changeScreen(Screen.WorldMap, null, false);
                }
                else if (EncounterDataTable.Singleton.SubzoneInProgress.ZoneID == EncounterDataTable.Singleton.SubzoneToPlay.ZoneID)
                {
                    JumpTo(EncounterDataTable.Singleton.SubzoneInProgress.Dungeon, EncounterDataTable.Singleton.SubzoneInProgress.ZoneID, 0, false);
                }
                else
                {
                    JumpTo(EncounterDataTable.Singleton.SubzoneInProgress.Dungeon, 0, 0, false);
                }
            }
            else
            {
                // With nothing new, the player returns into the subzone they were playing, with
                // the unlock animation allowed.
                JumpTo(EncounterDataTable.Singleton.SubzoneToPlay.Dungeon, EncounterDataTable.Singleton.SubzoneToPlay.ZoneID, 0, true);
            }
        }
        else if (SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay != null)
        {
            // The special subzone is reopened directly only while at least one of its stages is
            // opened and not yet cleared.
            SpecialEncounterData[] targetZone = SpecialEncounterDataTable.Singleton.GetSpecialSubZoneData(SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID);
            bool hasOpen = false;
            for (int i = 0; i < targetZone.Length; i++)
            {
                if (targetZone[i].IsOpened && !targetZone[i].IsCleared)
                {
                    hasOpen = true;
                    break;
                }
            }

            if (hasOpen)
            {
                JumpTo(EncounterData.DungeonKind.SPECIAL, SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID, 0, false);
            }
            else
            {
                // Otherwise the first in-progress special entry decides the target; with no
                // entries, the special zone map opens.
                if (SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList.Count > 0 && SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList[0] != null)
                {
                    // An empty stage list sends the player to the special zone map (subzone 0)
                    // rather than into a subzone.
                    targetZone = SpecialEncounterDataTable.Singleton.GetSpecialSubZoneData(SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID);
                    if (targetZone.Length == 0)
                    {
                        JumpTo(EncounterData.DungeonKind.SPECIAL, 0, 0, false);
                    }
                    else
                    {
                        JumpTo(EncounterData.DungeonKind.SPECIAL, SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList[0].ZoneID, 0, false);
                    }
                }
                else
                {
                    JumpTo(EncounterData.DungeonKind.SPECIAL, 0, 0, false);
                }
            }
        }
        else if (FriendDataTable.Singleton.PVPOpponent != null)
        {
            // A pending PVP opponent takes the player straight to the arena.
            changeScreen(Screen.Arena, null, true);
        }
        else
        {
            // Default start screen when nothing is pending.
            changeScreen(Screen.Town, null, true);
        }
    }

    void OnDestroy() {
        mySingleton = null;
    }

    /// <summary>
    /// Spawn callback passed to AssetBundleManager.StartSpawning by JumpTo; the rest of the work
    /// runs in a coroutine.
    /// </summary>
    public void OnReadyToSpawnForChangeScreen(GameObject spawnedScreen)
    {
        StartCoroutine(SpawnedAndChangingScreen(spawnedScreen));
    }

    /// <summary>
    /// Waits one frame and then finishes the jump that JumpTo postponed: it opens the recorded
    /// subzone, or else the zone map from previousScreen. A null spawned object ends the jump with
    /// nothing shown.
    /// </summary>
    IEnumerator SpawnedAndChangingScreen(GameObject spawnedScreen)
    {
        yield return null;    // To ensure every objects are awaked

        if (spawnedScreen != null)
        {
            Zone targetZone = spawnedScreen.GetComponent<Zone>();

            // The index is reset to -1 after use, so a later spawn without a subzone falls through
            // to the zone map.
            if (mySpawnedSubzoneIndex > -1)
            {
                targetZone.SpawnSubzoneAndChangeToIt(mySpawnedSubzoneIndex, null);
                mySpawnedSubzoneIndex = -1;
                yield break;
            }

            // previousScreen was set to the dungeon by JumpTo, so the convert-and-cast round trip
            // gives back the same zone screen.
            changeScreen((Screen)ConvertScreenToDungeonKind(previousScreen), null, NeedToPlayUnlockAfterSpawnZone);
        }
    }

    /// <summary>
    /// Returns every spawned dungeon zone to the asset bundle pool. WorldMap at index 0 and the
    /// town and menu screens are not touched.
    /// </summary>
    public void Despawn()
    {
        GameObject targetWindowObj = null;
        Zone targetZone = null;
        // Covers indices 1 to 9, DragonZone through SpecialZone; SubZone (10) is excluded.
        for (int i = (int)Screen.DragonZone; i < (int)Screen.SubZone; i++)
        { 
            if (ScreenObjectList[i] == null)
                continue;
            targetWindowObj = ScreenObjectList[i];
            // The slot is emptied before despawning, so the next JumpTo to this dungeon respawns
            // the zone.
            ScreenObjectList[i] = null;

            if (targetWindowObj == null)
                continue;

            // Despawn
            targetZone = targetWindowObj.GetComponent<Zone>();
            targetZone.Despawn();
            targetZone.OnDespawned();
            
            AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_ZONE, targetWindowObj);
        }
        targetZone = null;
        targetWindowObj = null;
    }

    /// <summary>
    /// Closes the quest arrow, swaps the open screen for the given subzone object, and reports the
    /// visit to the quest system.
    /// </summary>
    public void changeToSubzoneScreen(GameObject screenToActivate, GameObject screenToDeactivate, bool playUnlock = true)
    {
        //close quest arrow
        UIWindow.GetUIWindowWithName("UIQuestArrow").Close();
        if (screenToDeactivate != null) {
            // Records which list screen is being left as previousScreen. Only a screen held in
            // ScreenObjectList can match; when screenToDeactivate is null the caller must set
            // previousScreen itself.
            for (int i = 0; i < ScreenObjectList.Count; i++) {
                if (ScreenObjectList[i] != screenToDeactivate)
                    continue;
                previousScreen = (Screen)i;
            }
        }

        // An explicit screen to deactivate wins; otherwise the current screen is closed.
        if (screenToDeactivate != null)
            UnloadScreen(screenToDeactivate);
        else if (myCurSceenObj != null)
            UnloadScreen(myCurSceenObj);

        LoadScreen(screenToActivate, playUnlock);

        currentScreen = Screen.SubZone;
        myCurSceenObj = screenToActivate;

        // The 1-based position of this subzone in its zone's SubzonesCanGo is the subzone ID sent
        // to CheckQuests. Index 2 becomes subzone 3. The list is filled first if it is still
        // empty.
        Zone zone = Zone.GetZone(screenToActivate.GetComponent<Subzone>().Dungeon);
        if (zone.SubzonesCanGo.Count == 0) {
            zone.UpdateSubzones();
        }

        for (int i = 0; i < zone.SubzonesCanGo.Count; i++) {
            if (screenToActivate != zone.SubzonesCanGo[i])
                continue;
            CheckQuests(zone.Dungeon, i + 1);
            break;
        }
    } 

    /// <summary>
    /// Navigates to a dungeon zone (subZoneID 0) or to one of its subzones (1-based), optionally
    /// aiming the game piece at encounter point epID. It spawns the zone asynchronously if needed,
    /// and if the subzone is already open it only moves the player.
    /// </summary>
    public void JumpTo(EncounterData.DungeonKind dungeon, int subZoneID, int epID = 0, bool playUnlock = true) 
    {
        // Town-side UIs are closed and the main HUD buttons shown only when leaving the town,
        // campus or the initial None state.
        if (currentScreen == Screen.Town || currentScreen == Screen.HenchCampus || currentScreen == Screen.None) {
            UIHUD.CloseUIsForWorldMap();
            if (UIHUD.GetUI_HUDMain() != null)
                UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
        }

        // The zone is not spawned yet, so the target and unlock flag are stored for
        // SpawnedAndChangingScreen and the method returns at once.
        if (ScreenObjectList[(int)dungeon] == null) {
            previousScreen = (Screen)dungeon;
            mySpawnedSubzoneIndex = subZoneID - 1;

            NeedToPlayUnlockAfterSpawnZone = playUnlock;
            // The network block is shown only when spawning actually started.
            if (AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_ZONE, dungeon.ToString(), OnReadyToSpawnForChangeScreen))
                UIWindow.OpenNetworkBlock();
            return;
        }

        // A subzoneID of 0 means the dungeon's own map screen.
        if (subZoneID == 0) {
            changeScreen((Screen)dungeon, null, playUnlock); //If subzone ID is 0 we will just change to WorldMap of dungeon
            return;
        }

        Zone screenObjZone = ScreenObjectList[(int)dungeon].GetComponent<Zone>();
        if (screenObjZone.SubzonesCanGo.Count == 0) {
            screenObjZone.UpdateSubzones();
        }

        // A null slot means this subzone object is not spawned yet; the zone spawns it and
        // switches to it.
        if (screenObjZone.SubzonesCanGo[subZoneID - 1] == null) {
            screenObjZone.SpawnSubzoneAndChangeToIt(subZoneID - 1, null);
            return;
        }
        else if (previousScreen == (Screen)dungeon && myCurSceenObj == screenObjZone.SubzonesCanGo[subZoneID - 1]) {
            // The target subzone is already open, so there is no screen change. With epID over 0
            // and an opened encounter, the player piece moves there directly.
            if (epID > 0) {
                // The key is dungeon number plus two-digit subzone and encounter IDs: dungeon 3,
                // subzone 2, point 5 gives "30205".
                EncounterData targetEncounter = EncounterDataTable.Singleton.Find(string.Format("{0}{1:D2}{2:D2}", (int)dungeon, subZoneID, epID));
                if (targetEncounter != null && targetEncounter.IsOpened) {
                    screenObjZone.SubzonesCanGo[subZoneID - 1].GetComponent<Subzone>().DirectPlayer(epID);
                }
            }
            return;
        }
        else {
            // For a subzone that is not open yet, the piece start point is stored for when it
            // loads.
            if (epID > 0) {
                screenObjZone.SubzonesCanGo[subZoneID - 1].GetComponent<Subzone>().InitialEPIDForGamePiece = epID;
            }
        }

        // Must be set here, because changeToSubzoneScreen only updates previousScreen when it is
        // given a screen to deactivate, and this call passes null.
        previousScreen = (Screen)dungeon;
        changeToSubzoneScreen(screenObjZone.SubzonesCanGo[subZoneID - 1], null, playUnlock);
    }
	
	/// <summary>
	/// Does nothing if that screen is already current. Otherwise it opens the town or campus UIs
	/// (toOpenUI false) or the matching menu window (true), then calls changeScreen.
	/// </summary>
	public void JumpTo(Screen jumpTo, bool toOpenUI) {
        if (currentScreen == jumpTo)
            return;

        // When toOpenUI is false, only Town and HenchCampus open anything; other screens go
        // straight to changeScreen.
        if (!toOpenUI) {
            if (jumpTo == Screen.Town) {
                UIHUD.OpenUIsForTown();
            }
            else if (jumpTo == Screen.HenchCampus) {
                UIHUD.OpenUIsForCampus();
            }
        }
        else {
            if (jumpTo == Screen.TeamEdit) {
                UITeam.OpenUIForTeamEdit();
            }
            else if (jumpTo == Screen.Arena){
                UIArena.OpenUIForArena();
            }
            else if (jumpTo == Screen.Stable) {
                UIStable.OpenUIForStable();
            }
            else if (jumpTo == Screen.Fusion) {
                UIFusion.OpenUIForFuse();
            }
            else if (jumpTo == Screen.RandomMix) {
                // The tutorial manager can refuse this window; a false result aborts the jump
                // before any screen change.
                if (MainTutorialManager.Singleton != null) {
                    if (MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIRandomMix")) == false) {
                        return;
                    }
                }
                UIRandomMix.OpenUIForRandomMix();
            }
            else if (jumpTo == Screen.FormulaMix) {
                if (MainTutorialManager.Singleton != null) {
                    if (MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIFormulaMix")) == false) {
                        return;
                    }
                }
                
                UIFormulaMix.OpenUIForFormulaMix();

                UINavigation.Singleton.UpdateNewFormulaMixingData(null);
            }
            else if (jumpTo == Screen.Evolve) {
                UIEvolve.OpenUIForEvolve();

                UINavigation.Singleton.UpdateNewEvolutionData(null);
            }
        }
        
        // Reached for every screen the tutorial does not block, including screens that opened no
        // UI above.
        changeScreen(jumpTo, null, true);
    }
	
	public void JumpToTown(bool toOpenUI)
    {
        this.JumpTo(Screen.Town, toOpenUI);
    }

    public void JumpToHenchCampus(bool toOpenUI)
    {
        this.JumpTo(Screen.HenchCampus, toOpenUI);
    }

    /// <summary>
    /// These menu jumps ignore toOpenUI and always open their window; the parameter only makes them
    /// fit the QuestDataTable.JumpTo delegate signature.
    /// </summary>
    public void JumpToTeamEdit(bool toOpenUI)
    {
        this.JumpTo(Screen.TeamEdit, true);
    }

    public void JumpToStable(bool toOpenUI)
    {
        this.JumpTo(Screen.Stable, true);
    }

    public void JumpToFusion(bool toOpenUI)
    {
        this.JumpTo(Screen.Fusion, true);
    }

    public void JumpToRandomMix(bool toOpenUI)
    {
        this.JumpTo(Screen.RandomMix, true);
    }

    public void JumpToFormulaMix(bool toOpenUI)
    {
        this.JumpTo(Screen.FormulaMix, true);
    }

    public void JumpToEvolve(bool toOpenUI)
    {
        this.JumpTo(Screen.Evolve, true);
    }

    /// <summary>
    /// Checks run in order before the arena opens. Too many hench offers a trip to the stable, and
    /// an empty first PVP team slot offers team editing. With 4 or fewer cached opponents, fresh
    /// data is fetched and OnSuccessfulCall finishes the jump.
    /// </summary>
    public void JumpToArena(bool toOpenUI)
    {
        // Transport from other place such as Store or Quest
        if (HenchUserDataTable.Singleton.IsOverflowed)
        {
            // Ask if want to go to stable to overflow
            UIWindow.ShowMessagebox(
                LocalizeUILabel.Get("11_DESCRIPTION", "MESSAGEBOX"),
                OnOverflowHench,
                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                LocalizeUILabel.Get("11_YES", "MESSAGEBOX"),
                LocalizeUILabel.Get("11_NO", "MESSAGEBOX"),
                true
            );
            return;
        }
        // Slot 0 of the PVP team must be filled to enter the arena.
        if (HenchTeamDataTable.Singleton.PVPTeamData.GetMember(0) == null)
        {
            UIWindow.ShowMessagebox(
                LocalizeUILabel.Get("52_DESCRIPTION", "MESSAGEBOX"),
                OnEditTeam,
                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                LocalizeUILabel.Get("52_YES", "MESSAGEBOX"),
                LocalizeUILabel.Get("52_NO", "MESSAGEBOX"),
                true
            );
        }
        else
        {
            // Both requests report to this object; only the opponent response is handled by
            // OnSuccessfulCall, which then opens the arena.
            if (FriendDataTable.Singleton.OpponentList.Count <= 4)
            {
                UIWindow.OpenNetworkBlock();
                ClientNetwork.GET_PVPOPPONENT(this);
                ClientNetwork.GET_PVPRANKING(this);
            }
            else
            {
                this.JumpTo(Screen.Arena, true);
            }
        }
    }

    /// <summary>
    /// Moves to the town before opening the friends window. If fewer than 10 rentable random users
    /// are cached, 15 more are requested, and UINavigation handles the reply.
    /// </summary>
    public void JumpToSocial(bool toOpenUI)
    {
        changeScreen(Screen.Town, null);
        if (FriendDataTable.Singleton.GetRentableRandomUserList().Count < 10)
        {
            ClientNetwork.GET_RANDOMUSER(UINavigation.Singleton, 15);
        }
        UIFriends.OpenUIForFriends();
    }

    /// <summary>
    /// Opens the event window over the town only while at least one world boss is opened; otherwise
    /// it shows a notice.
    /// </summary>
    public void JumpToWorldBoss(bool toOpenUI)
    {
        if (WorldBossDataTable.Singleton.GetOpenedWorldBossData().Length > 0)
        {
            changeScreen(Screen.Town, null);
            UIEvent.OpenUIForEvent();
        }
        else {
            UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("53_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
        }
    }

    /// <summary>
    /// Opens the store over whatever screen is current, without calling changeScreen.
    /// </summary>
    public void JumpToStore(bool toOpenUI)
    {
        UIStore.OpenUIForStore(UIStore.TransactionType.INVALID, false);
    }
	
	/// <summary>
	/// Shows the quest arrow on the button that leads one step toward the given dungeon and subzone
	/// from the current screen. No arrow is shown on Arena or None.
	/// </summary>
	public void PointTo(EncounterData.DungeonKind dungeon, int subZoneID) {
        if (currentScreen == Screen.Town) {
            Vector3 v3Pos = UINavigation.Singleton.GetUIButton("button_world").transform.position;
            UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
        }
        else if (currentScreen == Screen.HenchCampus) {
            Vector3 v3Pos = UIHUD.Singleton.GetUIButton("button_back").transform.position;
            UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
        }
        else if (currentScreen == Screen.TeamEdit) {
            Vector3 v3Pos = UIHUD.Singleton.GetUIButton("button_back").transform.position;
            UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
        }
        else if (currentScreen >= Screen.Stable && currentScreen <= Screen.Evolve) {
            // Covers Stable, Fusion, RandomMix, FormulaMix and Evolve, which lie between those
            // values in the enum.
            Vector3 v3Pos = UIHUD.Singleton.GetUIButton("button_townMap").transform.position;
            UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
        }
        else if (currentScreen == Screen.WorldMap) {
            // Index 0 of ScreenObjectList is the world map; the button is named after the dungeon
            // kind.
            Vector3 v3Pos = ScreenObjectList[0].GetComponent<WorldMap>().GetUIButton("button_" + dungeon.ToString()).transform.position;
            UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
        }
        else if (currentScreen >= Screen.DragonZone && currentScreen < Screen.SubZone) { // If we are in any dungeon currently
            // This branch includes SpecialZone. Inside the target dungeon the arrow points to
            // "button_" plus the subzone ID, for example "button_3"; in any other dungeon it
            // points to the HUD back button.
            EncounterData.DungeonKind currentDungeon = ConvertScreenToDungeonKind(currentScreen);
            if (currentDungeon == dungeon) { // If If we are in correct dungeon now, show subzone
                Zone targetZone = ScreenObjectList[(int)dungeon].GetComponent<Zone>();
                Vector3 v3Pos = targetZone.GetUIButton("button_" + subZoneID).transform.position;
                UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
            }
            else { // If we are in wrong dungeon now, back to world map
                Vector3 v3Pos = UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_back").transform.position;
                UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
            }
        }
        else if (currentScreen == Screen.SubZone) {
            // A subzone entered without a dungeon in previousScreen converts to INVALID and points
            // to the town map button; otherwise it points to the back button.
            EncounterData.DungeonKind targetDubgeonKind = ConvertScreenToDungeonKind(previousScreen);
            if (targetDubgeonKind == EncounterData.DungeonKind.INVALID) {
                Vector3 v3Pos = UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_townMap").transform.position;
                UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
            }
            else {
                Vector3 v3Pos = UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_back").transform.position;
                UIQuestArrow.ShowArrow(v3Pos.x, v3Pos.y);
            }
        }
    }

    public void UnlockEncounterPoint(EncounterData.DungeonKind dungeon, int subzoneID, int epID) {
        UnlockEncounterPoint(dungeon, subzoneID, epID, null);
    }

    /// <summary>
    /// Plays the unlock animation on the button for the newly opened point, chosen by the current
    /// screen: the dungeon button on the world map, the subzone button in a zone, or the encounter
    /// button in a subzone. Nothing plays unless there is new progress.
    /// </summary>
    public void UnlockEncounterPoint(EncounterData.DungeonKind dungeon, int subzoneID, int epID, Grid2D.OnFinishUnlock onFinishUnlock) {
        // For special dungeons, at least one in-progress special entry must be new, and the
        // animation plays only inside a subzone.
        if (dungeon == EncounterData.DungeonKind.SPECIAL) {
            bool hasNew = false;
            for (int i = 0; i < SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList.Count; i++) {
                if (SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList[i].IsNew) {
                    hasNew = true;
                    break;
                }
            }

            if (hasNew == false)
                return;
            
            if(currentScreen == Screen.SubZone)
                myCurSceenObj.GetComponent<Subzone>().GetUIButton("button_" + epID).GetComponent<Grid2D>().PlayUnlock(onFinishUnlock);
        }
        else {
            // For regular dungeons, the single in-progress subzone must be new.
            if (EncounterDataTable.Singleton.SubzoneInProgress.IsNew == false)
                return;

            if (currentScreen == Screen.WorldMap)
                myCurSceenObj.GetComponent<WorldMap>().GetUIButton("button_" + dungeon.ToString()).GetComponent<Grid2D>().PlayUnlock(onFinishUnlock);
            else if (currentScreen >= Screen.DragonZone && currentScreen < Screen.SubZone)
                myCurSceenObj.GetComponent<Zone>().GetUIButton("button_" + subzoneID).GetComponent<Grid2D>().PlayUnlock(onFinishUnlock);
            else if (currentScreen == Screen.SubZone)
                myCurSceenObj.GetComponent<Subzone>().GetUIButton("button_" + epID).GetComponent<Grid2D>().PlayUnlock(onFinishUnlock);
        }
    }

    public void UnlockSpecialEncounterPoint(int subzoneID, int epID) {
        UnlockEncounterPoint(EncounterData.DungeonKind.SPECIAL, subzoneID, epID, null);
    }

    /// <summary>
    /// Reports a visit to a subzone as a quest destination. The key is dungeon number plus
    /// two-digit subzone, so dungeon 2, subzone 7 gives "207".
    /// </summary>
    void CheckQuests(EncounterData.DungeonKind dungeon, int subZoneID) {
        QuestManager.CheckQuests(QuestData.DestCondKind.SUB_ZONE, string.Format("{0}{1:D2}", (int)dungeon, subZoneID), QuestData.CountCondKind.NONE, QuestData.BoolCondKind.NONE, string.Empty, null);
    }

    /// <summary>
    /// Opens a screen object after playing the unlock animation for any new progress on it; returns
    /// false only for a null object. The type checks compare the exact UIWindow component type, so
    /// subclasses of WorldMap, Zone or Subzone do not match.
    /// </summary>
    bool LoadScreen(GameObject obj, bool playUnlock = true)
    {
        if (obj == null)
        {
            ZENTATROLogger.Log("Cannot load NULL screen object", ZENTATROLogger.LEVEL.ERROR);
            return false;
        }
        
		UIWindow screen = obj.GetComponent<UIWindow>();
        Subzone subZone = screen.GetComponent<Subzone>();

        UIButton button = null;

        // Special subzones play the unlock on the first in-progress entry's stage button for this
        // zone, whatever the playUnlock flag is.
        if (screen.GetType() == typeof(Subzone) && subZone != null && subZone.Dungeon == EncounterData.DungeonKind.SPECIAL) {
            SpecialEncounterData lastInprogress = null;
            for (int i = 0; i < SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList.Count; i++) {
                if (SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList[i].ZoneID == subZone.ZoneID) {
                    lastInprogress = SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList[i];
                    break;
                }
            }

            if (lastInprogress != null) {
                button = screen.GetUIButton("button_" + lastInprogress.StageID);
                if (button == null) {
                    ZENTATROLogger.Log("Special Encounter button named button_" + lastInprogress.StageID + " doesnt' exist", ZENTATROLogger.LEVEL.ERROR);
                }
                else {
                    button.GetComponent<Grid2D>().PlayUnlock(null);
                }
            }
        }
        else {
            EncounterData lastInprogress = EncounterDataTable.Singleton.SubzoneInProgress;
            // Regular screens play the unlock only when requested and the in-progress subzone is
            // new, and only on a screen that contains it: the world map, the zone of its dungeon,
            // or its own subzone.
            if (playUnlock && lastInprogress.IsNew) {
                if (screen.GetType() == typeof(WorldMap)) {
                    button = screen.GetUIButton("button_" + lastInprogress.Dungeon.ToString());
                    if (button == null) {
                        ZENTATROLogger.Log("Zone button named button_" + lastInprogress.Dungeon.ToString() + " doesn't exit", ZENTATROLogger.LEVEL.ERROR);
                    }
                    else {
                        button.GetComponent<Grid2D>().PlayUnlock(null);
                    }
                }
                else if (screen.GetType() == typeof(Zone) && screen.GetComponent<Zone>().Dungeon == lastInprogress.Dungeon) {
                    button = screen.GetUIButton("button_" + lastInprogress.ZoneID);
                    if (button == null) {
                        ZENTATROLogger.Log("Subzone button named button_" + lastInprogress.ZoneID + " doesn't exist", ZENTATROLogger.LEVEL.ERROR);
                    }
                    else {
                        button.GetComponent<Grid2D>().PlayUnlock(null);
                    }
                }
                else if (screen.GetType() == typeof(Subzone) && subZone.Dungeon == lastInprogress.Dungeon && subZone.ZoneID == lastInprogress.ZoneID) {
                    button = screen.GetUIButton("button_" + lastInprogress.StageID);
                    if (button == null) {
                        ZENTATROLogger.Log("Encounter button named button_" + lastInprogress.StageID + " doesnt' exist", ZENTATROLogger.LEVEL.ERROR);
                    }
                    else {
                        button.GetComponent<Grid2D>().PlayUnlock(null);
                    }
                }    
            }
        }

        // The tutorial manager is told about every opened screen; its return value is ignored
        // here, unlike in JumpTo.
        if (MainTutorialManager.Singleton != null) {
            MainTutorialManager.Singleton.OnOpenUI(screen);
        }
        
        screen.Open(false);

        return true;
    }

    /// <summary>
    /// Closes the screen's window; a null object is ignored.
    /// </summary>
    void UnloadScreen(GameObject obj) 
    {
        if (obj == null)
            return;

        UIWindow screen = obj.GetComponent<UIWindow>();
        screen.Close();
    }

    /// <summary>
    /// Forwards only while a subzone is the current screen; otherwise the call does nothing.
    /// </summary>
    public void UpdateBoardPieceHench(bool forTeamChange = false) 
    {
        if (currentScreen == Screen.SubZone) {
            myCurSceenObj.GetComponent<Subzone>().UpdateBoardPieceHench(forTeamChange);
        }
    }

    /// <summary>
    /// True only while a subzone is current and its game piece is moving; any missing object or
    /// component gives false.
    /// </summary>
    public bool IsHenchGamePieceMoving {
        get {
            if (currentScreen != Screen.SubZone) {
                return false;
            }

            Subzone subzone = null;
            if (myCurSceenObj != null) {
                subzone = myCurSceenObj.GetComponent<Subzone>();
            }
            if (subzone == null) {
                return false;
            }

            return subzone.IsMovingGamePiece;
        }
    }

    /// <summary>
    /// Prompt callback shared by the empty-team and no-opponent messages; only a yes answer opens
    /// team editing.
    /// </summary>
    private void OnEditTeam(bool isYes)
    {
        if (isYes)
        {
            UITeam.OpenUIForTeamEdit();
            Singleton.changeScreen(ScreenManager.Screen.TeamEdit, null);
        }
    }

    /// <summary>
    /// On yes, jumps to the stable so the player can resolve the hench overflow.
    /// </summary>
    private void OnOverflowHench(bool isYes)
    {
        if (isYes)
        {
            JumpToStable(true);
        }
    }

    /// <summary>
    /// Handles only the PVP opponent fetch: it removes the network block, then opens the arena or
    /// asks the player to edit their team. Other successful calls are ignored.
    /// </summary>
    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
        if (funcID == FUNC_ID.FN_ID_GET_PVPOPPONENT)
        {
            UIWindow.CloseNetworkBlock();

            // A null param means no opponents came back, so the player is offered team editing
            // instead of the arena.
            FriendDataTable opponents = (FriendDataTable)param;
            if (opponents == null)
            {
                UIWindow.ShowMessagebox(
                    LocalizeUILabel.Get("22_DESCRIPTION", "MESSAGEBOX"),
                    OnEditTeam,
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                    LocalizeUILabel.Get("22_YES", "MESSAGEBOX"),
                    LocalizeUILabel.Get("22_NO", "MESSAGEBOX"),
                    true
                );
            }
            else
            {
                this.JumpTo(Screen.Arena, true);
            }
        }
    }

    /// <summary>
    /// Every failure is logged, but only a failed opponent fetch shows the reload message box.
    /// </summary>
    public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.FAIL)
    {
        ZENTATROLogger.Log("FuncID: " + funcID + " Result: " + resultCode);
        if (funcID == FUNC_ID.FN_ID_GET_PVPOPPONENT)
        {
            NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
        }
    }
}
