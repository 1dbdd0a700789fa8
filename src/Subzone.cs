/*
 * Drives one subzone map window, where encounter-point buttons named "button_N" hold Grid2D stages
 * and the player's leader hench stands on the board as a game piece. The window remembers the last
 * dungeon, zone and stage played, so on open it puts the piece back at that stage. Clicking a
 * stage has three outcomes: the piece drops onto it, the piece moves there (shrinks, reappears
 * with an effect), or a game starts once the piece has arrived. StartGame checks stamina, offers a
 * gem purchase through the network caller callbacks and then hands off to TurnManager and the
 * friend-hench window. The fade, movement and network flags together gate OnButtonClick.
 */
using System;
using System.Collections;

using UnityEngine;

public class Subzone : UIWindow, JaltaTo.NetworkCaller
{
    /// <summary>
    /// Same depth as the literal -322 used for every piece position below.
    /// </summary>
    private const int HENCH_Z_POSITION = -322;
    /// <summary>
    /// Number of end-of-frame waits after StartGame before input is unblocked.
    /// </summary>
    private const int POST_DELAY_TO_FINISH_MOVINGGAMEPIECE = 10;
    /// <summary>
    /// D1 pads to at least one digit, so stage 5 gives "button_5" and stage 12 gives "button_12".
    /// </summary>
    public const string EPNAME_FORMAT = "button_{0:D1}";
    public const string BOARDPIECE_NAME = "HenchBoardPiece";
    public EncounterData.DungeonKind Dungeon;
    public int ZoneID;
    private Grid2D mySelectedEP;
    private GameObject myHenchGamePiece;
    private UnityEngine.Object ProductionEffect;
    private int myInitialEPIDForGamePiece;
    /// <summary>
    /// Starts as INVALID, so no subzone matches until a previous play is read or recorded.
    /// </summary>
    private EncounterData.DungeonKind myLastDungeon = EncounterData.DungeonKind.INVALID;
    private int myLastZone;
    private int myLastStage;
    private bool myIsMovingGamePiece;
    private UIWindow myWindow;
    private UICompRegister myUIRegiter;
    private UIPanelFader myPanelFader;
    private bool myIsFinishedFading;
    private string mySpawnName = string.Empty;
    private Transform myParentAtSpawned;
    private bool myIsDespawned;
    private bool myIsWaitingNetwork;
    /// <summary>
    /// Y rotation in degrees. Transform.Rotate adds it to the piece's current rotation rather than
    /// setting it.
    /// </summary>
    private float henchRotation_IdleFaceRight = 160f;
    public int InitialEPIDForGamePiece
    {
        // Read-once: the getter returns the stored id and resets it to 0, so a second read gives
        // 0.
        get
        {
            int result = this.myInitialEPIDForGamePiece;
            this.myInitialEPIDForGamePiece = 0;
            return result;
        }
        set
        {
            this.myInitialEPIDForGamePiece = value;
        }
    }
    public override void Start()
    {
        base.Start();
        this.Init();
    }
    
    /// <summary>
    /// Records the name and parent at spawn time so OnDespawned can restore them when the pool
    /// takes this window back.
    /// </summary>
    public void OnSpawned()
    {
        this.Init();
        this.mySpawnName = base.name;
        this.myParentAtSpawned = base.transform.parent;
    }
    
    public void OnDespawned()
    {
        // Does nothing unless OnSpawned recorded a parent; afterwards the record is cleared, so a
        // repeated despawn is a no-op.
        if (this.myParentAtSpawned == null)
        {
            return;
        }
        base.name = this.mySpawnName;
        base.transform.parent = this.myParentAtSpawned;
        this.myParentAtSpawned = null;
        this.myIsDespawned = true;
    }
    
    public override void Open(bool waitForSetting = false)
    {
        // Init runs here too because Open can be called before Start has run.
        this.Init();
        base.Open(waitForSetting);
        this.SetSceneColor();
        this.myIsFinishedFading = false;
        // Starts fully transparent; clicks are ignored until OnEndOfFade sets myIsFinishedFading.
        this.myPanelFader.TargetUIPanel.alpha = 0f;
        this.myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeIn, new UIPanelFader.OnEndOfFadeDelegate(this.OnEndOfFade));
    }
    
    public override void Close()
    {
        // base.Close is not called here; OnEndOfFade calls it once the fade-out ends.
        this.DespawnHenchs();
        this.myIsFinishedFading = false;
        this.myPanelFader.FadeScreen(UIPanelFader.FadeKind.FadeOut, new UIPanelFader.OnEndOfFadeDelegate(this.OnEndOfFade));
    }

    private void Init()
    {
        // Each member is set up only once, so Init is safe to call from Start, OnSpawned and Open.
        if (this.myWindow == null)
        {
            this.myWindow = this;
            this.myWindow.OnWindowChange = new UIWindow.OnWindowChangeDelegate(this.UpdateValues);
        }
        if (this.myUIRegiter == null)
        {
            this.myUIRegiter = UICompRegister.GetUICompRegisterForLayer(base.gameObject);
            this.myUIRegiter.SetOnButtonClickDelegate(new UICompRegister.OnButtonClickDelegate(this.OnButtonClick));
        }
        if (this.myPanelFader == null)
        {
            this.myPanelFader = base.GetComponent<UIPanelFader>();
        }
    }
    public void UpdateValues(bool isOpening)
    {
        if (isOpening)
        {
            // The special dungeon reads its last play from the special table; others read from the
            // normal table. With no previous play it returns early and leaves selection and
            // movement state as they were.
            if (this.Dungeon == EncounterData.DungeonKind.SPECIAL)
            {
                if (SpecialEncounterDataTable.Singleton.PreviouslySpecialSubzoneToPlay == null)
                {
                    return;
                }
                this.myLastDungeon = SpecialEncounterDataTable.Singleton.PreviouslySpecialSubzoneToPlay.Dungeon;
                this.myLastZone = SpecialEncounterDataTable.Singleton.PreviouslySpecialSubzoneToPlay.ZoneID;
                this.myLastStage = SpecialEncounterDataTable.Singleton.PreviouslySpecialSubzoneToPlay.StageID;
            }
            else
            {
                if (EncounterDataTable.Singleton.PreviouslySubzoneToPlay == null)
                {
                    return;
                }
                this.myLastDungeon = EncounterDataTable.Singleton.PreviouslySubzoneToPlay.Dungeon;
                this.myLastZone = EncounterDataTable.Singleton.PreviouslySubzoneToPlay.ZoneID;
                this.myLastStage = EncounterDataTable.Singleton.PreviouslySubzoneToPlay.StageID;
            }
            this.mySelectedEP = null;
            this.myIsMovingGamePiece = false;
            this.ProductionEffect = null;
            // The piece is shown only when the last play was in this exact dungeon and zone;
            // otherwise the board stays empty until a click drops it.
            if (this.myLastDungeon == this.Dungeon && this.myLastZone == this.ZoneID)
            {
                this.UpdateBoardPieceHench(false);
            }
            else
            {
            }
        }
        else
        {
        }
    }
    /// <summary>
    /// Window names combine the dungeon name with a two-digit id, e.g. subzone 3 gives the suffix
    /// "_03".
    /// </summary>
    public static Subzone GetSubzone(EncounterData.DungeonKind dungeonKind, int subzoneID)
    {
        return (UIWindow.GetUIWindowWithName(string.Format("{0}_{1:D2}", new object[]
        {
            dungeonKind.ToString(),
            subzoneID
        })) as Subzone);
    }
    public UIWindow GetUIWindow()
    {
        return this.myWindow;
    }
    public bool HasBeenDespawned
    {
        get
        {
            return this.myIsDespawned;
        }
    }
    public bool IsMovingGamePiece
    {
        get
        {
            return this.myIsMovingGamePiece;
        }
    }
    public void SetSceneColor()
    {
        Zone.GetZone(this.Dungeon).SetSceneColor();
    }
    public void UpdateEncounterPoint(EncounterData updateForEPData)
    {
        // Only the dungeon is compared; the button is then found by stage number on this window.
        if (updateForEPData.Dungeon != this.Dungeon)
        {
            return;
        }
        ZENTATROLogger.Log("Updating EncounterPoint : " + updateForEPData.ID, ZENTATROLogger.LEVEL.TRACE);
        Grid2D component = this.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, updateForEPData.StageID), null).GetComponent<Grid2D>();
        component.UpdateGrid(updateForEPData);
    }
    /// <summary>
    /// Drops the piece onto the given stage without starting a game. The true flag routes the
    /// completion to OnCompleteDropHenchFromSkyForDirectingPlayer.
    /// </summary>
    public void DirectPlayer(int epIDForGamePiece)
    {
        this.DespawnHenchs();
        UIButton uIButton = this.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, epIDForGamePiece), null);
        this.DropHenchFromSky(uIButton.GetComponent<Grid2D>(), true);
    }
    private void DropHenchFromSky(Grid2D destGrid, bool toDirectPlayer = false)
    {
        UserData player = UserDataTable.Singleton.Player;
        HenchTeamData henchTeam = HenchTeamDataTable.Singleton.Find(player.TeamID);
        string henchID = string.Empty;

        // The game piece is always the team's member 0; with no team or leader nothing is spawned.
        if (henchTeam != null && henchTeam.GetMember(0) != null)
        {
            henchID = henchTeam.GetMember(0).HenchID;
        }
        else
        {
            ZENTATROLogger.Log("No valid hench team", ZENTATROLogger.LEVEL.ERROR);
        }
        if (!string.IsNullOrEmpty(henchID))
        {
            // Two spawn paths. When asynchronous spawning is required, OnReadyToSpawnGamePiece
            // fills myHenchGamePiece later and DroppingHenchFromSky waits for it. Otherwise Spawn
            // returns the object at once.
            if (AssetBundleManager.Singleton.MustUseStartSpawning)
            {
                this.myHenchGamePiece = null;
                if (AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, henchID, new AssetBundleManager.ReadyToSpawn(this.OnReadyToSpawnGamePiece), false))
                {
                    UIWindow.OpenNetworkBlock();
                }
                base.StartCoroutine(this.DroppingHenchFromSky(destGrid, toDirectPlayer));
            }
            else
            {
                this.myHenchGamePiece = AssetBundleManager.Singleton.Spawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, henchID);
                if (this.myHenchGamePiece == null)
                {
                    ZENTATROLogger.Log("Fail to spawn hench with ID: " + henchID, ZENTATROLogger.LEVEL.ERROR);
                    this.myIsMovingGamePiece = false;
                    return;
                }
                this.myIsMovingGamePiece = true;
                NGUITools.SetLayer(this.myHenchGamePiece, base.gameObject.layer);
                // Parented to the button's parent so the piece's localPosition shares the buttons'
                // coordinate space.
                this.myHenchGamePiece.transform.parent = this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, destGrid.Stage), null).transform.parent.transform;
                float y2 = 0f;
                this.myHenchGamePiece.transform.localPosition = new Vector3(0f, y2, -322f);
                // X scale 0 keeps the piece flat and unseen until WaitToStartSpawnHenchCoroutine
                // scales it to 1.
                this.myHenchGamePiece.transform.localScale=new Vector3(0f, 1f, 1f);
                this.myHenchGamePiece.transform.Rotate(new UnityEngine.Vector3(0f, this.henchRotation_IdleFaceRight, 1f));
                if (toDirectPlayer)
                {
                    this.myLastDungeon = this.Dungeon;
                    this.myLastZone = this.ZoneID;
                    this.myLastStage = destGrid.Stage;
                }
                if (this.ProductionEffect == null)
                {
                    this.ProductionEffect = Resources.Load("Effects/SubzoneProductionEffect");
                }
                Vector3 localPosition = this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, destGrid.Stage), null).transform.localPosition;
                base.StartCoroutine(this.WaitToStartSpawnHenchCoroutine(localPosition.x, localPosition.y, toDirectPlayer, false));
            }
        }
    }
    private IEnumerator DroppingHenchFromSky(Grid2D destGrid, bool toDirectPlayer)
    {
        // Polls once per frame end until the spawn callback has delivered the piece.
        while (this.myHenchGamePiece == null)
        {
            yield return new WaitForEndOfFrame();
        }
        // Releases the network block regardless of whether StartSpawning opened one.
        UIWindow.CloseNetworkBlock();

        this.myHenchGamePiece.transform.parent = this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, destGrid.Stage), null).transform.parent.transform;
        float dropHeight = 0f;
        this.myHenchGamePiece.transform.localPosition = new Vector3(0f, dropHeight, -322f);
        this.myHenchGamePiece.transform.localScale = new Vector3(0f, 1f, 1f);
        this.myHenchGamePiece.transform.Rotate(new UnityEngine.Vector3(0f, this.henchRotation_IdleFaceRight, 1f));
        if (toDirectPlayer)
        {
            this.myLastDungeon = this.Dungeon;
            this.myLastZone = this.ZoneID;
            this.myLastStage = destGrid.Stage;
        }
        if (this.ProductionEffect == null)
        {
            this.ProductionEffect = Resources.Load("Effects/SubzoneProductionEffect");
        }
        Vector3 firstPos = this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, destGrid.Stage), null).transform.localPosition;
        base.StartCoroutine(this.WaitToStartSpawnHenchCoroutine(firstPos.x, firstPos.y, toDirectPlayer, false));
        yield return null;
    }
    private void OnReadyToSpawnGamePiece(UnityEngine.GameObject loadedHench)
    {
        this.myHenchGamePiece = loadedHench;
        // Moves the loaded piece onto this window's layer so the same camera renders it.
        NGUITools.SetLayer(this.myHenchGamePiece, base.gameObject.layer);
    }
    /// <summary>
    /// Called by iTween by name through "oncomplete", so renaming this method breaks the drop
    /// sequence.
    /// </summary>
    private void OnCompleteDropHenchFromSky()
    {
        base.StartCoroutine(this.WaitToStartGameCoroutine());
    }
    private void OnCompleteDropHenchFromSkyForDirectingPlayer()
    {
        // Also invoked by name from iTween; it ends the move without starting a game.
        this.myIsMovingGamePiece = false;
        UIWindow.CloseEventBlock();
    }
    /// <summary>
    /// The piece is not despawned here. It shrinks in place, and OnCompeleteHenchDespawn re-grows
    /// it at the destination button's position, which then leads to StartGame.
    /// </summary>
    private void MoveToDestination(Grid2D destGrid)
    {
        Transform uIButton = this.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, destGrid.Stage), null).transform;
        base.StartCoroutine(this.WaitToStartDeSpawnHenchCoroutine(uIButton.localPosition.x, uIButton.localPosition.y));
    }
    public void UpdateBoardPieceHench(bool forTeamChange = false)
    {
        ZENTATROLogger.Log("Updating BoardPieceHench", ZENTATROLogger.LEVEL.TRACE);
        UserData player = UserDataTable.Singleton.Player;
        HenchTeamData henchTeam = HenchTeamDataTable.Singleton.Find(player.TeamID);
        // An existing piece is always replaced. With none and forTeamChange set, there is nothing
        // to refresh, so it returns.
        if (this.myHenchGamePiece != null)
        {
            this.DespawnHenchs();
        }
        else if (forTeamChange)
        {
            return;
        }
        string henchID = string.Empty;
        if (henchTeam != null && henchTeam.GetMember(0) != null)
        {
            henchID = henchTeam.GetMember(0).HenchID;
        }
        if (string.IsNullOrEmpty(henchID))
        {
            ZENTATROLogger.Log("Current HenchTeamID: " + (henchTeam != null ? henchTeam.ID : string.Empty) + " Leader HenchID: " + henchID + " doesn't exist", ZENTATROLogger.LEVEL.ERROR);
            return;
        }
        if (AssetBundleManager.Singleton.MustUseStartSpawning)
        {
            this.myHenchGamePiece = null;
            if (AssetBundleManager.Singleton.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, henchID, new AssetBundleManager.ReadyToSpawn(this.OnReadyToSpawnGamePiece), false))
            {
                UIWindow.OpenNetworkBlock();
            }
            // This coroutine is hosted on ScreenManager's MonoBehaviour rather than on this
            // window.
            ScreenManager.Singleton.StartCoroutine(this.UpdatingBoardPieceHench());
        }
        else
        {
            this.myHenchGamePiece = AssetBundleManager.Singleton.Spawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, henchID);
            NGUITools.SetLayer(this.myHenchGamePiece, base.gameObject.layer);
            // Unlike a drop, the piece is placed directly at myLastStage at full scale, with no
            // effect or tween.
            this.myHenchGamePiece.transform.parent = this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, this.myLastStage), null).transform.parent.transform;
            this.myHenchGamePiece.transform.localPosition = new Vector3(this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, this.myLastStage), null).transform.localPosition.x, this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, this.myLastStage), null).transform.localPosition.y, -322f);
            this.myHenchGamePiece.transform.localScale = Vector3.one;
            this.myHenchGamePiece.transform.Rotate(new UnityEngine.Vector3(0f, this.henchRotation_IdleFaceRight, 1f));
        }
    }
    private IEnumerator UpdatingBoardPieceHench()
    {
        while (this.myHenchGamePiece == null)
        {
            yield return new WaitForEndOfFrame();
        }
        UIWindow.CloseNetworkBlock();
        this.myHenchGamePiece.transform.parent = this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, this.myLastStage), null).transform.parent.transform;
        this.myHenchGamePiece.transform.localPosition = new Vector3(this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, this.myLastStage), null).transform.localPosition.x, this.myWindow.GetUIButton(string.Format(Subzone.EPNAME_FORMAT, this.myLastStage), null).transform.localPosition.y, -322f);
        this.myHenchGamePiece.transform.localScale = Vector3.one;
        this.myHenchGamePiece.transform.Rotate(new UnityEngine.Vector3(0f, this.henchRotation_IdleFaceRight, 1f));
        yield return null;
    }
    
    private void StartGame()
    {
        int costStamina = 0;
        EncounterData encounterData = null;
        SpecialEncounterData specialEncounterData = null;
        // Encounter ids join the dungeon number with two-digit zone and stage values. For example,
        // dungeon 1, zone 3 and stage 7 give "10307".
        string encounterID = string.Format("{0}{1:D2}{2:D2}", new object[]
        {
            (int)this.Dungeon,
            this.ZoneID,
            this.mySelectedEP.Stage
        });
        if (this.Dungeon == EncounterData.DungeonKind.SPECIAL)
        {
            specialEncounterData = SpecialEncounterDataTable.Singleton.Find(encounterID);
            costStamina = specialEncounterData.CostStamina;
        }
        else
        {
            encounterData = EncounterDataTable.Singleton.Find(encounterID);
            costStamina = encounterData.CostStamina;
        }
        UserData player = UserDataTable.Singleton.Player;
        // Even when stamina is short, the last position is recorded so the piece stays on this
        // stage for the retry.
        if (costStamina > player.Stamina)
        {
            this.myLastDungeon = this.Dungeon;
            this.myLastZone = this.ZoneID;
            this.myLastStage = this.mySelectedEP.Stage;
            // If the cost exceeds maximum stamina, refilling cannot help, so only a notice is
            // shown. Otherwise a purchase is offered at the gem cost of the first stamina product.
            if (costStamina > player.MaxStamina)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("110_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            else
            {
                int costGem = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA)[0].CostGem;
                UIWindowWithClose uIWindowWithClose =  UIWindow.GetUIWindowWithName("UIMessageboxWithClose") as UIWindowWithClose;
                uIWindowWithClose.SetMessage(LocalizeUILabel.Get("15_DESCRIPTION", "MESSAGEBOX"), "icon_gemBig", new UIWindowWithClose.OnMessageboxButtonClicked(this.OnNotEnoughStamina), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), string.Format(LocalizeUILabel.Get("15_YES", "MESSAGEBOX"), costGem), LocalizeUILabel.Get("15_NO", "MESSAGEBOX"));
                ((UIWindow)uIWindowWithClose).Open(false);
            }
            return;
        }
        if (this.Dungeon == EncounterData.DungeonKind.SPECIAL)
        {
            TurnManager.SetForSpecialPVE(specialEncounterData);
        }
        else
        {
            TurnManager.SetForPVE(encounterData);
        }
        this.myLastDungeon = this.Dungeon;
        this.myLastZone = this.ZoneID;
        this.myLastStage = this.mySelectedEP.Stage;

        // A quest may take over the encounter flow when ProcessEncounterQuest returns true;
        // special dungeons skip this check.
        if (this.Dungeon != EncounterData.DungeonKind.SPECIAL && QuestManager.ProcessEncounterQuest(encounterID, true))
        {
            return;
        }
        // The tutorial can veto opening the friend-hench window.
        if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnOpenUI(UIWindow.GetUIWindowWithName("UIFriendHench")))
        {
            return;
        }
        UIWindow.GetUIWindowWithName("UIFriendHench").Open(true);
    }
    private IEnumerator WaitToStartGameCoroutine()
    {
        ZENTATROLogger.Log("Pause a while before starting game...", ZENTATROLogger.LEVEL.TRACE);
        // The 0.5 s pause lets the piece's arrival show before StartGame runs.
        yield return new WaitForSeconds(0.5f);
        ZENTATROLogger.Log("Starting game...", ZENTATROLogger.LEVEL.TRACE);
        this.StartGame();
        int count = 0;
        // Waits 10 frames after StartGame before releasing the event block opened in
        // WaitToStartSpawnHenchCoroutine and clearing the movement flag.
        while (count < POST_DELAY_TO_FINISH_MOVINGGAMEPIECE)
        {
            yield return new WaitForEndOfFrame();
            count++;
        }
        UIWindow.CloseEventBlock();
        this.myIsMovingGamePiece = false;
    }
	
	public void DespawnHenchs()
    {
        if (this.myHenchGamePiece == null)
        {
            return;
        }
        // Returns the piece to the asset bundle manager's pool and drops the reference, so later
        // code sees no piece.
        AssetBundleManager.Singleton.Despawn(AssetVersionData.AssetBundleKind.ABKIND_HENCH, this.myHenchGamePiece);
        this.myHenchGamePiece = null;
    }
    private void OnNotEnoughStamina(bool isYes)
    {
        if (isYes)
        {
            StoreData[] storeData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
            int costGem = storeData[0].CostGem;
            // Gems are checked locally before the request; a shortfall offers the gem store
            // instead.
            if (UserDataTable.Singleton.Player.Gems < costGem)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), new UIMessagebox.OnMessageboxButtonClicked(this.OnNotEnoughGem), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
                return;
            }
            // Blocks clicks until OnSuccessfulCall or OnFailedCall clears this flag.
            this.myIsWaitingNetwork = true;
            JaltaTo.ClientNetwork.PURCHASE_STAMINA(this);
            return;
        }
        else
        {
            // Declining the purchase plays an energy ad instead.
            AdManager.Singleton.PlayAdcolony(AdManager.ADCOLONYKIND.ENERGY, false, false);
            return;
        }
    }
    private void OnNotEnoughGem(bool isYes)
    {
        if (isYes)
        {
            UIStore.OpenUIForStore(UIStore.TransactionType.GEM, false);
        }
    }
    private void OnButtonClick(UIButton button)
    {
        // Clicks are ignored while the window is closed, fading in, moving a piece or waiting on
        // the network.
        if (!this.myWindow.IsOpened || !this.myIsFinishedFading || this.myIsMovingGamePiece || this.myIsWaitingNetwork)
        {
            return;
        }
        if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button))
        {
            return;
        }
        this.mySelectedEP = button.GetComponent<Grid2D>();
        if (this.mySelectedEP == null)
        {
            ZENTATROLogger.Log("The object you selected doesn't contain Grid2D script!", ZENTATROLogger.LEVEL.WARNING);
            return;
        }
        if (this.mySelectedEP.GridState == Grid2D.State.Invalid || this.mySelectedEP.GridState == Grid2D.State.Locked)
        {
            ZENTATROLogger.Log("The grid is " + this.mySelectedEP.GridState.ToString(), ZENTATROLogger.LEVEL.WARNING);
            return;
        }
        // In the current subzone, an absent piece drops in, the piece's own stage starts the game,
        // and any other stage moves the piece. Any other subzone always drops the piece.
        if (this.myLastDungeon == this.Dungeon && this.myLastZone == this.ZoneID)
        {
            if (this.myHenchGamePiece == null)
            {
                this.DropHenchFromSky(this.mySelectedEP, false);
            }
            else if (this.myLastStage == this.mySelectedEP.Stage)
            {
                this.StartGame();
            }
            else
            {
                this.MoveToDestination(this.mySelectedEP);
            }
        }
        else
        {
            this.DropHenchFromSky(this.mySelectedEP, false);
        }
    }
    public void OnEndOfFade(UIPanelFader.FadeKind finishedFade)
    {
        this.myIsFinishedFading = true;
        // Either fade completion re-enables clicks. Only a fade-out ends in base.Close; calling
        // this.Close instead would start another fade-out.
        if (finishedFade == UIPanelFader.FadeKind.FadeIn)
        {
            return;
        }
        if (finishedFade == UIPanelFader.FadeKind.FadeOut)
        {
            base.Close();
        }
    }
    private IEnumerator WaitToStartSpawnHenchCoroutine(float xPos = 0f, float yPos = 0f, bool toDirectPlayer = false, bool delay = false)
    {
        // Sets the movement flag and opens the event block. Whichever completion callback iTween
        // calls, directed drop or game start, clears both again.
        this.myIsMovingGamePiece = true;
        UIWindow.OpenEventBlock();
        if (delay)
        {
            yield return new WaitForSeconds(0.5f);
        }
        // Moves the flat piece from the button parent's origin to the target button's position
        // before it grows.
        this.myHenchGamePiece.transform.localPosition = new Vector3(xPos, yPos, -322f);
        Vector3 one = new Vector3(1f, 1f, 1f);
        if (this.ProductionEffect == null)
        {
            this.ProductionEffect = Resources.Load("Effects/SubzoneProductionEffect");
        }
        // The effect is parented to the piece and destroyed after its own lifetime.
        GameObject gameObject = UnityEngine.Object.Instantiate(ProductionEffect) as GameObject;
        gameObject.transform.parent = this.myHenchGamePiece.transform;
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("ui"));
        gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        gameObject.transform.localEulerAngles = Vector3.zero;
        UnityEngine.Object.Destroy(gameObject, EffectManager.GetEffectLifeTime(gameObject));
        // Scales x and y to 1 over 0.01 s. The completion target is this object, and the callback
        // name depends on toDirectPlayer.
        iTween.ScaleTo(this.myHenchGamePiece, iTween.Hash("islocal", true, "x", one.x, "y", one.y, "easetype", iTween.EaseType.linear, "time", 0.01f, "oncomplete", toDirectPlayer ? "OnCompleteDropHenchFromSkyForDirectingPlayer" : "OnCompleteDropHenchFromSky", "oncompletetarget", base.gameObject));
        yield break;
    }
    private IEnumerator WaitToStartDeSpawnHenchCoroutine(float nextXpos, float nextYpos)
    {
        this.myIsMovingGamePiece = true;
        UIWindow.OpenEventBlock();
        Vector3 zero = new Vector3(0f, 0f, 1f);
        // Shrinks x and y to 0, passing the destination as boxed floats in "oncompleteparams" for
        // OnCompeleteHenchDespawn.
        iTween.ScaleTo(this.myHenchGamePiece, iTween.Hash("islocal", true, "x", zero.x, "y", zero.y, "easetype", iTween.EaseType.linear, "time", 0.01f, "oncomplete", "OnCompeleteHenchDespawn", "oncompleteparams", new object[]
		{
			nextXpos,
			nextYpos
		}, "oncompletetarget", base.gameObject));
        yield break;
    }
    private void OnCompeleteHenchDespawn(object[] obj)
    {
        if (this.ProductionEffect == null)
        {
            this.ProductionEffect = Resources.Load("Effects/SubzoneProductionEffect");
        }
        GameObject gameObject = UnityEngine.Object.Instantiate(ProductionEffect) as GameObject;
        gameObject.transform.parent = this.myHenchGamePiece.transform;
        NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("ui"));
        gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        gameObject.transform.localEulerAngles = Vector3.zero;
        UnityEngine.Object.Destroy(gameObject, EffectManager.GetEffectLifeTime(gameObject));
        // Unboxes the two floats packed by WaitToStartDeSpawnHenchCoroutine; they come from
        // localPosition, so they are floats.
        float xPos = (float)obj[0];
        float yPos = (float)obj[1];
        // The delay flag adds a 0.5 s pause before the piece reappears at the destination.
        base.StartCoroutine(this.WaitToStartSpawnHenchCoroutine(xPos, yPos, false, true));
    }
    public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
    {
        if (funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_STAMINA)
        {
            this.myIsWaitingNetwork = false;
            // Only the dungeon and zone are set; the stage was recorded in StartGame. A second
            // click on the same stage then reaches StartGame with the new stamina.
            this.myLastDungeon = this.Dungeon;
            this.myLastZone = this.ZoneID;
            StoreData[] storeData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
            int costGem = storeData[0].CostGem;
            AnalyticsManager.Singleton.TrackEventForReliance("Home", new string[]
			{
				"Game_Stamina"
			}, AnalyticsManager.RGACURRENCY.DIAMOND, costGem.ToString(), UserDataTable.Singleton.Player.Gems.ToString());
        }
    }
    public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.INVALID)
    {
        if (funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_STAMINA)
        {
            this.myIsWaitingNetwork = false;
            // Gem shortfall offers the store; stamina already at maximum shows a notice; any other
            // failure shows the reload prompt.
            if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_GEM)
            {
                UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), new UIMessagebox.OnMessageboxButtonClicked(this.OnNotEnoughGem), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
                return;
            }
            if (resultCode == JaltaTo.RESULT_CODE.FAIL_ALREADY_MAX)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("81_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                return;
            }
            NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
        }
    }
}
