/*
 * Runs the evolve screen, where the player turns a max-level hench into its evolved form by
 * spending material henches and coins or gems. SetEvolveRecipe picks the base hench and fills up
 * to six material slots with the lowest-level spare copies. Slot buttons open a picker for
 * swapping in another copy. The mix button checks favorites and currency, then sends START_EVOLVE.
 * On success, EvolveHenches hides the UI, runs the evolve mini-game and sends
 * REQUEST_EVOLVERESULT; PlayResultEvent then switches to the MixResult window. The flags
 * myIsWaitingNetwork and myGameStarted block input while a request or the game is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JaltaTo;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Window controller for evolving. It passes itself to ClientNetwork calls, so the server replies
/// come back through OnSuccessfulCall and OnFailedCall.
/// </summary>
public class UIEvolve : UIWindow, NetworkCaller
{
    /// <summary>
    /// Records which material slot the same-hench picker will fill. SLOTA to SLOTF map in order to
    /// scriptHenchSlot1 to scriptHenchSlot6. NONE is the value before any slot button has been
    /// clicked.
    /// </summary>
    public enum HenchSlot
    {
        NONE = 0,
        SLOTA,
        SLOTB,
        SLOTC,
        SLOTD,
        SLOTE,
        SLOTF,
        RESULT,
    }

    /// <summary>
    /// Cached instance filled lazily by the Singleton getter.
    /// </summary>
    private static UIEvolve mySingleton;
    /// <summary>
    /// The getter finds the window named "UIEvolve" on first access, runs Init on it and caches it.
    /// Later Init calls from Start only repeat the parts Init does not guard.
    /// </summary>
    public static UIEvolve Singleton
    {
        get
        {
            if (mySingleton == null)
            {
                UIEvolve Instance = (UIEvolve)UIWindow.GetUIWindowWithName("UIEvolve");
                Instance.Init();
                mySingleton = Instance;
            }
            return mySingleton;
        }
    }

    /***********************/
    /* Evolving Game Prefab */
    /***********************/
    public GameObject PrefabEvolvingGame = null;



    /**********************************/
    /* Bases Henchs Data for Evolving */
    /**********************************/
    private HenchUserData baseHenchforEvolve = null;
    private HenchUserData materialHenchforEvolve_A = null;
    private HenchUserData materialHenchforEvolve_B = null;
    private HenchUserData materialHenchforEvolve_C = null;
    private HenchUserData materialHenchforEvolve_D = null;
    private HenchUserData materialHenchforEvolve_E = null;
    private HenchUserData materialHenchforEvolve_F = null;
    /// <summary>
    /// Material slot buttons. The henchUserData each one holds is what GetMaterialHenchs sends to
    /// the server and what IsHaveFavoritHench checks. Whatever a slot displays is therefore what
    /// gets consumed.
    /// </summary>
    private UIButtonHenchSlot scriptHenchSlot1 = null;
    private UIButtonHenchSlot scriptHenchSlot2 = null;
    private UIButtonHenchSlot scriptHenchSlot3 = null;
    private UIButtonHenchSlot scriptHenchSlot4 = null;
    private UIButtonHenchSlot scriptHenchSlot5 = null;
    private UIButtonHenchSlot scriptHenchSlot6 = null;
    /// <summary>
    /// User hench IDs picked for each slot by SetMaterialInfo, lowest level first, up to the
    /// recipe's required count. Only element 0 is shown on the slot button.
    /// </summary>
    private List<string> henchSlot1IDRef = new List<string> ();
    private List<string> henchSlot2IDRef = new List<string> ();
    private List<string> henchSlot3IDRef = new List<string> ();
    private List<string> henchSlot4IDRef = new List<string> ();
    private List<string> henchSlot5IDRef = new List<string> ();
    private List<string> henchSlot6IDRef = new List<string> ();
    /// <summary>
    /// Recipe currently applied. It is null after a reset, and the mix button refuses to start
    /// while it is null.
    /// </summary>
    private HenchEvolutionData mySelectedEvolveData = null;
    /// <summary>
    /// Set to true by SetEvolveRecipe when a recipe is given. SetMaterialInfo sets it back to false
    /// when any slot has too few spare copies. The mix button requires it to be true.
    /// </summary>
    private bool canEvolve = false;

    /******************************/
    /*      UIStable Update Data  */
    /******************************/
    public UIStable.UIStableFor previousSelectedSlot;

    /************************************/
    /* Manually re - init.              */
    /* Set this field to 'true' to      */
    /* re - init on the next opening;   */
    /* it is turned back to 'false'     */
    /* once done.                       */
    /************************************/
    public bool ToReInit;



    /// <summary>
    /// True when this window closes because of its own click handling, so UpdateValues keeps the
    /// recipe and slots. Every click handler sets it; the back and town-map buttons clear it so
    /// that closing resets the screen.
    /// </summary>
    private bool myIsTemporaryClosed = false;
    /// <summary>
    /// The UIWindow component on this object. Its OnWindowChange is bound to UpdateValues in Init.
    /// </summary>
    private UIWindow myWindow;
    /// <summary>
    /// Register that delivers button clicks on this layer to OnButtonClick and OnImageButtonClick.
    /// It also registers the buttons created in the picker and switches the UI camera on and off.
    /// </summary>
    private UICompRegister myUIRegiter;

    /*** For Same Hench UI ***/
    public GameObject objSameHenchView;
    /// <summary>
    /// Grid that holds the picker buttons created in OpenSameHenchView.
    /// </summary>
    public UIGrid gridSameSelectHenchView;
    public GameObject prefabSameHench;
    public GameObject imgArrow;
    /// <summary>
    /// Slot that the open picker writes into. Slot button clicks set it before OpenSameHenchView
    /// runs, and SameHenchClick reads it.
    /// </summary>
    private HenchSlot searchHenchID = HenchSlot.NONE;
    /// <summary>
    /// Maps each generated picker button name to its hench. It is cleared and rebuilt on every
    /// OpenSameHenchView call.
    /// </summary>
    private Dictionary<string, HenchUserData> myHenchDictionary = null;
    /// <summary>
    /// Grid position captured in Init. It is restored each time the picker opens, so the scroll
    /// offset from the last use is dropped.
    /// </summary>
    private Vector3 originalGridPosition;

    /*************************/
    /* slot machine for mix */
    /*************************/
    public Slotmachine slotMachine;
    /// <summary>
    /// Aid bomb currently applied to this evolve, or null. SetMixingAids sets it, and EvolveHenches
    /// hands it to the mini-game.
    /// </summary>
    private BombData mixingBomb = null;
    
    /*************************/
    /* Mix Physic Delay Time */
    /*************************/
    public float TimeToWaitToStartEndEvolveGame = 0.5f;
    
    /*******************/
    /* Evolving System */
    /*******************/
    private bool myGameStarted = false;
    /// <summary>
    /// Root of the instantiated mini-game prefab. DestroyEvolveGame destroys it.
    /// </summary>
    private GameObject myEvolvingGameRoot = null;
    /// <summary>
    /// Game component inside myEvolvingGameRoot. EvolveHenches polls it for game over, and
    /// PlayResultEvent plays its evolve animation.
    /// </summary>
    private EvolveGame evolvingGame = null;
    /// <summary>
    /// While true, Update ignores the back key and both click handlers return at once. It covers
    /// pending requests and the result animation.
    /// </summary>
    private bool myIsWaitingNetwork = false;
    /// <summary>
    /// Unity start hook. It runs Init so the slot references exist even if Singleton was never
    /// used.
    /// </summary>
    public override void Start()
    {
        Init();
    }

    private void OnDestroy()
    {

    }

    /// <summary>
    /// Looks up the window by name each time. Unlike Singleton, it neither calls Init nor caches
    /// the result.
    /// </summary>
    public static UIEvolve GetUI_Evolve()
    {
        return (UIEvolve)UIWindow.GetUIWindowWithName("UIEvolve");
    }

    public UIWindow GetUIWindow()
    {
        return myWindow;
    }

    /// <summary>
    /// Binds the window-change and click delegates once, guarded by null checks. The slot button
    /// lookups and the grid position capture run again on every call. The button names Hench1 to
    /// Hench6 bind slot index 0 to 5 to scriptHenchSlot1 to scriptHenchSlot6, which every switch in
    /// this class relies on.
    /// </summary>
    private void Init()
    {
        if (myWindow == null)
        {
            myWindow = GetComponent<UIWindow>();
            // Set window change delegate
            myWindow.OnWindowChange = UpdateValues;
        }
		
        if (myUIRegiter == null)
        {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
            myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
            myUIRegiter.SetOnImageButtonClickDelegate(OnImageButtonClick);
        }

        // Each slot.
        originalGridPosition = gridSameSelectHenchView.transform.localPosition;

        scriptHenchSlot1 = myWindow.GetUIButton("button_henchSlot_Hench1").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot2 = myWindow.GetUIButton("button_henchSlot_Hench2").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot3 = myWindow.GetUIButton("button_henchSlot_Hench3").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot4 = myWindow.GetUIButton("button_henchSlot_Hench4").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot5 = myWindow.GetUIButton("button_henchSlot_Hench5").GetComponent<UIButtonHenchSlot>();
        scriptHenchSlot6 = myWindow.GetUIButton("button_henchSlot_Hench6").GetComponent<UIButtonHenchSlot>();

        // Created only once, so later Init calls keep existing picker entries.
        if (myHenchDictionary == null)
        {
            myHenchDictionary = new Dictionary<string, HenchUserData>();
        }
    }

    /// <summary>
    /// Per-frame hook that turns the Android back key into the HUD back button.
    /// </summary>
    public override void Update()
    {
        base.Update();

        // Nothing here runs during the mini-game or a pending request, so back cannot leave the
        // screen mid-evolve.
        if (myIsWaitingNetwork || myGameStarted) return;

        // In Unity, the Android back button arrives as KeyCode.Escape. The HUD also has to allow
        // the push at this moment.
        if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
        {
            if (MainTutorialManager.IsOkToUseAndroidBackButton)
            {
                // Passes the HUD's back button to OnButtonClick, so the key follows the same close
                // path as a tap on back.
                OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
            }
            else
            {
                // While the tutorial forbids the back button, only a notice is shown and the
                // window stays open.
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX")
                    , null
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("0_OK", "MESSAGEBOX")
                  );
            }
        }
    }

    /// <summary>
    /// Window-change callback set in Init. On opening it refreshes the info panels, the aid and the
    /// slot machine. On closing it resets the recipe unless the close was temporary, and it always
    /// empties the picker.
    /// </summary>
    private void UpdateValues(bool isOpening)
    {
        if (isOpening)
        {
            myIsTemporaryClosed = false;

            // The hench view shows the base hench. It can be null if no copy at max level was
            // found.
            UIHenchView.Singleton.MainHench = baseHenchforEvolve;
            myWindow.GetComponentInChildren<UIMixInfo>()
                    .UpdateMixInfo(mySelectedEvolveData);

            // Passes a null bomb to clear the aid display. SetMixingAids at the end of this branch
            // applies the stored aid again.
            base.GetComponentInChildren<UIMixInfo>()
                    .UpdateMixingAids(AidData.AidFor.AID_FOR_EVOLVE, null, UIMixInfo.MixType.EVOLVE, slotMachine.slotItem[ slotMachine.getBombIndex ] );

            if( objSameHenchView != null ) UIWindow.ShowParentObject(objSameHenchView, false);

            // A pending re-init drops the recipe and empties every slot before the screen is
            // shown. The flag is cleared so this happens only once.
            if (ToReInit)
            {
                mySelectedEvolveData = null;
                canEvolve = false;

                ResetEvolveComponents();

                this.ToReInit = false;
            }

            UIWindow hud = UIHUD.GetUI_HUDMain().GetUIWindow();
            UIWindow.ShowParentObject(hud.GetUIButton("button_back").gameObject, true);
            UIWindow.ShowParentObject(hud.GetUIButton("button_townMap").gameObject, true);
            // The slot machine is initialised before SetMixingAids, which reads
            // slotMachine.slotItem at getBombIndex.
            slotMachine.Init();
            
            // Applies the evolve aid the player already owns, or null when the player's aid table
            // has no entry for evolve.
            SetMixingAids(UserDataTable.Singleton.Player.AidData.ContainsKey(AidData.AidFor.AID_FOR_EVOLVE) ?
                    UserDataTable.Singleton.Player.AidData[AidData.AidFor.AID_FOR_EVOLVE] : null
            );
        }
        else
        {
            // A close that came from this window's own clicks keeps the recipe. A real close drops
            // it and empties the slots.
            if (!myIsTemporaryClosed)
            {
                mySelectedEvolveData = null;
                ResetEvolveComponents();
            }
            RemoveAndCleanupUIComp(gridSameSelectHenchView.transform);
            UIWindow.ShowParentObject(objSameHenchView, false);
        }
    }

    /// <summary>
    /// Applies a recipe chosen elsewhere. The base hench is chosen from TargetHenchID first; an
    /// empty ID keeps the previous base hench. Then the slots are emptied, canEvolve is set to
    /// true, and each material slot is filled, which may set canEvolve back to false.
    /// </summary>
    public void SetEvolveRecipe(HenchEvolutionData evolveData)
    {
        if (!string.IsNullOrEmpty(evolveData.TargetHenchID))
        {
            baseHenchforEvolve = SetBaseHenchForEvolve(evolveData.TargetHenchID);
        }

        mySelectedEvolveData = evolveData;
        ResetEvolveComponents();
        if (evolveData != null)
        {
            canEvolve = true;
            UpdateEvolveComponents(evolveData);
        }
    }

    /// <summary>
    /// Returns the first owned copy of henchID whose Level is at least MaxLevel, or null. For
    /// example, with copies at 10/30 and 30/30 the second copy is returned, in the order the table
    /// lists them.
    /// </summary>
    public HenchUserData SetBaseHenchForEvolve(string henchID)
    {
        HenchUserData _targetHench = null;
        List<HenchUserData> dataOfHench = new List<HenchUserData>();
        dataOfHench = HenchUserDataTable.Singleton.GetHenchUserDataWithID(henchID, true);

        foreach (HenchUserData hench in dataOfHench)
        {
            if (hench.Level < hench.MaxLevel)
                continue;

            _targetHench = hench;
            break;
        }

        return _targetHench;
    }

    /// <summary>
    /// Fills material slots 0 to NumberOfMaterials-1 one at a time. Indices above 5 match no switch
    /// case in SetMaterialInfo, so no button shows them.
    /// </summary>
    private void UpdateEvolveComponents(HenchEvolutionData evolutionData)
    {
        if (evolutionData == null) return;

        int i_maxMaterialSlot = evolutionData.NumberOfMaterials;

        // Set Material Slots for Hench.
        //  - Check inventory for hench and set buttons for min cost.
        //  - If no such inventory hench found, disable mix button.
        for (int i = 0; i < i_maxMaterialSlot; ++i)
        {
            // Set Material Info.
            SetMaterialInfo(evolutionData, i);
        }
    }

    /// <summary>
    /// Checks the player's copies of one material against the recipe's required count for that
    /// slot. If there are not enough, the slot shows the master hench as InParty and evolving is
    /// blocked. Otherwise it records the required number of lowest-level copies and shows the first
    /// one as filled.
    /// </summary>
    private void SetMaterialInfo(HenchEvolutionData evolutionData, int slotIndex)
    {
        string materialID = evolutionData.MaterialHenchID[slotIndex];

        // An empty material ID leaves the slot empty, as ResetEvolveComponents left it, and does
        // not change canEvolve.
        if (materialID == null || materialID.Length <= 0) return;

        List<HenchUserData> materials = HenchUserDataTable.Singleton.GetHenchUserDataWithID(materialID, false);

        // Number of copies this slot consumes. It also decides how many IDs go into the slot's
        // IDRef list.
        int materialReq = evolutionData.MaterialHenchIDNum[slotIndex];

        // When the table returns no list at all, the slot shows master data from HenchDataTable
        // rather than a user hench.
        if (materials == null)
        {
            canEvolve = false;

            switch (slotIndex)
            {
                case 4:
                    scriptHenchSlot5.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                    break;
                case 5:
                    scriptHenchSlot6.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                    break;
                case 3:
                    scriptHenchSlot4.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                    break;
                case 2:
                    scriptHenchSlot3.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                    break;
                case 1:
                    scriptHenchSlot2.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                    break;
                case 0:
                    scriptHenchSlot1.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                    break;
            }
        }
        else
        {
            HenchUserData teamHench = null;

            // The loop keeps the last copy that is a team member. Only that one copy is left out
            // of the available count.
            foreach (HenchUserData hench in materials)
            {
                if (HenchTeamDataTable.Singleton.IsMemberOfTeam(hench))
                {
                    teamHench = hench;
                }
            }

            if (teamHench != null)
            {
                materials.Remove(teamHench);
            }

            // For example, with 2 required and 3 owned, one of them in a team, 2 remain and the
            // slot is filled. With 2 owned and one in a team, 1 is below 2 and evolving is
            // blocked.
            if (materials.Count < materialReq)
            {
                canEvolve = false;

                switch (slotIndex)
                {
                    case 4:
                        scriptHenchSlot5.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                        break;
                    case 5:
                        scriptHenchSlot6.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                        break;
                    case 3:
                        scriptHenchSlot4.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                        break;
                    case 2:
                        scriptHenchSlot3.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                        break;
                    case 1:
                        scriptHenchSlot2.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                        break;
                    case 0:
                        scriptHenchSlot1.SetType(UIButtonHenchSlot.Type.InParty, HenchDataTable.Singleton.Find(materialID));
                        break;
                }
            }
            else
            {
                // Sorts by level ascending so the weakest copies are used first. With levels 5, 1
                // and 3 and 2 required, the slot gets the IDs of the level 1 and level 3 copies.
                HenchUserData[] orderedMaterials = materials.OrderBy(data => data.Level).ToArray();

                // Each case assigns a new list and copies the first materialReq sorted IDs into
                // it.
                switch (slotIndex)
                {
                    case 4:
                        henchSlot5IDRef = new List<string>();
                        for (int i = 0; i < materialReq; i++)
                        {
                            henchSlot5IDRef.Add(orderedMaterials[i].ID);
                        }
                        break;
                    case 5:
                        henchSlot6IDRef = new List<string>();
                        for (int i = 0; i < materialReq; i++)
                        {
                            henchSlot6IDRef.Add(orderedMaterials[i].ID);
                        }
                        break;
                    case 3:
                        henchSlot4IDRef = new List<string>();
                        for (int i = 0; i < materialReq; i++)
                        {
                            henchSlot4IDRef.Add(orderedMaterials[i].ID);
                        }
                        break;
                    case 2:
                        henchSlot3IDRef = new List<string>();
                        for (int i = 0; i < materialReq; i++)
                        {
                            henchSlot3IDRef.Add(orderedMaterials[i].ID);
                        }
                        break;
                    case 1:
                        henchSlot2IDRef = new List<string>();
                        for (int i = 0; i < materialReq; i++)
                        {
                            henchSlot2IDRef.Add(orderedMaterials[i].ID);
                        }
                        break;
                    case 0:
                        henchSlot1IDRef = new List<string>();
                        for (int i = 0; i < materialReq; i++)
                        {
                            henchSlot1IDRef.Add(orderedMaterials[i].ID);
                        }
                        break;

                }

                // Only the first chosen ID is shown. It is looked up again by user ID so the
                // button holds the user hench record.
                switch (slotIndex)
                {
                    case 4:
                        if (henchSlot5IDRef[0] != null)
                        {
                            scriptHenchSlot5.SetType(UIButtonHenchSlot.Type.IsFilled, HenchUserDataTable.Singleton.Find(henchSlot5IDRef[0]));
                        }
                        break;
                    case 5:
                        if (henchSlot6IDRef[0] != null)
                        {
                            scriptHenchSlot6.SetType(UIButtonHenchSlot.Type.IsFilled, HenchUserDataTable.Singleton.Find(henchSlot6IDRef[0]));
                        }
                        break;
                    case 3:
                        if (henchSlot4IDRef[0] != null)
                        {
                            scriptHenchSlot4.SetType(UIButtonHenchSlot.Type.IsFilled, HenchUserDataTable.Singleton.Find(henchSlot4IDRef[0]));
                        }
                        break;
                    case 2:
                        if (henchSlot3IDRef[0] != null)
                        {
                            scriptHenchSlot3.SetType(UIButtonHenchSlot.Type.IsFilled, HenchUserDataTable.Singleton.Find(henchSlot3IDRef[0]));
                        }
                        break;
                    case 1:
                        if (henchSlot2IDRef[0] != null)
                        {
                            scriptHenchSlot2.SetType(UIButtonHenchSlot.Type.IsFilled, HenchUserDataTable.Singleton.Find(henchSlot2IDRef[0]));
                        }
                        break;
                    case 0:
                        if (henchSlot1IDRef[0] != null)
                        {
                            scriptHenchSlot1.SetType(UIButtonHenchSlot.Type.IsFilled, HenchUserDataTable.Singleton.Find(henchSlot1IDRef[0]));
                        }
                        break;
                }

            }
        }
    }

    /// <summary>
    /// Empties all six IDRef lists and sets all six slot buttons to IsEmpty. It leaves
    /// mySelectedEvolveData, canEvolve and the base hench unchanged.
    /// </summary>
    private void ResetEvolveComponents()
    {
        henchSlot1IDRef.Clear(); henchSlot2IDRef.Clear();
        henchSlot3IDRef.Clear(); henchSlot4IDRef.Clear();
        henchSlot5IDRef.Clear(); henchSlot6IDRef.Clear();

        scriptHenchSlot1.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot2.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot3.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot4.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot5.SetType(UIButtonHenchSlot.Type.IsEmpty);
        scriptHenchSlot6.SetType(UIButtonHenchSlot.Type.IsEmpty);
    }

    /// <summary>
    /// Shows the given aid in the mix info panel next to the slot machine's current item. It also
    /// stores the aid so EvolveHenches passes it to the mini-game. Null clears the aid.
    /// </summary>
    private void SetMixingAids(BombData bombToAid)
    {
        // 1. Update Mix Info Compoent's Mixing Aids
        this.GetComponentInChildren<UIMixInfo>()
            .UpdateMixingAids(AidData.AidFor.AID_FOR_EVOLVE, bombToAid, UIMixInfo.MixType.EVOLVE, slotMachine.slotItem[ slotMachine.getBombIndex ] );

        // 2. Update Mixing Bomb To Aids
        this.mixingBomb = bombToAid;
    }

    /// <summary>
    /// Starts the mini-game directly with the given henches. Unlike the mix button, it sends no
    /// START_EVOLVE request first.
    /// </summary>
    private void AttemptoBuyEvolve( HenchUserData basehench, 
            HenchUserData[] materialHench, 
            HenchEvolutionData evolveData)
    {
        StartEvolvingHenches( basehench, materialHench, evolveData );
    }

    /// <summary>
    /// Sets myGameStarted before the coroutine starts, so Update ignores the back key from this
    /// frame on.
    /// </summary>
    private void StartEvolvingHenches(HenchUserData target, HenchUserData[] materialHench, HenchEvolutionData evolutionData)
    {
        myGameStarted = true;
        StartCoroutine(EvolveHenches(target, materialHench, evolutionData));
    }

    /// <summary>
    /// Runs the evolve mini-game. It hides this window, the hench view and the HUD, spawns the game
    /// prefab, and waits out a start delay. It then polls until game over and waits half the delay
    /// again. Finally it requests the result from the server, and OnSuccessfulCall or OnFailedCall
    /// continues from there.
    /// </summary>
    private IEnumerator EvolveHenches(HenchUserData target, 
            HenchUserData[] materialHench, 
            HenchEvolutionData evolutionData)
    {
        HenchData resultHench = null;

        // All screen UI is hidden before the game object is created, so the game appears on a
        // cleared screen.
        UIWindow.ShowParentObject(this.gameObject, false);
        UIHenchView.Singleton.Close();
        UIHUD.GetUI_HUDMain().Close ();
        yield return new WaitForEndOfFrame();
        // One frame to update ui.

        myEvolvingGameRoot = (GameObject)Instantiate(PrefabEvolvingGame);
        evolvingGame = myEvolvingGameRoot.GetComponentInChildren<EvolveGame>();
        // The aid argument is null when no aid is held. Turn count and rune-connect condition come
        // from the recipe.
        evolvingGame.Init(target.HenchID, materialHench, ( mixingBomb == null ) ? mixingBomb : mixingBomb.SetRuneType( resultHench ),
                evolutionData.GameTurn, evolutionData.ConditionForConnectRune);
        // The wild rune system is given the target's rarity as an int.
        myEvolvingGameRoot.GetComponentInChildren<WildRuneSystem>().Init((int)target.Rarity);
        ZENTATROLogger.Log("Delay to start of EvolveGame", ZENTATROLogger.LEVEL.RELEASE);
        float deltaTime = 0.0f;
        // Adds up frame time until TimeToWaitToStartEndEvolveGame has passed, 0.5 s by default,
        // with a check about every 0.01 s.
        while (deltaTime < TimeToWaitToStartEndEvolveGame)
        {
            yield return new WaitForSeconds(0.01f);
            deltaTime += Time.deltaTime;
        }
        // DestroyEvolveGame turns the UI camera back on. It stays off for the whole game.
        myUIRegiter.EnableUICamera(false);
        myIsWaitingNetwork = false;

        // Polls the game about every 0.01 s until it reports game over.
        while (true)
        {
            yield return new WaitForSeconds(0.01f);
            if (evolvingGame.ISGameOver)
            {
                deltaTime = 0.0f;
                // Waits half the start delay, 0.25 s by default, before the result request goes
                // out.
                while (deltaTime < TimeToWaitToStartEndEvolveGame / 2.0f)
                {
                    yield return new WaitForSeconds(0.01f);
                    deltaTime += Time.deltaTime;
                }
                // Set before the request goes out, so input stays blocked until the result
                // handling clears it.
                myIsWaitingNetwork = true;
                // -1 marks a failed game. On success the remaining turns are sent instead, for
                // example 3. The bonus flag is sent either way.
                var leftTimeTurn = -1;
                var isBonusSuccess = evolvingGame.isbonusSuccess;
                if (evolvingGame.isSuccess)
                {
                    leftTimeTurn = evolvingGame.LeftTurn;
                }
                ClientNetwork.REQUEST_EVOLVERESULT(this, evolutionData, target, materialHench, leftTimeTurn, isBonusSuccess);
                // The game flag is cleared here, but myIsWaitingNetwork still blocks input until
                // the reply has been handled.
                myGameStarted = false;

                yield break;
            }
        }
    }

    /// <summary>
    /// Turns the UI camera back on and clears the references at once. The game objects are
    /// destroyed after a one-second delay.
    /// </summary>
    private void DestroyEvolveGame()
    {
        myUIRegiter.EnableUICamera(true);
        evolvingGame = null;
        Destroy(myEvolvingGameRoot, 1.0f);
        myEvolvingGameRoot = null;
    }

    /// <summary>
    /// Collects the henches from filled slots in slot order and skips empty slots. With only slots
    /// 1 and 3 filled, the result is a two-element array holding slot 1's hench, then slot 3's.
    /// </summary>
    private HenchUserData[] GetMaterialHenchs()
    {
        List<HenchUserData> result = new List<HenchUserData>();
        if (scriptHenchSlot1.henchUserData != null)
        {
            result.Add(scriptHenchSlot1.henchUserData);
        }
        if (scriptHenchSlot2.henchUserData != null)
        {
            result.Add(scriptHenchSlot2.henchUserData);
        }
        if (scriptHenchSlot3.henchUserData != null)
        {
            result.Add(scriptHenchSlot3.henchUserData);
        }
        if (scriptHenchSlot4.henchUserData != null)
        {
            result.Add(scriptHenchSlot4.henchUserData);
        }
        if (scriptHenchSlot5.henchUserData != null)
        {
            result.Add(scriptHenchSlot5.henchUserData);
        }
        if (scriptHenchSlot6.henchUserData != null)
        {
            result.Add(scriptHenchSlot6.henchUserData);
        }
        return result.ToArray();
    }

    /// <summary>
    /// True if any filled slot holds a hench marked as favorite. The mix button checks this first
    /// and asks the player to confirm.
    /// </summary>
    private bool IsHaveFavoritHench()
    {
        if (scriptHenchSlot1.henchUserData != null && scriptHenchSlot1.henchUserData.IsFavorite)
        {
            return true;
        }
        if (scriptHenchSlot2.henchUserData != null && scriptHenchSlot2.henchUserData.IsFavorite)
        {
            return true;
        }
        if (scriptHenchSlot3.henchUserData != null && scriptHenchSlot3.henchUserData.IsFavorite)
        {
            return true;
        }
        if (scriptHenchSlot4.henchUserData != null && scriptHenchSlot4.henchUserData.IsFavorite)
        {
            return true;
        }
        if (scriptHenchSlot5.henchUserData != null && scriptHenchSlot5.henchUserData.IsFavorite)
        {
            return true;
        }
        if (scriptHenchSlot6.henchUserData != null && scriptHenchSlot6.henchUserData.IsFavorite)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Static entry point. It opens the recipe window, not this one, and puts the hench view into
    /// FUSE_VIEW: through OpenWithChangeView when closed, or by setting ViewKind when already open.
    /// It also sets the HUD buttons and closes the navigation, sidebar and quest-arrow windows that
    /// exist.
    /// </summary>
    public static void OpenUIForEvolve()
    {
        UIWindow.GetUIWindowWithName("UIEvolveRecipe").Open();
        if (!UIHenchView.Singleton.IsOpened)
        {
            UIHenchView.Singleton.OpenWithChangeView = UIHenchView.HenchViewKind.FUSE_VIEW;
            UIHenchView.Singleton.Open();
        }
        else
        {
            UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.FUSE_VIEW;
        }
        if (UIHUD.GetUI_HUDMain() != null)
        {
            UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
        }
        if (UINavigation.Singleton != null)
        {
            UINavigation.Singleton.Close();
        }
        if (UIWindow.GetUIWindowWithName("UISidebar") != null)
        {
            UIWindow.GetUIWindowWithName("UISidebar").Close();
        }
        if (UIWindow.GetUIWindowWithName("UIQuestArrow") != null)
        {
            UIWindow.GetUIWindowWithName("UIQuestArrow").Close();
        }

    }

    /// <summary>
    /// Central click handler for this window's buttons, the HUD back and town-map buttons, and
    /// picker entries. It does nothing while the window is closed, a request is pending or the
    /// store is open.
    /// </summary>
    private void OnButtonClick(UIButton button)
    {
        if (!this.myWindow.IsOpened || myIsWaitingNetwork || UIStore.GetUIStore().IsOpened) return;

        // Marks any close caused by this click as temporary. Only the back and town-map branch
        // clears the mark again.
        myIsTemporaryClosed = true;

        if (button == myWindow.GetUIButton("button_evolvemix"))
        {
            // The mix button is ignored until the slot machine has finished its animation.
            if (slotMachine.isCompelete == false) return;

            // add validation for message
            if (baseHenchforEvolve != null && mySelectedEvolveData != null && canEvolve)
            {
                // Only the first failing check shows a box, in this order: favorite material,
                // coins, gems. The favorite prompt's yes answer goes to OnFavoritHench, which
                // sends the request itself.
                if (IsHaveFavoritHench())
                {
                    UIWindow.ShowMessagebox(LocalizeUILabel.Get("39_DESCRIPTION", "MESSAGEBOX")
                        , OnFavoritHench
                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                        , LocalizeUILabel.Get("38_YES", "MESSAGEBOX")
                        , LocalizeUILabel.Get("0_NO", "MESSAGEBOX")
                        , true
                      );
                }
                else if (mySelectedEvolveData.CostCoins > UserDataTable.Singleton.Player.Coins)
                {
                    UIWindow.ShowMessagebox(LocalizeUILabel.Get("39_DESCRIPTION", "MESSAGEBOX")
                        , OnNotEnoughCoin
                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                        , LocalizeUILabel.Get("38_YES", "MESSAGEBOX")
                        , LocalizeUILabel.Get("0_NO", "MESSAGEBOX")
                        , true
                      );
                }
                else if (mySelectedEvolveData.CostGems > UserDataTable.Singleton.Player.Gems)
                {
                    UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX")
                        , OnNotEnoughGem
                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                        , LocalizeUILabel.Get("16_YES", "MESSAGEBOX")
                        , LocalizeUILabel.Get("16_NO", "MESSAGEBOX")
                        , true
                      );
                }
                else
                {
                    myIsWaitingNetwork = true; //This Flag using only this TIMING!!

                    // The network block stays up until the START_EVOLVE reply reaches
                    // OnSuccessfulCall or OnFailedCall, and both close it.
                    UIWindow.OpenNetworkBlock();
                    ClientNetwork.START_EVOLVE(this, mySelectedEvolveData, 
                            baseHenchforEvolve, 
                            this.GetMaterialHenchs());
                }
            }
            else 
            {
                // Shown when there is no max-level base hench or no recipe, or when a slot lacked
                // enough copies.
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("41_DESCRIPTION", "MESSAGEBOX")
                    , null
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("0_OK", "MESSAGEBOX")
                  );
            }
        }
        else if (button == myWindow.GetUIButton("button_buymixingaids"))
        {
            // Coin price is checked before gem price. When both are affordable, the coin price is
            // used if it is above 0, otherwise the gem price. For example, coin 0 and gem 5 shows
            // the gem icon with price 5.
            if (AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_EVOLVE) > UserDataTable.Singleton.Player.Coins)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("39_DESCRIPTION", "MESSAGEBOX")
                    , OnNotEnoughCoin
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("38_YES", "MESSAGEBOX")
                    , LocalizeUILabel.Get("0_NO", "MESSAGEBOX")
                    , true
                 );
            }
            else if (AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_EVOLVE) > UserDataTable.Singleton.Player.Gems)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX")
                    , OnNotEnoughGem
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("16_YES", "MESSAGEBOX")
                    , LocalizeUILabel.Get("16_NO", "MESSAGEBOX")
                    , true
                 );
            }
            else
            {
                bool isCoinPrice = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_EVOLVE) > 0 ? true : false;
                int price = isCoinPrice ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_EVOLVE) : AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_EVOLVE);
                
                // Uses a different message when an aid is already applied. Either way, a yes
                // answer goes to OnPurchaseAid.
                if ( this.mixingBomb != null )
                {
                    UIWindow.ShowMessagebox(LocalizeUILabel.Get("43_DESCRIPTION", "MESSAGEBOX")
                        , ((isCoinPrice) ? "icon_coinBig":"icon_gemBig" )
                        , OnPurchaseAid
                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                        , string.Format(LocalizeUILabel.Get("43_YES", "MESSAGEBOX"), price)
                        , LocalizeUILabel.Get("0_NO", "MESSAGEBOX")
                     );                                    
                }
                else // default
                { 
                    UIWindow.ShowMessagebox(LocalizeUILabel.Get("42_DESCRIPTION", "MESSAGEBOX")
                       , ( isCoinPrice ) ? "icon_coinBig":"icon_gemBig"
                       , OnPurchaseAid
                       , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                       , string.Format(LocalizeUILabel.Get("42_YES", "MESSAGEBOX"), price)
                       , LocalizeUILabel.Get("0_NO", "MESSAGEBOX")
                    );
                }
            }
            // The aid button keeps its down sprite until a callback or the end of
            // IEnumStartAnimation sets it back to up.
            this.GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_down";

        } // Same Hench Slots.
        else if (button == this.GetUIButton("button_henchSlot_Hench1"))
        {
            // Moves the arrow along x under the clicked slot and keeps its y and z. It records the
            // slot as the picker target, then opens the picker for that slot's hench type. Slots 2
            // to 6 below do the same with their own button and HenchSlot value.
            Vector3 v_newPosition = new Vector3(
                    this.GetUIButton("button_henchSlot_Hench1").transform.localPosition.x,
                    imgArrow.transform.localPosition.y, 
                    imgArrow.transform.localPosition.z
            );

            imgArrow.transform.localPosition = v_newPosition;
            searchHenchID = HenchSlot.SLOTA;
            OpenSameHenchView(scriptHenchSlot1.henchUserData.HenchID);
        }
        else if (button == this.GetUIButton("button_henchSlot_Hench2"))
        {
            Vector3 v_newPosition = new Vector3(
                    this.GetUIButton("button_henchSlot_Hench2").transform.localPosition.x,
                    imgArrow.transform.localPosition.y,
                    imgArrow.transform.localPosition.z
            );

            imgArrow.transform.localPosition = v_newPosition;
            searchHenchID = HenchSlot.SLOTB;
            OpenSameHenchView(scriptHenchSlot2.henchUserData.HenchID);
        }
        else if (button == this.GetUIButton("button_henchSlot_Hench3"))
        {
            Vector3 v_newPosition = new Vector3(
                    this.GetUIButton("button_henchSlot_Hench3").transform.localPosition.x,
                    imgArrow.transform.localPosition.y,
                    imgArrow.transform.localPosition.z
            );

            imgArrow.transform.localPosition = v_newPosition;
            searchHenchID = HenchSlot.SLOTC;
            OpenSameHenchView(scriptHenchSlot3.henchUserData.HenchID);
        }
        else if (button == this.GetUIButton("button_henchSlot_Hench4"))
        {
            Vector3 v_newPosition = new Vector3(
                    this.GetUIButton("button_henchSlot_Hench4").transform.localPosition.x,
                    imgArrow.transform.localPosition.y,
                    imgArrow.transform.localPosition.z
            );

            imgArrow.transform.localPosition = v_newPosition;
            searchHenchID = HenchSlot.SLOTD;
            OpenSameHenchView(scriptHenchSlot4.henchUserData.HenchID);
        }
        else if (button == this.GetUIButton("button_henchSlot_Hench5"))
        {
            Vector3 v_newPosition = new Vector3(
                    this.GetUIButton("button_henchSlot_Hench5").transform.localPosition.x,
                    imgArrow.transform.localPosition.y,
                    imgArrow.transform.localPosition.z
            );

            imgArrow.transform.localPosition = v_newPosition;
            searchHenchID = HenchSlot.SLOTE;
            OpenSameHenchView(scriptHenchSlot5.henchUserData.HenchID);
        }
        else if (button == this.GetUIButton("button_henchSlot_Hench6"))
        {
            Vector3 v_newPosition = new Vector3(
                    this.GetUIButton("button_henchSlot_Hench6").transform.localPosition.x,
                    imgArrow.transform.localPosition.y,
                    imgArrow.transform.localPosition.z
            );

            imgArrow.transform.localPosition = v_newPosition;
            searchHenchID = HenchSlot.SLOTF;
            OpenSameHenchView(scriptHenchSlot6.henchUserData.HenchID);
        }
		else if (button == this.GetUIButton("button_SameHenchViewClose"))
		{
            // Closing the picker destroys its generated buttons and hides it.
            RemoveAndCleanupUIComp(gridSameSelectHenchView.transform);
            UIWindow.ShowParentObject(objSameHenchView, false);
		}
        else
        {
            // The HUD's buttons also arrive here, for example from Update's back-key path.
            UIWindow hud = UIHUD.GetUI_HUDMain().GetUIWindow();
            if (button == hud.GetUIButton("button_townMap") || button == hud.GetUIButton("button_back"))
            {
                // Clearing the temporary mark makes UpdateValues reset the recipe when the window
                // closes.
                myIsTemporaryClosed = false;

                // Back also returns to the campus screen and its UIs. Town map only closes this
                // window.
                if (UIHUD.Singleton != null 
                    && button == hud.GetUIButton("button_back")
                )
                {
                    ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus);
                    UIHUD.Singleton.ShowButtons(true, false, true);
                    UIHUD.OpenUIsForCampus();
                }
                myWindow.Close();
                
            }
            else// Check from same hench slots.
            {
                // Any other button is treated as a picker entry. SameHenchClick ignores names that
                // are not in the dictionary.
                this.SameHenchClick(button);
            }
        }
    }

    /// <summary>
    /// Handles the image button that returns to the recipe window. It sets the recipe window to
    /// re-init and to come back here. Because of the temporary mark, this window keeps its state as
    /// it closes.
    /// </summary>
    private void OnImageButtonClick(UIImageButton button)
    {
        if (!myWindow.IsOpened || myIsWaitingNetwork || UIStore.GetUIStore().IsOpened) return;

        myIsTemporaryClosed = true;

        if (button == this.GetUIImageButton("imagebutton_SwapRandomMixHenches"))
        {
            UIEvolveRecipe.Singleton.BackToEvolveMain = true;
            UIEvolveRecipe.Singleton.ToReInit = true;
            UIWindow.SwitchWindows(this.myWindow, UIEvolveRecipe.Singleton);
        }
    }

    /// <summary>
    /// Opens the coin store if the player says yes. The aid button sprite is restored whatever the
    /// answer.
    /// </summary>
    private void OnNotEnoughCoin(bool isYes)
    {
        if (isYes)
        {
            UIStore.OpenUIForStore(UIStore.TransactionType.COIN, false);
        }
        this.GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
    }

    /// <summary>
    /// Same as OnNotEnoughCoin, but opens the gem store.
    /// </summary>
    private void OnNotEnoughGem(bool isYes)
    {
        if (isYes)
        {
            UIStore.OpenUIForStore(UIStore.TransactionType.GEM);
        }
        this.GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
    }

    /// <summary>
    /// A yes sends START_EVOLVE without repeating the coin and gem checks from the mix button. Any
    /// shortfall comes back through OnFailedCall. A no does nothing.
    /// </summary>
    private void OnFavoritHench(bool isYes)
    {
        if (isYes)
        {
            myIsWaitingNetwork = true; //This Flag using only this TIMING!!

            ClientNetwork.START_EVOLVE(this, mySelectedEvolveData,
                    baseHenchforEvolve,
                    this.GetMaterialHenchs());
        }
    }

    /// <summary>
    /// A yes sends the aid purchase. Its wait flag is cleared at the end of IEnumStartAnimation on
    /// success. A no only restores the button sprite.
    /// </summary>
    private void OnPurchaseAid(bool isYes)
    {
        if (isYes)
        {
            myIsWaitingNetwork = true;
            ClientNetwork.PURCHASE_AID( this, AidData.AidFor.AID_FOR_EVOLVE );
        }
		else
		{
        	this.GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
		}
    }

    /// <summary>
    /// Puts the clicked picker entry's hench into the slot named by searchHenchID, then closes the
    /// picker. Only the button's hench changes; the IDRef lists keep their earlier IDs. With NONE,
    /// no slot changes, but the picker still closes.
    /// </summary>
    private void SameHenchClick(UIButton _button)
    {
        if (myHenchDictionary == null) return;
        if (!myHenchDictionary.ContainsKey(_button.name)) return;

        if (searchHenchID == HenchSlot.SLOTA)
        {
            scriptHenchSlot1.SetType(UIButtonHenchSlot.Type.IsFilled, myHenchDictionary[_button.name]);
        }
        else if (searchHenchID == HenchSlot.SLOTB)
        {
            scriptHenchSlot2.SetType(UIButtonHenchSlot.Type.IsFilled, myHenchDictionary[_button.name]);
        }
        else if (searchHenchID == HenchSlot.SLOTC)
        {
            scriptHenchSlot3.SetType(UIButtonHenchSlot.Type.IsFilled, myHenchDictionary[_button.name]);
        }
        else if (searchHenchID == HenchSlot.SLOTD)
        {
            scriptHenchSlot4.SetType(UIButtonHenchSlot.Type.IsFilled, myHenchDictionary[_button.name]);
        }
        else if (searchHenchID == HenchSlot.SLOTE)
        {
            scriptHenchSlot5.SetType(UIButtonHenchSlot.Type.IsFilled, myHenchDictionary[_button.name]);
        }
        else if (searchHenchID == HenchSlot.SLOTF)
        {
            scriptHenchSlot6.SetType(UIButtonHenchSlot.Type.IsFilled, myHenchDictionary[_button.name]);
        }

        UIWindow.ShowParentObject(objSameHenchView, false);
        RemoveAndCleanupUIComp(gridSameSelectHenchView.transform);
    }


    /// <summary>
    /// Rebuilds the picker with owned copies of the given hench type that are not already in a
    /// slot. With one copy or none it clears the dictionary and stays hidden. Each entry is
    /// registered with the click register, so a tap reaches OnButtonClick and then SameHenchClick.
    /// </summary>
    private void OpenSameHenchView(string _henchID)
    {
        if (objSameHenchView == null || HenchUserDataTable.Singleton == null) return;

        RemoveAndCleanupUIComp(gridSameSelectHenchView.transform);
        gridSameSelectHenchView.transform.localPosition = originalGridPosition;
        List<HenchUserData> data = HenchUserDataTable.Singleton.GetHenchUserDataWithID(_henchID, true);

        myHenchDictionary.Clear();
        // A single copy can only be the one already in the slot, so there is nothing to offer.
        if (data.Count <= 1) return;

        UIWindow.ShowParentObject(objSameHenchView, true);

        UIButtonHenchSlot henchButton = null;
        GameObject job = null;

        for (int i = 0; i < data.Count; i++)
        {
            // Copies already in any slot are skipped. For example, with 4 copies and 2 in slots, 2
            // buttons are made. If every copy is in a slot, the picker opens empty.
            if (data[i] == scriptHenchSlot1.henchUserData ||
                data[i] == scriptHenchSlot2.henchUserData ||
                data[i] == scriptHenchSlot3.henchUserData ||
                data[i] == scriptHenchSlot4.henchUserData ||
                data[i] == scriptHenchSlot5.henchUserData ||
                data[i] == scriptHenchSlot6.henchUserData)
                continue;
   
            job = Instantiate(prefabSameHench) as GameObject;
            // The loop index in the name keeps names unique for copies of the same type, because
            // the names are the dictionary keys.
            job.name = string.Format("button_sameID_{0}_{1}", i, data[i].HenchID);
            job.transform.parent = gridSameSelectHenchView.transform;
            job.transform.localPosition = Vector3.zero;
            job.transform.localScale = Vector3.one;

            henchButton = job.GetComponent<UIButtonHenchSlot>();
            henchButton.SetType(UIButtonHenchSlot.Type.IsFilled, data[i]);

            myUIRegiter.RegisterUIButton(job.GetComponent<UIButton>());

            myHenchDictionary[job.name] = data[i];
        }

        // Asks the grid to lay out the new entries again.
        gridSameSelectHenchView.repositionNow = true;
    }
   
    /// <summary>
    /// Reply handler for successful server calls. The tutorial manager sees each reply first, and a
    /// false return from it stops all handling here.
    /// </summary>
    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
        if (MainTutorialManager.Singleton != null)
        {
            if (!MainTutorialManager.Singleton.OnNetworkEventSuccess(funcID, param))
            {
                return;
            }
        }
        if (funcID == FUNC_ID.FN_ID_PURCHASE_AID)
        {
            // For an aid purchase, param is the bought BombData. It runs through the slot-machine
            // animation.
            StartCoroutine(this.IEnumStartAnimation((BombData)param));
        }
        else if (funcID == FUNC_ID.FN_ID_START_EVOLVE)
        {
            // Clears the wait state set by the mix button and starts the mini-game with the
            // henches in the slots now.
            myIsWaitingNetwork = false;
            UIWindow.CloseNetworkBlock();
            myGameStarted = true;
            StartCoroutine(EvolveHenches(baseHenchforEvolve, GetMaterialHenchs(), mySelectedEvolveData));
        }
        else if (funcID == FUNC_ID.FN_ID_REQUEST_EVOLVERESULT)
        {
            // For a result reply, param is the evolved hench. Analytics records the coin cost if
            // above 0, else the gem cost; when both are 0, type and price stay 0. Quests and daily
            // missions are then checked before the result animation.
            HenchUserData mixedHench = (HenchUserData)param;
            AnalyticsManager.RGACURRENCY costType = 0;
            int price = 0;
            int Accountbalance = 0;
            if (mySelectedEvolveData.CostCoins > 0)
            {
                costType = AnalyticsManager.RGACURRENCY.COIN;
                price = mySelectedEvolveData.CostCoins;
                Accountbalance = UserDataTable.Singleton.Player.Coins;
            }
            else if (mySelectedEvolveData.CostGems > 0)
            {
                costType = AnalyticsManager.RGACURRENCY.DIAMOND;
                price = mySelectedEvolveData.CostGems;
                Accountbalance = UserDataTable.Singleton.Player.Gems;
            }
            AnalyticsManager.Singleton.TrackEventForReliance("Evolve", new string[1] { mixedHench.Name }, costType, price.ToString(), Accountbalance.ToString());
            QuestManager.CheckQuests(FUNC_ID.FN_ID_REQUEST_EVOLVERESULT.ToString(), mixedHench, true);
            DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.EVOLVE_DONE, mixedHench);
            StartCoroutine(PlayResultEvent(mixedHench) );
        }
    }

    /// <summary>
    /// Waits each frame until the game's evolve animation ends, then destroys the game and shows
    /// MixResult with the new hench. The network flags are cleared only after the switch, so input
    /// stays blocked during the animation.
    /// </summary>
    private IEnumerator PlayResultEvent(HenchUserData mixedHench)
    {

        evolvingGame.PlayEvolveAnimation();

		while(evolvingGame.getEvolveAnimationPlay() )
		{
			yield return new WaitForEndOfFrame();
		}

        DestroyEvolveGame();

        MixResult windowMixResult = (MixResult)UIWindow.GetUIWindowWithName("MixResult");
        windowMixResult.SetInfo(UIHenchInfo.UIHenchInfoFor.FOR_EVOLVE, mixedHench);
        UIHenchView.Singleton.Close();
        UIWindow.SwitchWindows(this, windowMixResult);

		myIsWaitingNetwork = false;
		UIWindow.CloseNetworkBlock();

		yield break;
    }

    /// <summary>
    /// Reply handler for failed server calls. It picks a message by call and result code; codes not
    /// handled fall back to the reload message box.
    /// </summary>
    public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.FAIL)
    {
        ZENTATROLogger.Log(("FuncID: " + funcID + " Result: " + resultCode), null, ZENTATROLogger.LEVEL.RELEASE);
        // Start Animation.
        if (funcID == FUNC_ID.FN_ID_PURCHASE_AID)
        {
            // Here a coin shortfall uses message 40, while the client-side check in OnButtonClick
            // uses message 39.
            if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX")
                    , OnNotEnoughCoin
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("40_YES", "MESSAGEBOX")
                    , LocalizeUILabel.Get("40_NO", "MESSAGEBOX")
                    , true
                  );
            }
            else if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX")
                    , OnNotEnoughGem
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("16_YES", "MESSAGEBOX")
                    , LocalizeUILabel.Get("16_NO", "MESSAGEBOX")
                    , true
                 );
            }
            else if (resultCode == RESULT_CODE.FAIL_ALREADY_MAX)
            {
                // Shown when the player already holds the maximum of this aid. The aid type name
                // is formatted into the text.
                string message = string.Format(LocalizeUILabel.Get("79_DESCRIPTION", "MESSAGEBOX"), AidData.AidFor.AID_FOR_EVOLVE.ToString());
                UIWindow.ShowConfirmMessagebox(message
                    , null
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("0_OK", "MESSAGEBOX")
                );
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
        else if (funcID == FUNC_ID.FN_ID_START_EVOLVE)
        {
            // Clears the wait state set by the mix button before showing any message.
            myIsWaitingNetwork = false;
            UIWindow.CloseNetworkBlock();
            if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX")
                    , OnNotEnoughCoin
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("40_YES", "MESSAGEBOX")
                    , LocalizeUILabel.Get("40_NO", "MESSAGEBOX")
                    , true
                  );
            }
            else if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX")
                    , OnNotEnoughGem
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("16_YES", "MESSAGEBOX")
                    , LocalizeUILabel.Get("16_NO", "MESSAGEBOX")
                    , true
                 );
            }
            else if (resultCode == RESULT_CODE.FAIL_USEDIN_OTHERTEAM)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("64_DESCRIPTION", "MESSAGEBOX")
                    , null
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("0_OK", "MESSAGEBOX")
                );
            }
			else if( resultCode == RESULT_CODE.FAIL_NOTEXISTED_HENCH )
			{
				// The reload box gets the base hench or recipe ID appended to the code, for
				// example "FAIL_NOTEXISTED_HENCH for BaseHench ID " plus the ID.
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for BaseHench ID " + baseHenchforEvolve.ID);
			}
			else if( resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID )
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedEvolve ID "+  mySelectedEvolveData.ID);
			}
			else if( resultCode == RESULT_CODE.FAIL_NOT_MAXLEVEL )
			{
				// The message is formatted with the base hench ID and the call's numeric ID.
				string message = string.Format(LocalizeUILabel.Get("70_DESCRIPTION", "MESSAGEBOX"), baseHenchforEvolve.ID, (int)funcID);
                UIWindow.ShowConfirmMessagebox(message
					, null
					, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
					, LocalizeUILabel.Get("0_OK", "MESSAGEBOX")
				);
			}
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
        else if (funcID == FUNC_ID.FN_ID_REQUEST_EVOLVERESULT)
        {
            // A failed result removes the game, reopens the HUD and hench view, and returns to the
            // recipe window set to re-init. Then a message or analytics entry is chosen by the
            // result code.
            myIsWaitingNetwork = false;
            UIWindow.CloseNetworkBlock();

            MasterAudio.PlaySound("Fail");
            DestroyEvolveGame();
            UIHUD.GetUI_HUDMain().Open(false);
            UIHenchView.Singleton.Open(false);
            myIsTemporaryClosed = true;
            UIEvolveRecipe.Singleton.ToReInit = true;
            UIWindow.SwitchWindows(this.myWindow, UIEvolveRecipe.Singleton);
            // A plain FAIL shows no box. It only logs a "Failed" evolve with the recipe cost,
            // chosen the same way as on success.
            if (resultCode == RESULT_CODE.FAIL)
            {
                AnalyticsManager.RGACURRENCY costType = 0;
                int price = 0;
                int Accountbalance = 0;
                if (mySelectedEvolveData.CostCoins > 0)
                {
                    costType = AnalyticsManager.RGACURRENCY.COIN;
                    price = mySelectedEvolveData.CostCoins;
                    Accountbalance = UserDataTable.Singleton.Player.Coins;
                }
                else if (mySelectedEvolveData.CostGems > 0)
                {
                    costType = AnalyticsManager.RGACURRENCY.DIAMOND;
                    price = mySelectedEvolveData.CostGems;
                    Accountbalance = UserDataTable.Singleton.Player.Gems;
                }
                AnalyticsManager.Singleton.TrackEventForReliance("Evolve", new string[1] { "Failed" }, costType, price.ToString(), Accountbalance.ToString());
            }
            else if (resultCode == RESULT_CODE.FAIL_USEDIN_OTHERTEAM)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("64_DESCRIPTION", "MESSAGEBOX")
                    , null
                    , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
                    , LocalizeUILabel.Get("0_OK", "MESSAGEBOX")
                );
            }
            else if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_HENCH)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for BaseHench ID " + baseHenchforEvolve.ID);
            }
            else if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedEvolve ID " + mySelectedEvolveData.ID);
            }
            else if (resultCode == RESULT_CODE.FAIL_NOT_MAXLEVEL)
            {
				string message = string.Format(LocalizeUILabel.Get("69_DESCRIPTION", "MESSAGEBOX"), baseHenchforEvolve.ID, (int)funcID );
                UIWindow.ShowConfirmMessagebox(message
					, null
					, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
					, LocalizeUILabel.Get("0_OK", "MESSAGEBOX")
				);
            }
        }
    }


    /// <summary>
    /// Spins the slot machine for a bought aid with the mix button hidden. Once the spin completes,
    /// it applies the aid and logs the purchase. It then clears the wait flag set by OnPurchaseAid
    /// and restores the aid sprite and the mix button.
    /// </summary>
    private IEnumerator IEnumStartAnimation(BombData _data)
    {
        UIWindow.ShowParentObject(this.GetUIButton("button_evolvemix").gameObject, false);
        slotMachine.setBombData(_data, -85.0f, 70.0f);
        StartCoroutine(slotMachine.IEnumStartAnimation());

        while (slotMachine.isCompelete == false)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        this.SetMixingAids(_data);

        // The price logged is the coin price when above 0, otherwise the gem price, with the
        // matching balance, as in the purchase prompt.
        bool isCoinPrice = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_EVOLVE) > 0 ? true : false;
        int price = isCoinPrice ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_EVOLVE) : AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_EVOLVE);
        AnalyticsManager.RGACURRENCY costKind = 0;
        int Accountbalance = 0;
        if (isCoinPrice)
        {
            costKind = AnalyticsManager.RGACURRENCY.COIN;
            Accountbalance = UserDataTable.Singleton.Player.Coins;
        }
        else
        {
            costKind = AnalyticsManager.RGACURRENCY.DIAMOND;
            Accountbalance = UserDataTable.Singleton.Player.Gems;
        }
        AnalyticsManager.Singleton.TrackEventForReliance("Evolve", new string[1] { _data.BombKind.ToString() }, costKind, price.ToString(), Accountbalance.ToString());

        yield return new WaitForEndOfFrame();

        myIsWaitingNetwork = false;
        this.GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
        UIWindow.ShowParentObject(this.GetUIButton("button_evolvemix").gameObject, true);
        yield break;
    }    
}
