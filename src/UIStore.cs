/*
 * Runs the store window: it lists products per tab, checks balances, sends purchases or reward
 * confirmations through ClientNetwork or IAPManager, and plays the reveal of what was bought.
 * Opening flows from OpenUIForStore, which may first wait for IAPManager to load, to an OpenToBuy
 * method or Open, then via OnWindowChange to UpdateValues, setItemList, the UpdatingItemList
 * coroutine and GenerateList, which maps slot names to StoreData. Clicks go to SelectItemButton or
 * SelectBuyWindowButton depending on isBuyWindow. Server replies return through OnSuccessfulCall
 * and OnFailedCall, and myIsWaitingNetwork blocks input between a purchase request and its reply.
 */
using UnityEngine;
using JaltaTo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Implementing NetworkCaller lets ClientNetwork report results back to this window through
/// OnSuccessfulCall and OnFailedCall. The window is also looked up by the name "UIStore" through
/// UIWindow.GetUIWindowWithName, both here and in other UIs.
/// </summary>
public class UIStore : UIWindow, JaltaTo.NetworkCaller {
    
    /// <summary>
    /// Tab kinds. The numbering matters: SaleMarkAnimation indexes saleInfo with (int)value - 1, so
    /// HENCHES=1 maps to saleInfo[0] and GEM=4 to saleInfo[3], matching the order Init fills.
    /// INVALID=0 means "no tab requested" to OpenUIForStore and falls back to HENCHES in
    /// setStartItemMenu.
    /// </summary>
    public enum TransactionType
    {
        INVALID = 0,

        HENCHES = 1,
        FORMULA = 2,
        COIN = 3,
        GEM = 4,
    }

    /// <summary>
    /// Number of tabs and therefore of sale badges in saleInfo.
    /// </summary>
    private const int STOREITEMCOUNT = 4;
    /// <summary>
    /// Quantity sent by the min button in the buy window, and the floor for the max button layout
    /// check in setButtonPos.
    /// </summary>
    private const int MIN_BUY = 1;
    /// <summary>
    /// Upper clamp for the max button quantity; OpenBuyWIndow caps maxHenchItemNumber here even
    /// when the balance would cover more.
    /// </summary>
    private const int MAX_BUY = 10;

    /// <summary>
    /// Pairs one tab's sale badge object with whether its product type has any item on sale;
    /// SaleMarkAnimation scales the badge only when isSale is set.
    /// </summary>
    public class StoreSaleInfo
    {
        public GameObject obj;
        public bool isSale;
        public StoreSaleInfo()
        {
            obj = null;
            isSale = false;
        }
        public StoreSaleInfo(GameObject kind, bool isSale)
        {
            obj = kind;
            this.isSale = isSale;
        }
    }
    /// <summary>
    /// Filled by Init in tab order hench, formula, coin, gem, so index = (int)TransactionType - 1.
    /// </summary>
    public StoreSaleInfo[] saleInfo;

    /// <summary>
    /// Current tab. Open picks it from the toggles, setStartItemMenu sets it directly; setItemList
    /// turns it into myProductType.
    /// </summary>
    private TransactionType myMenuType = TransactionType.HENCHES;
    public UIGrid GridStoreItemsList;
    public GameObject prefabStoreItem;
    public GameObject prefabStorePackItem;
    /// <summary>
    /// Captured once in Init and written back at the start of GenerateList, so a rebuilt list
    /// starts from the grid's initial position rather than wherever it was scrolled.
    /// </summary>
    private Vector3 originalGridPosition;
    private Vector4 originalGridClipping;
    private UIWindow myWindow;
    private UICompRegister myUIRegiter;

    /// <summary>
    /// Derived from myMenuType in setItemList. SelectItemButton branches on this tab-level type,
    /// not on the clicked item's own Type, apart from the FREE_GEM check.
    /// </summary>
    StoreData.ProductType myProductType = StoreData.ProductType.HENCHBOX;
    /// <summary>
    /// Items for the current tab in the order they become grid slots; on the gem tab the synthetic
    /// ad entry and optional pack come first.
    /// </summary>
    private List<StoreData> myItemDataArray;
    /// <summary>
    /// Maps a slot GameObject name to the StoreData shown in that slot, so a click can be resolved
    /// from the button's name alone. Two entries producing the same name would leave only the later
    /// one.
    /// </summary>
    private Dictionary<string, StoreData> myItemDictionary;
    /// <summary>
    /// Pending hench box rewards, shown as extra slots on the hench tab. Reloaded on each open and
    /// trimmed by IEnumDeleteGridItemForNoti once the server confirms them.
    /// </summary>
    private List<NotificationData> myNotificationDataList;

    /// <summary>
    /// Set from the clicked hench slot's IsForReward. It switches the buy window wording to
    /// "Collect" and makes the min and max buttons send CONFIRM_NOTIFICATION instead of
    /// PURCHASE_ITEM.
    /// </summary>
    private bool IsbyReward;

    public UIPanel buyWindowPanel;
    public UILabel buyWindowItemName;
    public UILabel buyWindowItemhowmanybuy;
    public UILabel buyWindowItemMaxLabel;
    public UILabel buyWindowItemMinLabel;

    /// <summary>
    /// Notifications included in the last confirm request; read only by GetSentNotificationIDs to
    /// add their IDs to the failure message.
    /// </summary>
    private List<NotificationData> mySentNotifications = new List<NotificationData>();

    public UIToggle henchToggle;
    public UIToggle coinToggle;
    public UIToggle formulaToggle;
    public UIToggle gemToggle;

    /// <summary>
    /// Decides which HUD buttons come back when the store closes and how the back button behaves.
    /// OpenUIForStoreHelper sets it only while the window is closed, and UpdateValues resets it on
    /// close.
    /// </summary>
    public bool IsOpenedByOtherUI = false;

    public GameObject PrefabEffectCoin;

    /// <summary>
    /// Anchor for the min button when the max button is also shown.
    /// </summary>
    public GameObject OtherPriceButtonPos;
    /// <summary>
    /// Anchor for the min button when only one unit can be bought and the max button is hidden.
    /// </summary>
    public GameObject SamePriceButtonPos;
    private bool isBuyWindow = false;
    // item info
    private int maxHenchItemNumber = 1;
    /// <summary>
    /// Item last clicked in the grid, or set by PurchaseItem and CallBackVGPurchaseEvent. IAP
    /// callbacks, coin and formula purchases, failure text and reveal analytics all read it.
    /// </summary>
    private StoreData SelectedItem;

    /// <summary>
    /// Gem balance taken just before a real-money purchase starts; OnSuccessfulCall subtracts it
    /// from the new balance to report how many gems were added.
    /// </summary>
    private int myCurUserGems;

    /// <summary>
    /// Item the buy window is open for; OpenBuyWindow assigns it in both branches, so closing with
    /// the default argument clears it to null. The min and max purchases send this rather than
    /// SelectedItem.
    /// </summary>
    private StoreData SelectItemKind = null;

    /// <summary>
    /// Static so a store open requested before IAPManager finished loading can be replayed by
    /// OnSuccessToLoadStoreItems. StartedOpeningUIForStore makes OpenUIForStore ignore new requests
    /// while a load is pending.
    /// </summary>
    static TransactionType StartedOpeningFor = TransactionType.INVALID;
    static bool StartedOpeningForOtherUI = false;
    static bool StartedOpeningUIForStore = false;

    /// <summary>
    /// Set before each PURCHASE_ITEM request and cleared in OnSuccessfulCall and in OnFailedCall
    /// for purchases. While true, Update, OnButtonClick and OnCheckboxClick return early.
    /// </summary>
    private bool myIsWaitingNetwork = false;

    /// <summary>
    /// Icon names of the boxes to reveal, one per PlayResultEvent run. HenchBoxNameIndex points at
    /// the next one and is reset to 0 on every successful call.
    /// </summary>
    private String[] myHenchBoxName;
    private int HenchBoxNameIndex = 0;
    private StoreResult windowStoreResult;
    private UIHenchInfo windowHenchInfo;
    private UIResultScroll windowScrollInfo;

    /// <summary>
    /// Queue of henches still to reveal; PlayResultEvent removes the head each run and ends the
    /// sequence when it is empty.
    /// </summary>
    private List<HenchUserData> myPurchasedHenchList = null;
    /// <summary>
    /// Copy of the purchased henches that survives the queue draining, so EndResultEvent can still
    /// check their rarity for the rating prompt; EndResultEvent clears it.
    /// </summary>
    List<HenchUserData> myPurchasedHenchListBackupForRateThis = new List<HenchUserData>();

    /// <summary>
    /// True while the store and HUD are hidden for a reveal. PlayResultEvent hides them only on the
    /// first run of a sequence; EndResultEvent shows them again and resets it.
    /// </summary>
    bool IsClosed = false;

    /// <summary>
    /// Icon name of the box or formula currently revealed; the analytics blocks in PlayResultEvent
    /// match "bronze", "silver" or "gold" in it.
    /// </summary>
    public string curHenchBoxName = null;
	
    // Use this for initialization
    public override void Start()
    {
        // The base window setup runs before Init, which reads UI labels and registers click
        // delegates on this window.
        base.Start();

        Init();
    }

	void OnDestroy() {
	}

    /// <summary>
    /// Init is called only from Start here, so the hooks are set up once and the sale flags reflect
    /// StoreDataTable as it was at that time.
    /// </summary>
    private void Init()
    {
        // Routing OnWindowChange to UpdateValues is what rebuilds the list on every open and
        // restores the HUD on every close.
        if (null == myWindow)
        {
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
        }
		
		// UICompRegister delivers every button and toggle click on this layer to OnButtonClick and
		// OnCheckboxClick; the null check keeps the delegates from being set twice.
		if (null == myUIRegiter)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
			myUIRegiter.SetOnCheckboxClickDelegate(OnCheckboxClick);
		}
		
        originalGridPosition = GridStoreItemsList.transform.position;

        if (null == saleInfo)
        {
            saleInfo = new StoreSaleInfo[STOREITEMCOUNT];
        }
        // The badge is the parent object of each sale label, so scaling it in SaleMarkAnimation
        // moves the label too. Index order here must stay aligned with the TransactionType
        // numbering.
        saleInfo[0] = new StoreSaleInfo(GetUILabel("Label_henchSale", null).transform.parent.gameObject, StoreDataTable.Singleton.ContainsSaleItems(StoreData.ProductType.HENCHBOX));
        saleInfo[1] = new StoreSaleInfo(GetUILabel("Label_formulaSale", null).transform.parent.gameObject, StoreDataTable.Singleton.ContainsSaleItems(StoreData.ProductType.FORMULA));
        saleInfo[2] = new StoreSaleInfo(GetUILabel("Label_coinSale", null).transform.parent.gameObject, StoreDataTable.Singleton.ContainsSaleItems(StoreData.ProductType.COIN));
        saleInfo[3] = new StoreSaleInfo(GetUILabel("Label_gemSale", null).transform.parent.gameObject, StoreDataTable.Singleton.ContainsSaleItems(StoreData.ProductType.GEM));
    }

    // Update is called once per frame
    public override void Update()
    {
        // Input is skipped while a purchase request is pending, so the back key cannot close the
        // window mid-request.
        base.Update();

        if (myIsWaitingNetwork)
        {
            return;
        }
        
        // Escape is the Android back key. When the tutorial allows it, it is handled exactly like
        // a click on the HUD back button; otherwise a notice explains it is unavailable.
        if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
        {
            if (MainTutorialManager.IsOkToUseAndroidBackButton == true)
                OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back", null));
            else
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
        }
    }

    /// <summary>
    /// Used when no tab was requested: the tab follows the first toggle that is on, checked in the
    /// order hench, gem, formula, coin, and defaults to hench when none is on.
    /// </summary>
    public override void Open(bool waitForSetting = false)
    {
        // check menu with toggle
        if (henchToggle.value == true)
        {
            myMenuType = TransactionType.HENCHES;
        }
        else if (gemToggle.value == true)
        {
            myMenuType = TransactionType.GEM;
        }

        else if (formulaToggle.value == true)
        {
            myMenuType = TransactionType.FORMULA;
        }
        else if (coinToggle.value == true)
        {
            myMenuType = TransactionType.COIN;
        }
        else
        {
            myMenuType = TransactionType.HENCHES;
        }

        base.Open(waitForSetting);
    }

    /// <summary>
    /// The OpenToBuy methods call base.Open rather than this Open override, so the tab set by
    /// setStartItemMenu is not overwritten by whatever toggle was on before.
    /// </summary>
    public void OpenToBuyHenchs()
    {
        setStartItemMenu(TransactionType.HENCHES);
        base.Open(true);
    }
    public void OpenToBuyFormulas()
    {
        setStartItemMenu(TransactionType.FORMULA);
        base.Open(true);
    }
    public void OpenToBuyCoins()
    {
        setStartItemMenu(TransactionType.COIN);
        base.Open(true);

    }
    public void OpenToBuyGems()
    {
        setStartItemMenu(TransactionType.GEM);
        base.Open(true);
    }
    /// <summary>
    /// Returns null when no window is registered under "UIStore"; the explicit cast throws if a
    /// window of another type has that name.
    /// </summary>
    public static UIStore GetUIStore()
    {
        UIWindow window = UIWindow.GetUIWindowWithName("UIStore");
        if (null != window)
        {
            return (UIStore)window;
        }
        return null;
    }
    public UIWindow GetUIWindow()
    {
        return myWindow;
    }
    /// <summary>
    /// Called with true on open and false on close. Opening hides the event UI's 3D boss, loads
    /// rewards, builds the tab and hides the buy window; closing undoes the 3D hiding, destroys the
    /// slots and restores HUD buttons for the current screen.
    /// </summary>
    private void UpdateValues(bool isOpening)
    {
        if (isOpening)
        {
            UIEvent ui = (UIEvent)UIWindow.GetUIWindowWithName("UIEvent");

            if (null != ui)
            {
                if(ui.IsOpened)
                    ui.ShowWorldBoss3D(false);
            }

            // Without player data the list is not built at all, because the balance label and
            // gem-tab pack check both read the player.
            if (null == UserDataTable.Singleton)
            {
                return;
            }
            if (null == UserDataTable.Singleton.Player)
            {
                return;
            }
            // Goto store section 
            if (null != AdManager.Singleton)
                AdManager.Singleton.SetVGPurchaseEvent(CallBackVGPurchaseEvent);

            // The reward list is refreshed on every open; on the hench tab GenerateList turns each
            // entry into an extra slot after the regular boxes.
            if (null == myNotificationDataList)
            {
                myNotificationDataList = new List<NotificationData>();
            }
            myNotificationDataList.Clear();
            myNotificationDataList = NotificationDataTable.Singleton.GetHenchBoxReward();
            // set
            setItemList(myMenuType);
            SaleMarkAnimation();
            // buy window
            OpenBuyWindow(false);

            GetUILabel("Label_Count", null).text = UserDataTable.Singleton.Player.SocialPoints.ToString();
        }
        else
        {
            UIEvent ui = (UIEvent)UIWindow.GetUIWindowWithName("UIEvent");

            if (null != ui)
            {
                if (ui.IsOpened)
                    ui.ShowWorldBoss3D(true);
            }

            // clear item
            RemoveAndCleanupUIComp(GridStoreItemsList.transform);
            // When another UI opened the store, the HUD is restored for the listed workshop
            // screens only; otherwise Town and HenchCampus each get their own button set.
            if (IsOpenedByOtherUI == true)
            {
                IsOpenedByOtherUI = false;
                if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Stable || ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Fusion
                    || ScreenManager.Singleton.currentScreen == ScreenManager.Screen.RandomMix || ScreenManager.Singleton.currentScreen == ScreenManager.Screen.FormulaMix
                    || ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Evolve)
                {
                    UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
                }
            }
            else
            {
                if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
                {
                    UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
                }
                else if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.HenchCampus)
                {
                    UIHUD.GetUI_HUDMain().ShowButtons(true, false, true);
                }
            }
        }
    }
    /// <summary>
    /// Maps the tab to a product type (INVALID for unknown tabs), rebuilds myItemDataArray and
    /// starts the coroutine that recreates the grid.
    /// </summary>
    private void setItemList(TransactionType _type)
    {
        switch (_type)
        {
            case TransactionType.HENCHES:
                myProductType = StoreData.ProductType.HENCHBOX;
                break;
            case TransactionType.FORMULA:
                myProductType = StoreData.ProductType.FORMULA;
                break;
            case TransactionType.COIN:
                myProductType = StoreData.ProductType.COIN;
                break;
            case TransactionType.GEM:
                myProductType = StoreData.ProductType.GEM;
                break;
            default:
                myProductType = StoreData.ProductType.INVALID;
                break;
        }
        if (null == myItemDataArray)
        {
            myItemDataArray = new List<StoreData>();
        }
        myItemDataArray.Clear();
        // The ad entry is built here rather than read from StoreDataTable; its FREE_GEM type is
        // what SelectItemButton checks to show the ad prompt instead of starting a purchase.
        if (myProductType == StoreData.ProductType.GEM)
        {
            StoreData tempData = new StoreData();

            tempData.DescriptionID = "AdItem";
            tempData.Type = StoreData.ProductType.FREE_GEM;
            tempData.DisplayOrder = 0;
            tempData.ID = "AdItem";
            tempData.IconName = "gem006";
            myItemDataArray.Add(tempData);

            // The gem tab always starts with a synthetic ad entry at DisplayOrder 0. The beginner
            // pack follows only while it is unbought and the BONUSPACK table holds more than one entry.
            if (!UserDataTable.Singleton.Player.isBoughtPack1)
            {
                StoreData[] _PackDataArray = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.BONUSPACK);

                if(_PackDataArray.Length > 1)
                {
                    for (int i = 0; i < _PackDataArray.Length; ++i)
                    {
                        // Only the first BONUSPACK entry whose IAP_ID contains "01" is added; once
                        // isBoughtPack1 is set in OnSuccessfulCall it stops appearing.
                        if (_PackDataArray[i].IAP_ID.Contains("01"))
                        {
                            myItemDataArray.Add(_PackDataArray[i]);
                            break;
                        }
                    }
                }
            }
        }
        // Table items are appended after the synthetic gem-tab entries, so those always occupy the
        // first grid positions.
        myItemDataArray.AddRange(StoreDataTable.Singleton.GetStoreData(myProductType));
        
        StartCoroutine(UpdatingItemList());

    }
    /// <summary>
    /// Every known tab maps to itself and anything else, INVALID included, becomes HENCHES. If the
    /// window is already open the list is rebuilt now; otherwise UpdateValues builds it when the
    /// window opens.
    /// </summary>
    private void setStartItemMenu(TransactionType _type)
    {
        // check menu with toggle
        switch (_type)
        {
            case TransactionType.HENCHES:
                myMenuType = TransactionType.HENCHES;
                break;
            case TransactionType.GEM:
                myMenuType = TransactionType.GEM;
                break;
            case TransactionType.FORMULA:
                myMenuType = TransactionType.FORMULA;
                break;
            case TransactionType.COIN:
                myMenuType = TransactionType.COIN;
                break;
            default:
                myMenuType = TransactionType.HENCHES;
                break;
        }
        // check changed value in item.
        if (IsOpened == true)
        {
            setItemList(myMenuType);
            SaleMarkAnimation();
        }
    }
    /// <summary>
    /// Clears the grid, waits a frame, turns on the toggle matching myMenuType and waits until it
    /// reads on, then waits one more frame before GenerateList. This keeps the visible tab in step
    /// with the list when the tab was chosen by code.
    /// </summary>
    IEnumerator UpdatingItemList()
    {
        //remove old item
        RemoveAndCleanupUIComp(GridStoreItemsList.transform);
        yield return new WaitForEndOfFrame();

        UIToggle tempToggle = null;
        if (myMenuType == TransactionType.HENCHES)
        {
            tempToggle = henchToggle;
        }
        else if (myMenuType == TransactionType.GEM)
        {
            tempToggle = gemToggle;
        }
        else if (myMenuType == TransactionType.FORMULA)
        {
            tempToggle = formulaToggle;
        }
        else if (myMenuType == TransactionType.COIN)
        {
            tempToggle = coinToggle;
        }
        else
        {
            tempToggle = henchToggle;
        }

        if (null != tempToggle)
        {
            tempToggle.value = true;
            // The loop ends once the toggle reports on; a toggle that never turns on would hold
            // the coroutine here.
            while (tempToggle.value == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        yield return new WaitForEndOfFrame();

        GenerateList();
    }
    /// <summary>
    /// Creates one slot per entry, registers enabled buttons for clicks and records each slot name
    /// in myItemDictionary. It does not remove existing slots; callers clear the grid first.
    /// </summary>
    public void GenerateList()
    {
        if (null == myItemDictionary)
        {
            myItemDictionary = new Dictionary<string, StoreData>();
        }
        myItemDictionary.Clear();

        GridStoreItemsList.transform.position = originalGridPosition;

        // StoreItemDatas
        UIButtonItemSlot tempSlot = null;
        UIButtonPackItemSlot tempPackSlot = null;
        GameObject itemSlot = null;
        
        for (int i = 0; i < myItemDataArray.Count; i++)
        {
            // Packs use a separate prefab whose UIButtonPackItemSlot sits on the root, while
            // normal items use UIButtonItemSlot found in children.
            if (myItemDataArray[i].Type == StoreData.ProductType.BONUSPACK)
            {
                itemSlot = (GameObject)Instantiate(prefabStorePackItem);
                // Name example: DisplayOrder 0 and ID "AdItem" give "button_item_slot_0_AdItem".
                // SelectItemButton finds the item again by exactly this string.
                itemSlot.name = string.Format("button_item_slot_{0}_{1}", myItemDataArray[i].DisplayOrder, myItemDataArray[i].ID.Trim());
                itemSlot.transform.parent = GridStoreItemsList.transform;
                itemSlot.transform.localPosition = Vector3.zero;
                itemSlot.transform.localScale = Vector3.one;

                tempPackSlot = itemSlot.GetComponent<UIButtonPackItemSlot>();
                tempPackSlot.setItem(myItemDataArray[i]);
            }
            else
            {
                itemSlot = (GameObject)Instantiate(prefabStoreItem);
                itemSlot.name = string.Format("button_item_slot_{0}_{1}", myItemDataArray[i].DisplayOrder, myItemDataArray[i].ID.Trim());
                itemSlot.transform.parent = GridStoreItemsList.transform;
                itemSlot.transform.localPosition = Vector3.zero;
                itemSlot.transform.localScale = Vector3.one;

                tempSlot = itemSlot.GetComponentInChildren<UIButtonItemSlot>();
                tempSlot.setItem(myItemDataArray[i]);
            }

            // Only enabled buttons are registered, so disabled slots stay in the grid and
            // dictionary but never reach OnButtonClick.
            if(itemSlot.GetComponent<UIButton>().enabled == true)
            {
                myUIRegiter.RegisterUIButton(itemSlot.GetComponent<UIButton>());
            }

            myItemDictionary[itemSlot.name] = myItemDataArray[i];
        }

        // Reward slots are named from the notification ID, e.g. "button_item_slot_42", and map to
        // its RewardHenchBox, whose IsForReward later sets IsbyReward.
        if (myProductType == StoreData.ProductType.HENCHBOX)
        {
            for (int i = 0; i < myNotificationDataList.Count; i++)
            {
                itemSlot = (GameObject)Instantiate(prefabStoreItem);
                itemSlot.name = string.Format("button_item_slot_{0}", myNotificationDataList[i].ID);
                itemSlot.transform.parent = GridStoreItemsList.transform;
                itemSlot.transform.localPosition = Vector3.zero;
                itemSlot.transform.localScale = Vector3.one;

                tempSlot = itemSlot.GetComponentInChildren<UIButtonItemSlot>();
                if (myNotificationDataList[i].RewardHenchBox.IsForReward())
                {
                    tempSlot.setRewardItem(myNotificationDataList[i].RewardHenchBox, myNotificationDataList[i].ID);
                }
                if (itemSlot.GetComponent<UIButton>().enabled == true)
                {
                    myUIRegiter.RegisterUIButton(itemSlot.GetComponent<UIButton>());
                }
                myItemDictionary[itemSlot.name] = myNotificationDataList[i].RewardHenchBox;
            }
        }
        
        // Asks the grid to lay out the new children; the slots were all placed at local zero
        // above.
        GridStoreItemsList.repositionNow = true;
    }


    public bool IsBuyWindow {
        get    { return isBuyWindow; }
    }

    /// <summary>
    ///  item button clicked !
    /// </summary>
    /// <param name="_button">UI Button, item info.</param>
    void SelectItemButton(UIButton _button)
    {
        // Unknown button names are ignored, which also filters buttons that are not store slots.
        if (myItemDictionary.ContainsKey(_button.name) == true)
        {
            SelectedItem = myItemDictionary[_button.name];
        }
        else
        {
            return;
        }

        // Sale items are checked against sale prices and others against normal prices; a failed
        // check has already shown the not-enough message, so the click stops here.
        if (SelectedItem.IsOnSale == true)
        {
            if (BuyItemBySale(SelectedItem) == false)
            {
                return;
            }
        }
        else
        {
            if (BuyItemByNonSale(SelectedItem) == false)
            {
                return;
            }
        }
        


        // Hench boxes open the quantity picker; its min and max buttons send the actual request
        // from SelectBuyWindowButton.
        if (myProductType == StoreData.ProductType.HENCHBOX)
        {
            IsbyReward = SelectedItem.IsForReward();
            OpenBuyWIndow(SelectedItem);
        }
        else if (myProductType == StoreData.ProductType.GEM || myProductType == StoreData.ProductType.BONUSPACK)
        {
            if (null != UserDataTable.Singleton)
            {
                // Gem snapshot for the gem delta reported in OnSuccessfulCall.
                myCurUserGems = UserDataTable.Singleton.Player.Gems;
            }

            // AD Ads [playhaven vs adcolony] ItemPurchase
            if (SelectedItem.Type == StoreData.ProductType.FREE_GEM)
            {
                UIWindowWithClose tempWindow = UIWindow.GetUIWindowWithName("UIMessageboxWithClose") as UIWindowWithClose;
                tempWindow.SetMessage(LocalizeUILabel.Get("117_DESCRIPTION", "MESSAGEBOX"), OnADMessageBox,
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("117_YES", "MESSAGEBOX"), LocalizeUILabel.Get("117_NO", "MESSAGEBOX"), true);
                tempWindow.Open(false);
            }
            else if (null != IAPManager.Singleton && IAPManager.Singleton.CanPurchase == true)
            {
                UIWindow.OpenIAPBlock();
                IAPManager.Singleton.PurchaseItem(SelectedItem.IAP_ID, CallbackItemPurchase);
            }
            else
            {
                // Store unavailable: the message depends on IAPManager's errorCode, with
                // LOGINFAILED and FATALERROR having their own texts.
                if (IAPManager.Singleton.errorCode == IAPManager.ERRORCODE.LOGINFAILED)
                {
                    UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("102_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                }
                else if (IAPManager.Singleton.errorCode == IAPManager.ERRORCODE.FATALERROR)
                {
                    UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("104_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                }
                else
                {
                    UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("98_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                }
            }
        }
        else if (myProductType == StoreData.ProductType.COIN)
        {
            //buy msg Box

            string tempString = string.Format(LocalizeUILabel.Get("14_DESCRIPTION", "MESSAGEBOX"), SelectedItem.RewardCoin);
            // Coins are bought one at a time after confirmation; the message shows RewardCoin
            // through its format placeholder.
            UIWindow.ShowMessagebox(tempString, OnMessageBoxForCoinAndFormula,
                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"), true);
        }
        else if (myProductType == StoreData.ProductType.FORMULA)
        {
            //display msg Box
            string tempString = LocalizeUILabel.Get("20_DESCRIPTION", "MESSAGEBOX");
            UIWindow.ShowMessagebox(tempString, OnMessageBoxForCoinAndFormula,
                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"), true);
        }

    }

    /// <summary>
    /// Confirmation handler for coin and formula buys: always a quantity of 1 of SelectedItem with
    /// an empty receipt string.
    /// </summary>
    void OnMessageBoxForCoinAndFormula(bool isYes)
    {
        if (true == isYes)
        {
            myIsWaitingNetwork = true;
            ClientNetwork.PURCHASE_ITEM(this, SelectedItem, 1, string.Empty);
        }
    }

    /// <summary>
    /// button def : min max
    /// </summary>
    /// <param name="_button"></param>
    void SelectBuyWindowButton(UIButton _button)
    {
        // Only reached while the buy window is showing. Max sends maxHenchItemNumber; min sends
        // exactly MIN_BUY; any other button just closes the window at the end.
        if (_button == GetUIButton("button_itembuy_max"))
        {
            ZENTATROLogger.Log("Clicked Max Button", ZENTATROLogger.LEVEL.LOG);
            if (IsbyReward)
            {
                List<string> IDs = new List<string>();

                // Confirms the first maxHenchItemNumber notifications; OpenBuyWIndow set that to
                // the list count capped at MAX_BUY, e.g. 14 pending rewards give 10 IDs.
                for (int i = 0; i < maxHenchItemNumber; ++i)
                {
                    IDs.Add(myNotificationDataList[i].ID);
                }

                mySentNotifications.Clear();
                mySentNotifications.AddRange(myNotificationDataList);

                ClientNetwork.CONFIRM_NOTIFICATION(this, IDs.ToArray(), true);
            }
            else
            {
                myIsWaitingNetwork = true;
                ClientNetwork.PURCHASE_ITEM(this, SelectItemKind, maxHenchItemNumber, string.Empty);
            }
        }
        else if (_button == GetUIButton("button_itembuy_min"))
        {
            // Reset before the request because OnSuccessfulCall sizes myHenchBoxName from
            // maxHenchItemNumber.
            maxHenchItemNumber = MIN_BUY;//1;
            
            ZENTATROLogger.Log("Clicked Min Button", ZENTATROLogger.LEVEL.LOG);
            if (IsbyReward)
            {
                List<string> IDs = new List<string>();
                IDs.Add(myNotificationDataList[0].ID);

                mySentNotifications.Clear();
                mySentNotifications.Add(myNotificationDataList[0]);

                ClientNetwork.CONFIRM_NOTIFICATION(this, IDs.ToArray(), true);
            }
            else
            {
                if (MainTutorialManager.Singleton != null)
                {
                    // The tutorial manager can veto this purchase; returning here also leaves the
                    // buy window open.
                    if (MainTutorialManager.Singleton.OnPurchasing(SelectItemKind, MIN_BUY) == false)
                        return;
                }

                myIsWaitingNetwork = true;
                ClientNetwork.PURCHASE_ITEM(this, SelectItemKind, MIN_BUY, string.Empty);
            }
        }

        // Closing also clears SelectItemKind, which is safe because the request above has already
        // taken its value.
        OpenBuyWindow(false);

    }
    /// <summary>
    /// Fills the picker labels. Example for a purchase with _max 3: "Buy 3" on the max button and
    /// "Buy 1" on the min button.
    /// </summary>
    private void setBuyWindowItemInfo(StoreData _data, int _max)
    {
        buyWindowItemName.text = _data.NameID;

        if (IsbyReward)
        {
            buyWindowItemhowmanybuy.text = string.Format("How many {0} reward would you like to get?", _data.NameID);
            buyWindowItemMaxLabel.text = string.Format("Collect {0}", _max);
            buyWindowItemMinLabel.text = string.Format("Collect {0}", MIN_BUY);
        }
        else
        {
            buyWindowItemhowmanybuy.text = string.Format("How many {0} would you like to buy?", _data.NameID);
            buyWindowItemMaxLabel.text = string.Format("Buy {0}", _max);
            buyWindowItemMinLabel.text = string.Format("Buy {0}", MIN_BUY);
        }
        GetUISprite("sprite_box").spriteName = _data.IconName;
    }
    /// <summary>
    /// The picker is shown and hidden through panel alpha, while isBuyWindow tells OnButtonClick
    /// where clicks go. SelectItemKind is set to _data in both branches.
    /// </summary>
    void OpenBuyWindow(bool _isOpen = false, StoreData _data = null)
    {
        if (_isOpen == true)
        {

            buyWindowPanel.alpha = 1f;
            isBuyWindow = true;
            SelectItemKind = _data;
        }
        else
        {
            buyWindowPanel.alpha = 0f;
            isBuyWindow = false;
            SelectItemKind = _data;
        }
    }

    /// <summary>
    /// Works out how many units the max button offers, then lays out the buttons, fills the labels
    /// and shows the picker.
    /// </summary>
    void OpenBuyWIndow(StoreData _data)
    {
        if (IsbyReward)
        {
            // Reward collection offers every pending notification, before the MAX_BUY cap below.
            maxHenchItemNumber = myNotificationDataList.Count;
        }
        else
        {
            if (_data.IsOnSale == true)
            {
                if (_data.SaleCostGem > 0)
                {
                    // Uses the first nonzero price in the order gem, coin, social point and floors
                    // the division. Example: 250 coins at a cost of 60 gives 4. SelectItemButton
                    // already checked that one unit is affordable, so this is at least 1.
                    maxHenchItemNumber = (int)(UserDataTable.Singleton.Player.Gems / _data.SaleCostGem);
                }
                else if (_data.SaleCostCoin > 0)
                {
                    maxHenchItemNumber = (int)(UserDataTable.Singleton.Player.Coins / _data.SaleCostCoin);
                }
                else if (_data.SaleCostSocialPoint > 0)
                {
                    maxHenchItemNumber = (int)(UserDataTable.Singleton.Player.SocialPoints / _data.SaleCostSocialPoint);
                }
            }
            else
            {
                if (_data.CostGem > 0)
                {
                    maxHenchItemNumber = (int)(UserDataTable.Singleton.Player.Gems / _data.CostGem);
                }
                else if (_data.CostCoin > 0)
                {
                    maxHenchItemNumber = (int)(UserDataTable.Singleton.Player.Coins / _data.CostCoin);
                }
                else if (_data.CostSocialPoint > 0)
                {
                    maxHenchItemNumber = (int)(UserDataTable.Singleton.Player.SocialPoints / _data.CostSocialPoint);
                }
            }
        }
        

        // Example: 37 affordable units or 14 rewards both become 10.
        if (maxHenchItemNumber > MAX_BUY)
        {
            maxHenchItemNumber = MAX_BUY;
        }
        setButtonPos(maxHenchItemNumber);
        setBuyWindowItemInfo(_data, maxHenchItemNumber);
        OpenBuyWindow(true, _data);
    }

    /// <summary>
    /// Checks only the first nonzero sale price in the order gem, coin, social point; an item with
    /// no sale price set passes.
    /// </summary>
    bool BuyItemBySale(StoreData _data)
    {
        if (_data.SaleCostGem > 0)
        {
            if (_data.SaleCostGem > UserDataTable.Singleton.Player.Gems)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("58_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                return false;
            }
        }
        else if (_data.SaleCostCoin > 0)
        {
            if (_data.SaleCostCoin > UserDataTable.Singleton.Player.Coins)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("59_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                return false;
            }
        }
        else if (_data.SaleCostSocialPoint > 0)
        {
            if (_data.SaleCostSocialPoint > UserDataTable.Singleton.Player.SocialPoints)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("60_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Same rule as BuyItemBySale but with the regular prices.
    /// </summary>
    bool BuyItemByNonSale(StoreData _data)
    {
        if (_data.CostGem > 0)
        {
            if (_data.CostGem > UserDataTable.Singleton.Player.Gems)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("58_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                return false;
            }
        }
        else if (_data.CostCoin > 0)
        {
            if (_data.CostCoin > UserDataTable.Singleton.Player.Coins)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("59_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                return false;
            }
        }
        else if (_data.CostSocialPoint > 0)
        {
            if (_data.CostSocialPoint > UserDataTable.Singleton.Player.SocialPoints)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("60_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// On confirmation, repeats the real-money purchase of SelectedItem with the same callback as
    /// SelectItemButton.
    /// </summary>
    void OnNotifyDeferredItem(bool yes)
    {
        if (yes)
        {
            UIWindow.OpenIAPBlock();
            
            IAPManager.Singleton.PurchaseItem(SelectedItem.IAP_ID, CallbackItemPurchase);
        }
    }

    private void OnButtonClick(UIButton button)
    {
        // Clicks are dropped while the window is closed or a purchase reply is pending.
        if (myWindow.IsOpened == false || myIsWaitingNetwork == true)
        {
            return;
        }

        if(MainTutorialManager.Singleton != null)
        {
            if (MainTutorialManager.Singleton.OnButtonClick(this, button) == false)
                return;
        }

        // check button event
        if (button == UIHUD.GetUI_HUDMain().GetUIButton("button_back"))
        {
            // Back with the picker open only closes the picker and keeps the store open.
            if (isBuyWindow)
            {
                OpenBuyWindow(false);
                return;
            }
            else if (IsOpenedByOtherUI == false)
            {
                if (UINavigation.Singleton.IsOpened == true)
                {
                    if (UINavigation.Singleton.ShowingTownMenu == true)
                        UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
                    else
                        UIHUD.GetUI_HUDMain().ShowButtons(true, false, true);
                }
                AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.MAIN_MENU);
            }
            else if (ScreenManager.Singleton.currentScreen < ScreenManager.Screen.HenchCampus || 
                ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Stable || ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Fusion
                    || ScreenManager.Singleton.currentScreen == ScreenManager.Screen.RandomMix || ScreenManager.Singleton.currentScreen == ScreenManager.Screen.FormulaMix
                    || ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Evolve || IsOpenedByOtherUI)
            {
                if (UIWindow.GetUIWindowWithName("UIOptions").IsOpened == false && UIWindow.GetUIWindowWithName("UIMail").IsOpened == false &&
                    UIWindow.GetUIWindowWithName("UIArena").IsOpened == false && UIWindow.GetUIWindowWithName("UIEvent").IsOpened == false &&
                    UIWindow.GetUIWindowWithName("UIFriends").IsOpened == false && 
                    (UIWindow.GetUIWindowWithName("UIDailyMission").IsOpened == false || (UIWindow.GetUIWindowWithName("UIDailyMission").IsOpened == true && ScreenManager.Singleton.currentScreen < ScreenManager.Screen.HenchCampus))
                    && (UIWindow.GetUIWindowWithName("UIBattleHelper").IsOpened == false || (UIWindow.GetUIWindowWithName("UIBattleHelper").IsOpened == true && ScreenManager.Singleton.currentScreen < ScreenManager.Screen.HenchCampus)))
                    if (UIWindow.GetUIWindowWithName("UIQuestLog").IsOpened == false || (UIWindow.GetUIWindowWithName("UIQuestLog").IsOpened == true && ScreenManager.Singleton.currentScreen < ScreenManager.Screen.HenchCampus))
                        UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
                if (UIWindow.GetUIWindowWithName("UIMail").IsOpened == true)
                    UIMail.GetUIMail().UpdateNotifications();
            }
            myWindow.Close();

        }
        else
        {
            // Outside the back button, clicks are grid slots while the picker is hidden and picker
            // buttons while it shows.
            if (isBuyWindow == false)
            {
                SelectItemButton(button);
            }
            else
            {
                SelectBuyWindowButton(button);
            }
        }


    }
    /// <summary>
    /// Acts as a radio group: each tab checkbox switches the tab through setStartItemMenu, which
    /// rebuilds the list since the window is open.
    /// </summary>
    void OnCheckboxClick(UIToggle checkbox)
    {
        if (myWindow.IsOpened == false || myIsWaitingNetwork == true)
        {
            return;
        }

        // custom radio button
        if (GetUICheckbox("checkbox_henches") == checkbox)
        {
            setStartItemMenu(TransactionType.HENCHES);
        }
        else if (GetUICheckbox("checkbox_formula") == checkbox)
        {
            setStartItemMenu(TransactionType.FORMULA);
        }
        else if (GetUICheckbox("checkbox_coin") == checkbox)
        {
            setStartItemMenu(TransactionType.COIN);
        }
        else if (GetUICheckbox("checkbox_gem") == checkbox)
        {
            setStartItemMenu(TransactionType.GEM);
        }
    }

	/// <summary>
	/// Static entry point for other UIs. If IAPManager can already purchase, or in the editor, the
	/// store opens now; otherwise the request is saved in the static fields and replayed by
	/// OnSuccessToLoadStoreItems after StoreLoad.
	/// </summary>
	public static void OpenUIForStore(TransactionType openFor = TransactionType.INVALID, bool isOpenedByOtherUI = false)
    {
        if (StartedOpeningUIForStore == true)
            return;

        if(null == IAPManager.Singleton)
        {
            ZENTATROLogger.Log("IAPManager hasn't been created", ZENTATROLogger.LEVEL.ERROR);
            return;
        }

        if (IAPManager.Singleton.CanPurchase == true || Application.isEditor)
        {
            OpenUIForStoreHelper(openFor, isOpenedByOtherUI);
        }
        else
        {
            UIStore uiStore = (UIStore)UIWindow.GetUIWindowWithName("UIStore");
            StartedOpeningUIForStore = true;
            StartedOpeningFor = openFor;
            StartedOpeningForOtherUI = isOpenedByOtherUI;
            IAPManager.Singleton.StoreLoad(uiStore.OnSuccessToLoadStoreItems, uiStore.OnFailToLoadStoreItems);
        }
    }

    /// <summary>
    /// Opens the store even when CanPurchase is still false, only logging it, then clears the saved
    /// request so OpenUIForStore accepts new calls.
    /// </summary>
    void OnSuccessToLoadStoreItems()
    {
        if (IAPManager.Singleton.CanPurchase == false)
        {
            ZENTATROLogger.Log("Store data hasn't been loaded", ZENTATROLogger.LEVEL.ERROR);
        }

        OpenUIForStoreHelper(StartedOpeningFor, StartedOpeningForOtherUI);
        StartedOpeningFor = TransactionType.INVALID;
        StartedOpeningForOtherUI = false;
        StartedOpeningUIForStore = false;
    }

    /// <summary>
    /// Shows the store load failure message; the store is not opened.
    /// </summary>
    void OnFailToLoadStoreItems()
    {
        UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("131_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("131_YES", "MESSAGEBOX"));
    }

    /// <summary>
    /// An already open store keeps its IsOpenedByOtherUI value. INVALID goes through Open, which
    /// picks the tab from the toggles; the HUD is reduced and the quest arrow closed.
    /// </summary>
    static void OpenUIForStoreHelper(TransactionType openFor = TransactionType.INVALID, bool isOpenedByOtherUI = false)
    {
        UIStore window = (UIStore)UIWindow.GetUIWindowWithName("UIStore");

        if (false == window.IsOpened)
        {
            window.IsOpenedByOtherUI = isOpenedByOtherUI;
        }
        if (openFor == TransactionType.COIN)
        {
            window.OpenToBuyCoins();
        }
        else if (openFor == TransactionType.GEM)
        {
            window.OpenToBuyGems();
        }
        else if (openFor == TransactionType.FORMULA)
        {
            window.OpenToBuyFormulas();
        }
        else if (openFor == TransactionType.HENCHES)
        {
            window.OpenToBuyHenchs();
        }
        else
        {
            window.Open(true);
        }
        if (null != UIHUD.GetUI_HUDMain())
        {
            UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
        }
        if (null != UIWindow.GetUIWindowWithName("UIQuestArrow"))
        {
            UIWindow.GetUIWindowWithName("UIQuestArrow").Close();
        }
    }

    /// <summary>
    /// For other UIs that start a real-money purchase; SelectedItem is what CallbackItemPurchase
    /// later sends with PURCHASE_ITEM.
    /// </summary>
    public void PurchaseItem(string IAP_ID, StoreData data = null)
    {
        SelectedItem = data;
        IAPManager.Singleton.PurchaseItem(IAP_ID, CallbackItemPurchase);
    }

    /// <summary>
    /// Removes every notification whose ID the server confirmed, waits a frame, then rebuilds the
    /// slots from the shortened list.
    /// </summary>
    IEnumerator IEnumDeleteGridItemForNoti(NetworkComm.NotificationReward _item)
    {
        for (int i = 0; i < _item.Notification.Length; i++)
        {
            myNotificationDataList.RemoveAll(
                delegate(NotificationData child)
                {
                    return (child.ID == _item.Notification[i].ID);
                }
            );
        }

        yield return new WaitForEndOfFrame();

        GenerateList();
    }
    /// <summary>
    /// Shrinks every on-sale badge to 0.6, then tweens the current tab's badge back to full size in
    /// 0.05 s. Example: the gem tab (4) animates saleInfo[3].
    /// </summary>
    void SaleMarkAnimation()
    {
        if (saleInfo[0].isSale)
        {
            saleInfo[0].obj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
        if (saleInfo[1].isSale)
        {
            saleInfo[1].obj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
        if (saleInfo[2].isSale)
        {
            saleInfo[2].obj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
        if (saleInfo[3].isSale)
        {
            saleInfo[3].obj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
        
        if (saleInfo[(int)myMenuType-1].isSale)
        {
            Vector3 temp = new Vector3(1f, 1f, 1f);
            iTween.ScaleTo(saleInfo[(int)myMenuType-1].obj, iTween.Hash("islocal", true,
                "x", temp.x, "y", temp.y, "z", temp.z, "easetype", iTween.EaseType.linear, "time", 0.05f));
        }
    }
    /// <summary>
    /// Joins IDs with ", ", e.g. "a", "b", "c" give "a, b, c"; with none it returns an empty
    /// string.
    /// </summary>
    string GetSentNotificationIDs()
    {
        if (mySentNotifications.Count == 0)
        {
            return string.Empty;
        }

        string ret = string.Empty;

        for (int i = 0; i < mySentNotifications.Count; i++)
        {
            ret += mySentNotifications[i].ID;
            if (i < mySentNotifications.Count - 1)
            {
                ret += ", ";
            }
        }

        return ret;
    }
    /// <summary>
    /// With one or fewer units the min button moves to the single-button anchor and the max button
    /// is hidden; otherwise both show. The parameter shadows the field of the same name.
    /// </summary>
    void setButtonPos(int maxHenchItemNumber)
    {
        if (maxHenchItemNumber <= 1)
        {
            GetUIButton("button_itembuy_min").gameObject.transform.parent = SamePriceButtonPos.transform;
            GetUIButton("button_itembuy_min").gameObject.transform.localPosition = Vector3.zero;
            UIWindow.ShowParentObject(GetUIButton("button_itembuy_max").gameObject, false);
        }
        else
        {
            GetUIButton("button_itembuy_min").gameObject.transform.parent = OtherPriceButtonPos.transform;
            GetUIButton("button_itembuy_min").gameObject.transform.localPosition = Vector3.zero;
            UIWindow.ShowParentObject(GetUIButton("button_itembuy_max").gameObject, true);
        }
    }

    //------------------------------------------------------------------------------------------------------------------
    #region Implementation of INetworkCaller (WithCoroutine) <>
    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
        // Every successful reply ends the wait and restarts the reveal index. Purchase replies are
        // dispatched on the Type of the StoreData found by the returned ID.
        myIsWaitingNetwork = false;
        HenchBoxNameIndex = 0;

        if (funcID == FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)
        {
            NetworkComm.PurchasedStoreItem purchasedItem = (NetworkComm.PurchasedStoreItem)param;
            StoreData storeInfo = StoreDataTable.Singleton.Find(purchasedItem.ID);
            if(storeInfo.Type == StoreData.ProductType.FORMULA)
            {
                // A formula reply without a formula kind is logged and dropped, so no reveal
                // starts.
                if (purchasedItem.RewardFormulaKind == FormulaKind.FORMULA_NONE)
                {
                    ZENTATROLogger.Log("item RewardFormulaKind is NONE", ZENTATROLogger.LEVEL.ERROR);
                    return;
                }
                StartCoroutine(UpdatingItemList());
                // Formula purchases reveal a single item, so the icon list holds just this
                // formula's icon.
                myHenchBoxName = new String[1];
                for (int i = 0; i < myHenchBoxName.Length; ++i)
                {
                    myHenchBoxName[i] = String.Empty;
                }
                myHenchBoxName[0] = storeInfo.IconName;
                StartCoroutine(PlayResultEvent(storeInfo.Type, purchasedItem));
            }
            else if (storeInfo.Type == StoreData.ProductType.HENCHBOX)
            {
                // Refreshes the stable if it is open, since new henches change its contents and
                // free space.
                if (null != UIStable.Singleton && UIStable.Singleton.IsOpened)
                {
                    UIStable.Singleton.UpdateHenchs();
                    UIStable.Singleton.UpdateSpaceAvailable();
                }
                if (purchasedItem.RewardHenchs == null || purchasedItem.RewardHenchs.Length <= 0)
                {
                    ZENTATROLogger.Log("item RewardHenchs is Null or Length 0", ZENTATROLogger.LEVEL.ERROR);
                    return;
                }
                if (purchasedItem.RewardHenchs.Length > 0)
                {
                    QuestManager.CheckQuests(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE.ToString(), purchasedItem);
                    // Quests are checked with the purchase, and the daily mission kind comes from
                    // the box icon name; an icon with none of "bronze", "silver", "gold" reports
                    // NONE.
                    DailyMissionData.CountCondKind dailyMissionType = DailyMissionData.CountCondKind.NONE;
                    // count qualification
                    if (storeInfo.IconName.Contains("bronze"))
                        dailyMissionType = DailyMissionData.CountCondKind.BUY_BRONZE;
                    else if (storeInfo.IconName.Contains("silver"))
                        dailyMissionType = DailyMissionData.CountCondKind.BUY_SILVER;
                    else if (storeInfo.IconName.Contains("gold"))
                        dailyMissionType = DailyMissionData.CountCondKind.BUY_GOLD;
                    DailyMissionManager.CheckDailyMissions(dailyMissionType, purchasedItem);
                }
                if (null == myPurchasedHenchList)
                {
                    myPurchasedHenchList = new List<HenchUserData>();
                }
                // Reward henches are queued for PlayResultEvent, which reveals them one at a time.
                myPurchasedHenchList.Clear();
                myPurchasedHenchList.AddRange(purchasedItem.RewardHenchs);


                // One icon name per purchased unit, sized by the quantity just bought through the
                // min or max button.
                myHenchBoxName = new String[maxHenchItemNumber];
                for (int i = 0; i < myPurchasedHenchList.Count; ++i)
                {
                    myHenchBoxName[i] = storeInfo.IconName;
                }

                // Copy kept for the rating check in EndResultEvent, because the queue is emptied
                // during the reveal.
                myPurchasedHenchListBackupForRateThis = new List<HenchUserData>(myPurchasedHenchList);

                StartCoroutine(PlayResultEvent(storeInfo.Type, purchasedItem));
                GetUILabel("Label_Count", null).text = UserDataTable.Singleton.Player.SocialPoints.ToString();
            }
            else if (storeInfo.Type == StoreData.ProductType.GEM)
            {
                // Gem purchases are consumed through IAPManager, then a notice names the item.
                IAPManager.Singleton.ConsumeItem(storeInfo.IAP_ID);

                // ItemPurchase notice.
                string tempString = string.Format(LocalizeUILabel.Get("90_DESCRIPTION", "MESSAGEBOX"), storeInfo.NameID);
                UIWindow.ShowConfirmMessagebox(tempString, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));

                int curUserGems = 0;
                
                if (null != UserDataTable.Singleton)
                {
                    curUserGems = UserDataTable.Singleton.Player.Gems;
                }

                // Gem delta from the snapshot taken before the purchase, e.g. 120 before and 620
                // now give 500.
                int changedGems = curUserGems - myCurUserGems;
                AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[1] { storeInfo.IAP_ID }, AnalyticsManager.RGACURRENCY.DIAMOND, changedGems.ToString(), curUserGems.ToString());

                //AppsFlyereIAP
                String afPrice = Regex.Replace(storeInfo.localizationPrice, @"[^.0-9]", string.Empty);

                if (!Char.IsNumber(afPrice[0]))
                {
                    string[] sp = afPrice.Split(new char[] { afPrice[0] }, 2);
                    afPrice = sp[1];
                }
                AnalyticsManager.Singleton.TrackEventForAppsFlyer(storeInfo.IAP_ID, afPrice);
            }
            else if (storeInfo.Type == StoreData.ProductType.COIN)
            {
                // message
                string tempString = string.Format(LocalizeUILabel.Get("129_DESCRIPTION", "MESSAGEBOX"), storeInfo.RewardCoin);
                // Coin purchases only show a confirmation with the coin amount.
                UIWindow.ShowConfirmMessagebox(tempString, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("129_YES", "MESSAGEBOX"));
            }
            else if (storeInfo.Type == (StoreData.ProductType)10)
            {
                // Product type value 10 is handled like a gem purchase: consume, notice and gem
                // delta, but the price is only stripped of other characters.
                NetworkComm.PurchasedStoreItem purchasedAdItem = (NetworkComm.PurchasedStoreItem)param;
                StoreData adStoreInfo = StoreDataTable.Singleton.Find(purchasedAdItem.ID);

                // consume item
                IAPManager.Singleton.ConsumeItem(adStoreInfo.IAP_ID);

                // ItemPurchase notice.
                string tempString = LocalizeUILabel.Get("99_DESCRIPTION", "MESSAGEBOX");
                UIWindow.ShowConfirmMessagebox(tempString, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));


                int curUserGems = 0;
                if (null != UserDataTable.Singleton)
                {
                    curUserGems = UserDataTable.Singleton.Player.Gems;
                }
                int changedGems = curUserGems - myCurUserGems;

                AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[1] { storeInfo.IAP_ID }, AnalyticsManager.RGACURRENCY.DIAMOND, changedGems.ToString(), curUserGems.ToString());

                //AppsFlyerIAP
                String afPrice = Regex.Replace(storeInfo.localizationPrice, @"[^.0-9]", string.Empty);

                AnalyticsManager.Singleton.TrackEventForAppsFlyer(storeInfo.IAP_ID, afPrice);
            }
            else if (storeInfo.Type == StoreData.ProductType.BONUSPACK)
            {
                if (null != UIStable.Singleton && UIStable.Singleton.IsOpened)
                {
                    UIStable.Singleton.UpdateHenchs();
                    UIStable.Singleton.UpdateSpaceAvailable();
                }
                // Pack replies without henches are logged and dropped before consuming or setting
                // the bought flag.
                if (purchasedItem.RewardHenchs == null || purchasedItem.RewardHenchs.Length <= 0)
                {
                    ZENTATROLogger.Log("item RewardHenchs is Null or Length 0", ZENTATROLogger.LEVEL.ERROR);
                    return;
                }
                if (purchasedItem.RewardHenchs.Length > 0)
                {
                    QuestManager.CheckQuests(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE.ToString(), purchasedItem);
                    DailyMissionData.CountCondKind dailyMissionType = DailyMissionData.CountCondKind.NONE;
                    // count qualification
                    if (storeInfo.IconName.Contains("bronze"))
                        dailyMissionType = DailyMissionData.CountCondKind.BUY_BRONZE;
                    else if (storeInfo.IconName.Contains("silver"))
                        dailyMissionType = DailyMissionData.CountCondKind.BUY_SILVER;
                    else if (storeInfo.IconName.Contains("gold"))
                        dailyMissionType = DailyMissionData.CountCondKind.BUY_GOLD;
                    DailyMissionManager.CheckDailyMissions(dailyMissionType, purchasedItem);
                }

                IAPManager.Singleton.ConsumeItem(storeInfo.IAP_ID);

                // Setting the flag makes setItemList leave the pack out of the gem tab from now
                // on.
                UserDataTable.Singleton.Player.isBoughtPack1 = true;

                UIBattleHelper.byOpen OpenedBy = UIBattleHelper.byOpen.NONE;

                // IAP_ID "01" rebuilds the gem tab so the pack disappears; "02" closes the battle
                // helper, keeping what opened it for the analytics ID below.
                if (storeInfo.IAP_ID.Contains("01"))
                {
                    setStartItemMenu(TransactionType.GEM);
                }
                else if(storeInfo.IAP_ID.Contains("02"))
                {
                    UIBattleHelper uiBattleHelper = UIWindow.GetUIWindowWithName("UIBattleHelper") as UIBattleHelper;
                    OpenedBy = uiBattleHelper.byWindowOpen;

                    if (uiBattleHelper.IsOpened)
                    {
                        uiBattleHelper.Close();
                    }
                }

                // ItemPurchase notice.
                string tempString = string.Format(LocalizeUILabel.Get("90_DESCRIPTION", "MESSAGEBOX"), storeInfo.NameID);
                UIWindow.ShowConfirmMessagebox(tempString, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));


                if (storeInfo.IAP_ID.Contains("01"))
                {
                    // Reads the first six reward henches by index, so a reply for these packs must
                    // carry at least six.
                    AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[7] { "Beginners_Pack"
                        , purchasedItem.RewardHenchs[0].Name, purchasedItem.RewardHenchs[1].Name, purchasedItem.RewardHenchs[2].Name, purchasedItem.RewardHenchs[3].Name, purchasedItem.RewardHenchs[4].Name, purchasedItem.RewardHenchs[5].Name }
                        , AnalyticsManager.RGACURRENCY.NONE, null, null);

                    AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[1] { "Beginners_Pack" }, AnalyticsManager.RGACURRENCY.DIAMOND, storeInfo.RewardGem.ToString(), UserDataTable.Singleton.Player.Gems.ToString());
                    AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[1] { "Beginners_Pack" }, AnalyticsManager.RGACURRENCY.COIN, storeInfo.RewardCoin.ToString(), UserDataTable.Singleton.Player.Coins.ToString());
                }
                else if(storeInfo.IAP_ID.Contains("02"))
                {
                    // The analytics ID is the subzone last played for special or regular
                    // encounters, and stays empty for any other opener.
                    string id = string.Empty;
                    if(OpenedBy == UIBattleHelper.byOpen.SPECIAL)
                    {
                        id = SpecialEncounterDataTable.Singleton.PreviouslySpecialSubzoneToPlay.ID.ToString();
                    }
                    else if (OpenedBy == UIBattleHelper.byOpen.ENCOUNTER)
                    {
                        id = EncounterDataTable.Singleton.PreviouslySubzoneToPlay.ID.ToString();
                    }

                    AnalyticsManager.Singleton.TrackEventForReliance("Sale_Pack", new string[7] { id, purchasedItem.RewardHenchs[0].Name, purchasedItem.RewardHenchs[1].Name, purchasedItem.RewardHenchs[2].Name, purchasedItem.RewardHenchs[3].Name, purchasedItem.RewardHenchs[4].Name, purchasedItem.RewardHenchs[5].Name }
                        , AnalyticsManager.RGACURRENCY.NONE, null, null);
                    AnalyticsManager.Singleton.TrackEventForReliance("Sale_Pack", new string[1] { id }, AnalyticsManager.RGACURRENCY.DIAMOND, storeInfo.RewardGem.ToString(), UserDataTable.Singleton.Player.Gems.ToString());
                    AnalyticsManager.Singleton.TrackEventForReliance("Sale_Pack", new string[1] { id }, AnalyticsManager.RGACURRENCY.COIN, storeInfo.RewardCoin.ToString(), UserDataTable.Singleton.Player.Coins.ToString());
                }
                

                //AppsFlyeriAP
                AnalyticsManager.Singleton.TrackEventForAppsFlyer(storeInfo.IAP_ID, storeInfo.localizationPrice);
            }
            //Daily_Reward_Multiplier
            else if (storeInfo.Type == StoreData.ProductType.BOOSTER)
            {
                // Booster purchases are consumed and the daily rewards window refreshed to show
                // the new state.
                UIDailyRewards dailyrewards = UIWindow.GetUIWindowWithName("UIDailyRewards") as UIDailyRewards;

                IAPManager.Singleton.ConsumeItem(storeInfo.IAP_ID);

                dailyrewards.UpdateInfo();

                // ItemPurchase notice.
                string tempString = string.Format(LocalizeUILabel.Get("90_DESCRIPTION", "MESSAGEBOX"), storeInfo.NameID);
                UIWindow.ShowConfirmMessagebox(tempString, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));

                AnalyticsManager.Singleton.TrackEventForReliance("Daily_Reward_Multiplier", new string[1] { storeInfo.IAP_ID }, AnalyticsManager.RGACURRENCY.NONE, null, null);

            }
        }
        else if (funcID == FUNC_ID.FN_ID_CONFIRM_NOTIFICATION)
        {
            // Confirmed rewards are queued like purchased henches and use each confirmed
            // notification's box icon for its reveal.
            NetworkComm.NotificationReward notificationRewardResult = param as NetworkComm.NotificationReward;


            if (null == myPurchasedHenchList)
            {
                myPurchasedHenchList = new List<HenchUserData>();
            }
            myPurchasedHenchList.Clear();
            myPurchasedHenchList.AddRange(notificationRewardResult.RewardHenchs);

            myHenchBoxName = new String[maxHenchItemNumber];
            for (int i = 0; i < notificationRewardResult.Notification.Length; ++i)
            {
                myHenchBoxName[i] = notificationRewardResult.Notification[i].RewardHenchBox.IconName;
            }

            // The reveal and the grid cleanup run as separate coroutines started in the same
            // frame.
            StartCoroutine(PlayResultEvent(StoreData.ProductType.HENCHBOX, null));
            StartCoroutine(IEnumDeleteGridItemForNoti(notificationRewardResult));
        }
    }

    public void OnFailedCall(FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = RESULT_CODE.FAIL)
    {
        // Purchase failures end the wait and map known result codes to messages; anything else
        // falls to the reload prompt. Confirm failures do not change myIsWaitingNetwork.
        if (funcID == FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)
        {
            myIsWaitingNetwork = false;

            // Not enough balance
            if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("59_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
        }
            else if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
        {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("58_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            // max over
            else if (resultCode == RESULT_CODE.FAIL_OVER_CAPACITY)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("78_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
        }
            // invalid item id
            else if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ITEM)
        {
                // The missing-item message shows SelectedItem's ID, not SelectItemKind's.
                string tempString = String.Format(LocalizeUILabel.Get("79_DESCRIPTION", "MESSAGEBOX"), SelectedItem.ID);
                UIWindow.ShowConfirmMessagebox(tempString, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
        }
        else 
        {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
        else if (funcID == FUNC_ID.FN_ID_CONFIRM_NOTIFICATION)
        {
            // INVALID ID ERROR / ALREADY CONFIRMED OR NOT RECEIVED ERROR
            // REJECT
            if (resultCode == RESULT_CODE.FAIL)
        {
                // A plain FAIL on confirmation adds the IDs that were sent, for the reload prompt
                // text.
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SentNotifIDs " + GetSentNotificationIDs());
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
    }


    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region result events.
    // use nontyped result animation.
    public void PlayResultEvent(StoreData.ProductType _type)
    {
        // Starts a reveal with no purchase data; for HENCHBOX it draws from myPurchasedHenchList.
        StartCoroutine(PlayResultEvent(_type, null));
    }
    /// <summary>
    /// Brings the store and HUD back, rebuilds the list and may show the rating prompt once per
    /// sequence.
    /// </summary>
    public void EndResultEvent()
    {
        //set hud default
        UIWindow.ShowParentObject(this.gameObject, true);
        UIWindow.ShowParentObject(UIHUD.GetUI_HUDMain().gameObject, true);
        IsClosed = false;
        StartCoroutine(UpdatingItemList());

        // The prompt needs the app unrated, the encounter with ID "10105" present and cleared, and
        // at least one purchased hench of RARE or higher; the loop stops at the first match.
        if (!SystemConfig.HasRatedThisApp && null != EncounterDataTable.Singleton.Find("10105") && EncounterDataTable.Singleton.Find("10105").IsCleared)
        {        
            for (int i = 0; i < myPurchasedHenchListBackupForRateThis.Count; ++i)
            {
                if (myPurchasedHenchListBackupForRateThis[i].Rarity >= HenchData.HenchRarity.RARE)
                {
                    GameServiceManager.Singleton.GameServiceShowRatePopupUI();
                    break;
                }
            }
        }

        myPurchasedHenchListBackupForRateThis.Clear();
    }
    /// <summary>
    /// Reveals one purchased hench per run. For HENCHBOX it takes the head of myPurchasedHenchList.
    /// The shown code never restarts it, and when the list is empty it ends the result sequence
    /// through EndResultEvent.
    /// </summary>
    IEnumerator PlayResultEvent(StoreData.ProductType _type, NetworkComm.PurchasedStoreItem _item)
    {
        // _item is read only on the FORMULA branch for its RewardFormulaId, so formula reveals
        // need it to be non-null.
        HenchUserData purchasedHench = null;
        if (_type == StoreData.ProductType.HENCHBOX)
        {
            // Empty queue: quests are processed and the sequence ends without opening any window.
            if (myPurchasedHenchList.Count <= 0)
            {
                QuestManager.ProcessQuest();
                EndResultEvent();

                yield break;
            }
            purchasedHench = myPurchasedHenchList[0];
            myPurchasedHenchList.RemoveAt(0);
        }
        if (false == IsClosed)
        {
            UIWindow.ShowParentObject(this.gameObject, false);
            UIWindow.ShowParentObject(UIHUD.GetUI_HUDMain().gameObject, false);
            IsClosed = true;
        }
        // start event
        UIWindow eventBlock = UIWindow.GetUIWindowWithName("UIEventBlockWithColor");
        eventBlock.Open(false);
        while (!eventBlock.IsOpened)
        {
            yield return new WaitForEndOfFrame();
        }

        if (null == windowStoreResult)
        {
            windowStoreResult = (StoreResult)UIWindow.GetUIWindowWithName("StoreResult");
        }

        curHenchBoxName = null;

        // Takes the next icon name only while names remain, e.g. with three names the index moves
        // 0, 1, 2 and then stops; the rare flag selects the result window's effect for hench
        // boxes.
        if (myHenchBoxName.Length > HenchBoxNameIndex)
        {
            curHenchBoxName = myHenchBoxName[HenchBoxNameIndex++];

            if (_type == StoreData.ProductType.HENCHBOX)
            {
                windowStoreResult.setItemInfo(curHenchBoxName, purchasedHench.Rarity >= HenchData.HenchRarity.RARE);
            }
            else if (_type == StoreData.ProductType.FORMULA)
            {
                windowStoreResult.setItemInfo(curHenchBoxName, false);
            }
        }

        windowStoreResult.Open(true);
        yield return new WaitForEndOfFrame();

        //wait result
        while (windowStoreResult.getCompelete == false)
        {
            yield return new WaitForEndOfFrame();
        }


        // end event

        if (_type == StoreData.ProductType.HENCHBOX)
        {
            if(purchasedHench != null)
            {
                if (null == windowHenchInfo)
                {
                    windowHenchInfo = (UIHenchInfo)UIWindow.GetUIWindowWithName("UIHenchInfo");
                }
                // The hench info window is closed first so it reopens with the new hench's data.
                if (true == windowHenchInfo.IsOpened)
                {
                    windowHenchInfo.Close();
                }
                windowHenchInfo.SetInfo(purchasedHench, UIHenchInfo.UIHenchInfoFor.FOR_STORE);
                windowHenchInfo.Open(false);
                while (!windowHenchInfo.IsOpened)
                {
                    yield return new WaitForEndOfFrame();
                }
                eventBlock.Close();

                // Reward collections skip purchase analytics.
                if (!SelectedItem.IsForReward())
                {
                    string boxName = null;
                    int price = 0;
                    AnalyticsManager.RGACURRENCY costKind = AnalyticsManager.RGACURRENCY.NONE;
                    int accountbalance = 0;
                    if (curHenchBoxName.Contains("bronze"))
                    {
                        boxName = "Bronze_Box";
                        price = SelectedItem.IsOnSale ? SelectedItem.SaleCostCoin : SelectedItem.CostCoin;
                        // Rebuilds the balance as it was right after this box, since the server
                        // already charged all boxes. Example: 3 gold boxes at 10 gems leaving 70:
                        // after the first reveal the index is 1, so 70 + 10 × 2 = 90.
                        accountbalance = UserDataTable.Singleton.Player.Coins + price * (myHenchBoxName.Length - HenchBoxNameIndex);
                        costKind = AnalyticsManager.RGACURRENCY.COIN;
                    }
                    else if (curHenchBoxName.Contains("silver"))
                    {
                        boxName = "Silver_Box";
                        price = SelectedItem.IsOnSale ? SelectedItem.SaleCostSocialPoint : SelectedItem.CostSocialPoint;
                        accountbalance = UserDataTable.Singleton.Player.SocialPoints + price * (myHenchBoxName.Length - HenchBoxNameIndex);
                        costKind = AnalyticsManager.RGACURRENCY.SOCIALPOINTS;
                    }
                    else if (curHenchBoxName.Contains("gold"))
                    {
                        boxName = "Gold_Box";
                        price = SelectedItem.IsOnSale ? SelectedItem.SaleCostGem : SelectedItem.CostGem;
                        accountbalance = UserDataTable.Singleton.Player.Gems + price * (myHenchBoxName.Length - HenchBoxNameIndex);
                        costKind = AnalyticsManager.RGACURRENCY.DIAMOND;
                    }

                    AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[2] { boxName, purchasedHench.Name }, costKind, price.ToString(), accountbalance.ToString());
                }
            }
        }
        else if (_type == StoreData.ProductType.FORMULA)
        {
            if (null == windowScrollInfo)
            {
                windowScrollInfo = (UIResultScroll)UIWindow.GetUIWindowWithName("UIScrollInfo");
            }
            // The reveal shows the target, mixed and result henches of the mixing entry for the
            // returned formula ID.
            HenchMixingData mixingData = HenchMixingDataTable.Singleton.Find(_item.RewardFormulaId);
            windowScrollInfo.setInfo(mixingData.TargetHenchID, mixingData.MixedHenchID, mixingData.ResultHenchID, UIResultScroll.UIHenchInfoFor.FOR_STORE);
            windowScrollInfo.Open(false);
            while (!windowScrollInfo.IsOpened)
            {
                yield return new WaitForEndOfFrame();
            }
            eventBlock.Close();

            if (!SelectedItem.IsForReward())
            {
                string formulaName = null;
                int price = 0;
                AnalyticsManager.RGACURRENCY costKind = AnalyticsManager.RGACURRENCY.NONE;
                int accountbalance = 0;
                // Formula tiers are read from the icon name; balances are taken as they are
                // because only one formula is bought at a time.
                if (curHenchBoxName.Contains("bronze"))
                {
                    formulaName = "Rare_Formula";
                    price = SelectedItem.IsOnSale ? SelectedItem.SaleCostCoin : SelectedItem.CostCoin;
                    costKind = AnalyticsManager.RGACURRENCY.COIN;
                    accountbalance = UserDataTable.Singleton.Player.Coins;
                }
                else if (curHenchBoxName.Contains("silver"))
                {
                    formulaName = "Epic_Formula";
                    price = SelectedItem.IsOnSale ? SelectedItem.SaleCostGem : SelectedItem.CostGem;
                    costKind = AnalyticsManager.RGACURRENCY.DIAMOND;
                    accountbalance = UserDataTable.Singleton.Player.Gems;
                }
                else if (curHenchBoxName.Contains("gold"))
                {
                    formulaName = "Legendary_Formula";
                    price = SelectedItem.IsOnSale ? SelectedItem.SaleCostGem : SelectedItem.CostGem;
                    costKind = AnalyticsManager.RGACURRENCY.DIAMOND;
                    accountbalance = UserDataTable.Singleton.Player.Gems;
                }

                AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[1] { formulaName }, costKind, price.ToString(), accountbalance.ToString());
            }
        }
        else
        {
            // Types without a reveal end the sequence at once, then the block window closes.
            EndResultEvent();
            eventBlock.Close();
        }
    }
    #endregion

    #region Callback <>
    void CallbackItemPurchase(bool success, string productIAP_ID, string recipeData = "")
    {
        // The IAP block opened before the purchase is closed whatever the outcome.
        UIWindow.CloseIAPBlock();

        if (success == true)
        {
            // A successful store purchase is reported to the server with the receipt string so it
            // can be credited; OnSuccessfulCall handles the reply.
            ClientNetwork.PURCHASE_ITEM(this, SelectedItem, 1, recipeData);
        }
        else
        {
            UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("91_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("91_TITLE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
        }
    }

    /// <summary>
    /// Registered with AdManager in UpdateValues; starts a real-money purchase for a product
    /// identified by the ad event.
    /// </summary>
    void CallBackVGPurchaseEvent(UpsightPurchase purchase)
    {
        if(null != ImmersiveModeEnabler.Singleton)
        {
            ImmersiveModeEnabler.Singleton.HideNavigationBar();
        }

        if (null != IAPManager.Singleton && IAPManager.Singleton.CanPurchase == true)
        {
            if (null != UserDataTable.Singleton)
            {
                // Gem snapshot for the delta reported after the purchase succeeds.
                myCurUserGems = UserDataTable.Singleton.Player.Gems;
            }

            SelectedItem = StoreDataTable.Singleton.GetStoreData(purchase.productIdentifier);

            // A product identifier unknown to StoreDataTable shows the general store error and
            // purchases nothing.
            if(null == SelectedItem)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("98_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                return;
            }

            IAPManager.Singleton.PurchaseItem(purchase.productIdentifier, CallbackItemPurchase);
        }
        else
        {
            if (IAPManager.Singleton.errorCode == IAPManager.ERRORCODE.LOGINFAILED)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("102_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            else if (IAPManager.Singleton.errorCode == IAPManager.ERRORCODE.FATALERROR)
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("104_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            else
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("98_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
        }
    }

    /// <summary>
    /// Answer to the ad prompt from the gem tab; yes and no start two different AdManager ad calls,
    /// the no-branch passing the GEM kind.
    /// </summary>
    void OnADMessageBox(bool isYes)
    {
        if(isYes)
        {
            AdManager.Singleton.PlayNativeXAd();
        }
        else
        {
            AdManager.Singleton.PlayAdcolony(AdManager.ADCOLONYKIND.GEM, false, false);
        }
    }
    #endregion
}
