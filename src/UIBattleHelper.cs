/*
 * Runs a helper window that links to the fusion, random mix, evolve and formula screens. On some
 * openings it swaps that area for a sale offer on a gift pack. Start wires the window-change
 * callback and the button delegate, then runs UpdateValues as if the window were opening. Store
 * loading is asynchronous: OnSuccessToLoadStoreItems shows the sale area and picks the gift
 * product that the sale button later buys through UIStore. The window also records whether it was
 * opened for a special encounter or a regular one.
 */
using UnityEngine;

public class UIBattleHelper : UIWindow
{
	public enum byOpen
	{
		NONE,
		ENCOUNTER,
		SPECIAL
	}
	
	/// <summary>
	/// This stays NONE until the first opening sets it to SPECIAL or ENCOUNTER.
	/// </summary>
	private byOpen ByWindowOpen = byOpen.NONE;
	
	public	GameObject		helperArea;
	public	GameObject		saleArea;


	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	
	private StoreData gift;
	
	public byOpen byWindowOpen
	{
		get {
			return ByWindowOpen;
		}
	}

	////////////////////////// LIFE CYCLE
	
	public override void Start()
	{
		base.Start();
		
		Init();
		
		UpdateValues(true);
	}

	public override void Update()
	{
		base.Update();

		// Escape acts as the Android back key here. When the tutorial does not allow it, a notice
		// is shown instead of going back.
		if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			if (MainTutorialManager.IsOkToUseAndroidBackButton)
			{
				OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
			}
			else
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}

	////////////////////////// INITIALIZE FUNC
	
	private void Init()
	{
		// Both steps run only once, so later calls keep the callback and delegate that were first
		// registered.
		if (myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if (myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
		}
		
	}
	
	public void UpdateValues(bool isOpening)
	{
		if (isOpening)
		{
			// The generator is reseeded from the tick count on each opening. Range(1, 11) on ints
			// then gives 1 to 10, so the sale branch is taken for 3 of the 10 values, about 30% of
			// openings.
			Random.seed = System.Environment.TickCount;
			int num = Random.Range(1, 11);	//1~10
			if (num == 1 || num == 4 || num == 7)
			{
				if (!UserDataTable.Singleton.Player.isBoughtPack1)
				{
					// The store is loaded only when purchasing is not ready yet, outside the
					// editor, and the sale shows once it has loaded, or at once when purchasing
					// is ready. Otherwise (in the editor) neither area is toggled here, so they
					// keep their current state.
					if (!IAPManager.Singleton.CanPurchase && !Application.isEditor)
					{
						IAPManager.Singleton.StoreLoad(OnSuccessToLoadStoreItems, OnFailToLoadStoreItems);
					}
					else if (IAPManager.Singleton.CanPurchase)
					{
						OnSuccessToLoadStoreItems();
					}
				}
				else
				{
					ShowParentObject(helperArea, true);
					ShowParentObject(saleArea, false);
				}
			}
			else
			{
				ShowParentObject(helperArea, true);
				ShowParentObject(saleArea, false);
			}
			
			if (SpecialEncounterDataTable.Singleton != null
				&& SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay != null)
			{
				ByWindowOpen = byOpen.SPECIAL;
			}
			else
			{
				ByWindowOpen = byOpen.ENCOUNTER;
			}
		}
		
	}
	
	////////////////////////// UI CALLBACK FUNC

	void OnSuccessToLoadStoreItems()
	{
		// The sale area is shown even when purchasing is still not ready; in that case only a
		// warning is logged.
		if (!IAPManager.Singleton.CanPurchase)
		{
			ZENTATROLogger.Log("Store data hasn't been loaded", ZENTATROLogger.LEVEL.WARNING);
		}
		UIWindow.ShowParentObject(helperArea, false);
		UIWindow.ShowParentObject(saleArea, true);
		StoreData[] item2 = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.GIFT);
		for (int i = 0; i < item2.Length; i++)
		{
			// The last GIFT product whose IAP id contains "02" is picked. If none matches, gift
			// keeps its earlier value, or stays null so the price labels are left unchanged.
			if (item2[i].IAP_ID.Contains("02"))
			{
				gift = item2[i];
			}
		}
		if (gift != null)
		{
			GetUILabel("Label_salePrice").text = gift.localizationPrice;
			GetUILabel("Label_coinCount").text = gift.RewardCoin.ToString();
			GetUILabel("Label_gemCount").text = gift.RewardGem.ToString();
		}
	}

	void OnFailToLoadStoreItems()
	{
		UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("131_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("131_YES", "MESSAGEBOX"));
	}

	private void OnButtonClick(UIButton button)
	{
		// Clicks are ignored while this window is closed or while the store window is open.
		if (!myWindow.IsOpened || UIStore.GetUIStore().IsOpened)
		{
			return;
		}
		
		if (button == GetUIButton("button_goFusion"))
		{
			ScreenManager.Singleton.JumpToFusion(true);
			Close();
		}
		else if (button == GetUIButton("button_goRandom"))
		{
			ScreenManager.Singleton.JumpToRandomMix(true);
			Close();
		}
		else if (button == GetUIButton("button_goEvolution"))
		{
			ScreenManager.Singleton.JumpToEvolve(true);
			Close();
		}
		else if (button == GetUIButton("button_goFormula"))
		{
			ScreenManager.Singleton.JumpToFormulaMix(true);
			Close();
		}
		else if (button == UIHUD.GetUI_HUDMain().GetUIButton("button_back"))
		{
			UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
			Close();
		}
		else if (button == GetUIButton("Button_sale"))
		{
			// Buying needs a gift chosen by a successful store load. Without one, the click only
			// logs a message.
			UIStore store = UIWindow.GetUIWindowWithName("UIStore") as UIStore;
			if (gift != null)
			{
				store.PurchaseItem(gift.IAP_ID, gift);
			}
			else
			{
				Debug.Log (" not exist item ");
			}
		}
	}
}
