/*
 * Runs a formula-mix screen. SelectFormula loads a recipe and fills both material slots with the
 * highest-level owned henches, and a picker popup lets the player swap either slot for another
 * hench with the same HenchID. The player can also buy a mixing aid, which is revealed through a
 * slot-machine animation. Starting a mix sends START_FORMMIX; on success MixHenches hides the UI,
 * runs a minigame prefab until it ends and sends REQUEST_FORMMIXRESULT, whose reply leads to the
 * MixResult window. myIsWaitingNetwork and myGameStarted block input while a request or the game
 * is running, and myIsTemporaryClosed decides whether closing the window keeps the current
 * selection.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Implements JaltaTo.NetworkCaller because every request here passes `this`, so replies come back
/// through OnSuccessfulCall and OnFailedCall.
/// </summary>
public class UIFormulaMix : UIWindow, JaltaTo.NetworkCaller {
	public GameObject PrefabFormulaMixingGame;
	public bool ToReInit = false;

	/// <summary>
	/// True when the window is left through one of its own buttons, so UpdateValues(false) keeps
	/// the recipe and materials. The back and town-map buttons set it to false, and then the
	/// selection is cleared on close.
	/// </summary>
	private bool myIsTemporaryClosed = false;
	private UIWindow myWindow;
	private UICompRegister myUIRegiter;
	private Vector3 originalGridPosition;

	/// <summary>
	/// Slot A holds owned henches whose ID matches the recipe's TargetHenchID; slot B holds those
	/// matching MixedHenchID. Each list is kept next to the hench chosen from it.
	/// </summary>
	public HenchUserData selectedHencheA;
	public System.Collections.Generic.List<HenchUserData> selectedHencheAList;
	public HenchUserData selectedHencheB;
	public System.Collections.Generic.List<HenchUserData> selectedHencheBList;

	/// <summary>
	/// Popup and grid that list the other owned henches sharing the HenchID of the slot being
	/// swapped. imgArrow is moved under the clicked swap button.
	/// </summary>
	public GameObject objSameHenchView;
	public UIGrid gridSameSelectHenchView;
	public GameObject prefabSameHench;
	public GameObject imgArrow;

	public enum HenchSlot
	{
		NONE	= 0,
		SLOTA	= 1,
		SLOTB	= 2,
		RESULT	= 3
	}

	/// <summary>
	/// Tells SameHenchClick which slot the picked hench replaces. OnImageButtonClick sets it before
	/// it opens the picker.
	/// </summary>
	private HenchSlot searchHenchID;
	/// <summary>
	/// Maps each spawned picker button's GameObject name to its hench. The names include the list
	/// index, so every entry in one picker is unique.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, HenchUserData> myHenchDictionary;

	public Slotmachine slotMachine;

	/// <summary>
	/// The recipe chosen by SelectFormula. Cost checks, the start request, analytics and failure
	/// messages all read it.
	/// </summary>
	private HenchMixingData selectedmixingData = null;

	/// <summary>
	/// True from a successful START_FORMULAMIX until MixHenches sends the result request, so Update
	/// ignores Escape while the minigame is running.
	/// </summary>
	private bool myGameStarted = false;
	private GameObject myFormulaMixingGameRoot = null;
	private EvolveGame myFormulamixingGame = null;
	/// <summary>
	/// The aid bomb set by SetMixingAids. It is handed to the minigame when a mix starts.
	/// </summary>
	private BombData mixingBomb = null;

	/// <summary>
	/// Set while a request is in flight. Update, OnButtonClick and OnImageButtonClick all ignore
	/// input while it is true.
	/// </summary>
	private bool myIsWaitingNetwork = false;

	/// <summary>
	/// Delay in seconds before the minigame takes input; half of it is waited after game over. For
	/// example, 0.5 gives 0.25 s.
	/// </summary>
	public float TimeToWaitToStartEndMixGame = 0.5f;

	public override void Start()
	{
		base.Start();
		Init();
	}

	/// <summary>
	/// If the window is already open, it is only refreshed through UpdateValues(true) and base.Open
	/// is skipped.
	/// </summary>
	public override void Open(bool waitForSetting = false)
	{
		UIWindow.ShowParentObject(gameObject, true);

		if(IsOpened)
		{
			UpdateValues(true);
			return;
		}

		base.Open(waitForSetting);
	}

	public static UIFormulaMix GetUI_FormulaMix()
	{
		return (UIFormulaMix)UIWindow.GetUIWindowWithName("UIFormulaMix");
	}

	public UIWindow GetUIWindow()
	{
		return myWindow;
	}

	/// <summary>
	/// Caches the window and the component register and hooks the delegates only once. The grid's
	/// resting position is recorded on every call.
	/// </summary>
	private void Init() {
		if(myWindow == null) {
			myWindow = GetComponent<UIWindow>();
			// The window calls this with true when opening and false when closing, which selects
			// the branch in UpdateValues.
			myWindow.OnWindowChange = UpdateValues;
		}

		if(myUIRegiter == null) {
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
			myUIRegiter.SetOnImageButtonClickDelegate(OnImageButtonClick);
		}

		// Saved before any scrolling so that OpenSameHenchView can put the grid back at its start
		// position.
		originalGridPosition = gridSameSelectHenchView.transform.localPosition;

		if (myHenchDictionary == null)
		{
			myHenchDictionary = new System.Collections.Generic.Dictionary<string, HenchUserData>();
		}
	}

	/// <summary>
	/// Treats Escape as the Android back button. When the tutorial forbids going back, a notice box
	/// is shown instead of pressing button_back.
	/// </summary>
	public override void Update()
	{
		base.Update();

		if(myIsWaitingNetwork || myGameStarted == true) {
			return;
		}

		if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton) {
			if (MainTutorialManager.IsOkToUseAndroidBackButton) {
				OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
			} else {
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}

	/// <summary>
	/// On opening, pushes the selected materials to the shared hench view, refreshes the mix info
	/// and resets the slot machine. On closing, drops the selection unless the close was temporary,
	/// and always empties the picker.
	/// </summary>
	private void UpdateValues(bool opening)
	{
		if(opening == true)
		{
			myIsTemporaryClosed = false;

			UIHenchView.Singleton.MainHench = selectedHencheA;
			UIHenchView.Singleton.SubHench = selectedHencheB;
			
			myWindow.GetComponentInChildren<UIMixInfo>().UpdateMixInfo(selectedmixingData);


			GetComponentInChildren<UIMixInfo>().UpdateMixingAids(AidData.AidFor.AID_FOR_FORMMIX, null, UIMixInfo.MixType.FORMULA_MIX, slotMachine.slotItem[slotMachine.getBombIndex]);

			if (objSameHenchView != null)
			{
				UIWindow.ShowParentObject(objSameHenchView, false);
			}

			if(ToReInit == true) {
				ToReInit = false;
			}

			UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);

			// Resets the slot machine before SetMixingAids, so the aid display is built on a fresh
			// machine.
			slotMachine.Init ();

			// Passes null when the player's AidData has no AID_FOR_FORMMIX entry, which also
			// clears mixingBomb.
			SetMixingAids (UserDataTable.Singleton.Player.AidData.ContainsKey (AidData.AidFor.AID_FOR_FORMMIX) ? UserDataTable.Singleton.Player.AidData [AidData.AidFor.AID_FOR_FORMMIX] : null);
		}
		else
		{
			if(myIsTemporaryClosed == false)
			{
				// Skipped after a temporary close, so returning from the recipe or store window
				// keeps both materials.
				selectedmixingData = null;
				selectedHencheA = selectedHencheB = null;
			}

			RemoveAndCleanupUIComp(gridSameSelectHenchView.transform);
			UIWindow.ShowParentObject(objSameHenchView, false);
		}
	}

	/// <summary>
	/// Looks up the recipe and collects every owned hench for both material IDs, with the last
	/// argument true. Each slot then gets the highest-level hench from its list.
	/// </summary>
	public void SelectFormula(string id) {
		selectedmixingData = HenchMixingDataTable.Singleton.Find(id);
		ZENTATROLogger.Log(selectedmixingData.ResultHenchID + "      " +selectedmixingData.GameTurn);

		selectedHencheAList = HenchUserDataTable.Singleton.GetHenchUserDataWithID(selectedmixingData.TargetHenchID, true);
		selectedHencheBList = HenchUserDataTable.Singleton.GetHenchUserDataWithID(selectedmixingData.MixedHenchID, true);

		selectedHencheA = SelectFormulaMaterial(selectedHencheAList);
		selectedHencheB = SelectFormulaMaterial(selectedHencheBList);
		ZENTATROLogger.Log(selectedHencheAList.Count +"         "+ selectedHencheBList.Count);
	}

	/// <summary>
	/// Takes the first candidate and replaces it only with a strictly higher level, so ties keep
	/// the earlier entry. For levels [3,5,5,2] the result is the 5 at index 1. An empty list
	/// returns null. prevHenchData only marks whether the first item has been seen.
	/// </summary>
	private HenchUserData SelectFormulaMaterial(System.Collections.Generic.List<HenchUserData>candidateList)
	{
		HenchUserData selectedHench = null;
		
		HenchUserData prevHenchData = null;
		foreach (HenchUserData henchData in candidateList)
		{
			if (prevHenchData != null)
			{
				if (selectedHench.Level < henchData.Level)
				{
					selectedHench = henchData;
				}
			}
			else
			{
				selectedHench = henchData;
			}
			
			prevHenchData = henchData;
		}
		
		return selectedHench;
	}

	/// <summary>
	/// Coroutine for the whole minigame: hide the UI, build the game, wait, poll until game over,
	/// wait again, then send the result request.
	/// </summary>
	private IEnumerator MixHenches(HenchUserData first, HenchUserData second, HenchMixingData mixingData)
	{
		HenchData resultHench = null;

		UIWindow.ShowParentObject(gameObject, false);
		UIHenchView.Singleton.Close();
		UIHUD.GetUI_HUDMain().Close();
		
		// Waits one frame so the hidden windows are gone before the game prefab appears.
		yield return new WaitForEndOfFrame();

		myFormulaMixingGameRoot = Instantiate(PrefabFormulaMixingGame) as GameObject;

		myFormulamixingGame = myFormulaMixingGameRoot.GetComponentInChildren<EvolveGame>();
		// When mixingBomb is null, null is passed. Otherwise the result of SetRuneType is passed,
		// called with resultHench, which is still null here.
		myFormulamixingGame.Init(first.HenchID, second.HenchID, mixingBomb==null?mixingBomb:mixingBomb.SetRuneType(resultHench), mixingData.GameTurn, mixingData.ConditionForConnectRune);

		// Uses the higher of the two rarities as an int. For rarities 2 and 4 the rune system gets
		// 4.
		myFormulaMixingGameRoot.GetComponentInChildren<WildRuneSystem>().Init((int)((first.Rarity > second.Rarity) ? first.Rarity : second.Rarity));

		ZENTATROLogger.Log("Delay to start of Formula MixingGame");
		// Polls every 0.01 s and adds Time.deltaTime, so the real wait is at least the set time
		// and grows with frame length.
		float timer = 0f;
		while (timer < TimeToWaitToStartEndMixGame) {
			yield return new WaitForSeconds(0.01f);
			timer += Time.deltaTime;
		}

		// Turns off the window's UI camera so taps reach only the minigame. DestroyMixGame turns
		// it back on.
		myUIRegiter.EnableUICamera(false);
		myIsWaitingNetwork = false;

		// Checks ISGameOver every 0.01 s until the minigame ends.
		while (myFormulamixingGame.ISGameOver == false) {
			yield return new WaitForSeconds(0.01f);
		}

		timer = 0f;
		while (timer < TimeToWaitToStartEndMixGame/2) {
			yield return new WaitForSeconds(0.01f);
			timer += Time.deltaTime;
		}

		// The tutorial can veto the request, and then the coroutine ends without sending a result.
		if(MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnRequestFusionMixEvolve(first, new HenchUserData[]{second}))
		{
			yield break;
		}

		myIsWaitingNetwork = true;
		// Sends LeftTurn on success and -1 on failure, plus the bonus flag. myIsWaitingNetwork
		// stays true, which keeps input blocked after myGameStarted is cleared.
		JaltaTo.ClientNetwork.REQUEST_FORMMIXRESULT(this, mixingData, first, second, myFormulamixingGame.isSuccess ? myFormulamixingGame.LeftTurn : -1, myFormulamixingGame.isbonusSuccess) ;
		myGameStarted = false;
	}

	/// <summary>
	/// Re-enables the UI camera and schedules the game root for destruction after 1 s. The fields
	/// are nulled so FormulaMixingGame and FormulaMixingGameRoot return null straight away.
	/// </summary>
	private void DestroyMixGame()
	{
		myUIRegiter.EnableUICamera(true);

		myFormulamixingGame = null;
		Destroy(myFormulaMixingGameRoot, 1f);
		myFormulaMixingGameRoot = null;
	}

	/// <summary>
	/// Refreshes the aid display with the given bomb and stores it, so the next mix uses it.
	/// </summary>
	private void SetMixingAids(BombData bombToAid)
	{
		GetComponentInChildren<UIMixInfo>().UpdateMixingAids(AidData.AidFor.AID_FOR_FORMMIX, bombToAid, UIMixInfo.MixType.FORMULA_MIX, slotMachine.slotItem[slotMachine.getBombIndex]);

		mixingBomb = bombToAid;
	}

	/// <summary>
	/// Entry point for formula mixing. It opens UIMixRecipe with re-init, not this window, switches
	/// the hench view to mix mode, and closes the navigation, sidebar and quest arrow if they
	/// exist.
	/// </summary>
	public static void OpenUIForFormulaMix()
	{
		UIMixRecipe.GetUI_MixRecipe().ToReInit = true;
		UIWindow.GetUIWindowWithName("UIMixRecipe").Open(true);

		if(UIHenchView.Singleton.IsOpened == false)
		{
			UIHenchView.Singleton.OpenWithChangeView = UIHenchView.HenchViewKind.MIX_VIEW;
			UIHenchView.Singleton.Open(true);
		}
		else
		{
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.MIX_VIEW;
		}

		if(UIHUD.GetUI_HUDMain() != null) {
			UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
		}

		if(UINavigation.Singleton != null) {
			UINavigation.Singleton.Close();
		}

		if(UIWindow.GetUIWindowWithName("UISidebar") != null) {
			UIWindow.GetUIWindowWithName("UISidebar").Close();
		}

		if(UIWindow.GetUIWindowWithName("UIQuestArrow") != null) {
			UIWindow.GetUIWindowWithName("UIQuestArrow").Close();
		}
	}

	/// <summary>
	/// Ignores clicks while closed, waiting on the network or covered by the store, and the
	/// tutorial may consume a click. myIsTemporaryClosed is set first, so any window switch below
	/// keeps the selection.
	/// </summary>
	private void OnButtonClick(UIButton button) {
		if(myWindow.IsOpened == false
		   || myIsWaitingNetwork == true
		   || UIStore.GetUIStore().IsOpened == true
		   )
		{
			return;
		}

		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button)) {
			return;
		}

		myIsTemporaryClosed = true;

        UIWindow toWindow = null;

		// Checks run in order, and only the first one that fails shows a message: slot machine
		// finished, favourite material, coins, then gems. Only when all pass is the network block
		// opened and START_FORMMIX sent.
		if(button == myWindow.GetUIButton("button_formulamix"))
		{
			if(slotMachine.isCompelete==false)
			{
				return;
			}
			if(selectedHencheA.IsFavorite || selectedHencheB.IsFavorite)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("39_DESCRIPTION", "MESSAGEBOX"), OnFavoritHench
				                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
				                        , LocalizeUILabel.Get("38_YES", "MESSAGEBOX"), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
			}
			else if(selectedmixingData.CostCoins > UserDataTable.Singleton.Player.Coins)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughCoin
				                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
				                        , LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"));
			}
			else if(selectedmixingData.CostGems > UserDataTable.Singleton.Player.Gems)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem
				                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
				                        , LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"));
			}
			else
			{
				myIsWaitingNetwork = true;

				UIWindow.OpenNetworkBlock();
				JaltaTo.ClientNetwork.START_FORMMIX(this, selectedmixingData.ID, selectedHencheA.ID, selectedHencheB.ID);
			}
		}
		else if(button == myWindow.GetUIButton("button_SwapFormula"))
		{
			// Returns to the recipe window's formula list and asks it to re-initialise.
			UIMixRecipe.GetUI_MixRecipe().BackToFormulaMain = true;
			UIMixRecipe.GetUI_MixRecipe().ToReInit = true;
			toWindow = UIWindow.GetUIWindowWithName("UIMixRecipe");
			UIWindow.SwitchWindows(myWindow, toWindow);
		}
		else if (button == myWindow.GetUIButton("button_SwapBaseA") || button == myWindow.GetUIButton("button_SwapBaseB"))
		{

		}
		else if(button == myWindow.GetUIButton("button_buymixingaids"))
		{
			// The coin price is checked before the gem price; a shortfall shows the matching store
			// prompt.
			if(AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) > UserDataTable.Singleton.Player.Coins)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughCoin
										, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
				                        , LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"));
			}
			else if(AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_FORMMIX) > UserDataTable.Singleton.Player.Gems)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem
				                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
				                        , LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"));
			}
			else
			{
				// A positive coin price decides both the currency icon and the shown price. For
				// example, a coin price of 0 and a gem price of 5 shows the gem icon and 5.
				bool isCoinPrice = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) > 0 ? true : false;
				int price =isCoinPrice ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) : AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_FORMMIX);
				// Shows message 43 when an aid is already held and message 42 otherwise. Both
				// confirm through OnPurchaseAid.
				if(
					mixingBomb != null)
				{
					UIWindow.ShowMessagebox(LocalizeUILabel.Get("43_DESCRIPTION", "MESSAGEBOX"), isCoinPrice ? "icon_coinBig" : "icon_gemBig"
						, OnPurchaseAid
						, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
						, string.Format(LocalizeUILabel.Get("43_YES", "MESSAGEBOX"), price)
						, LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
				}
				else
				{
					UIWindow.ShowMessagebox(LocalizeUILabel.Get("42_DESCRIPTION", "MESSAGEBOX"), isCoinPrice ? "icon_coinBig" : "icon_gemBig"
					                        , OnPurchaseAid
					                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX")
					                        , string.Format(LocalizeUILabel.Get("42_YES", "MESSAGEBOX"),price)
					                        , LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
				}
			}
			// The button keeps its pressed sprite until a message callback or IEnumStartAnimation
			// restores it.
			GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_down";
		}
		else if(button == myWindow.GetUIButton("button_SameHenchViewClose"))
		{
			RemoveAndCleanupUIComp(gridSameSelectHenchView.transform);
			UIWindow.ShowParentObject(objSameHenchView, false);
		}
		else
		{
			// Any other button is checked against the HUD's bottom menu. The back button also
			// switches to the campus screen before the window closes.
			UIWindow UI_BtmMenu = UIHUD.GetUI_HUDMain().GetUIWindow();

			if(button == UI_BtmMenu.GetUIButton("button_townMap") || button == UI_BtmMenu.GetUIButton("button_back"))
			{
				// Cleared so that closing the window drops the selected recipe and materials.
				myIsTemporaryClosed = false;

				if (UIHUD.Singleton != null && button == UI_BtmMenu.GetUIButton("button_back"))
				{
					ScreenManager.Singleton.changeScreen ( ScreenManager.Screen.HenchCampus, null, true );
					UIHUD.Singleton.ShowButtons(true, false, true);//for Reopen
					UIHUD.OpenUIsForCampus ();
				}

				myWindow.Close();
			}
			else
			{
				// Every remaining button is treated as a picker slot, and SameHenchClick ignores
				// names that are not in the dictionary.
				SameHenchClick(button);
			}
		}
	}

	/// <summary>
	/// Rebuilds the picker for one HenchID. If the player owns one hench or none with that ID, it
	/// returns before showing the popup, with the grid and dictionary already emptied.
	/// </summary>
	private void OpenSameHenchView(string _henchID)
	{
		if (objSameHenchView == null || HenchUserDataTable.Singleton == null)
		{
			return;
		}

		RemoveAndCleanupUIComp(gridSameSelectHenchView.transform);
		gridSameSelectHenchView.transform.localPosition = originalGridPosition;

		System.Collections.Generic.List<HenchUserData> myList = HenchUserDataTable.Singleton.GetHenchUserDataWithID(_henchID, true);

		myHenchDictionary.Clear();

		if (myList.Count <= 1)
		{
			return;
		}

		UIWindow.ShowParentObject(objSameHenchView, true);

		UIButtonHenchSlot newSlot = null;
		GameObject newSlotGameObject = null;

		for (int i = 0; i < myList.Count; i++)
		{
			// The henches already in slot A or B are left out. For example, with four owned and
			// index 1 selected, the buttons get indices 0, 2 and 3 in their names.
			if (myList[i] == selectedHencheA || myList[i] == selectedHencheB)
			{
				continue;
			}

			newSlotGameObject = Instantiate(prefabSameHench) as GameObject;
			newSlotGameObject.name = string.Format("button_sameID_{0}_{1}", i, myList[i].HenchID);
			newSlotGameObject.transform.parent = gridSameSelectHenchView.transform;
			newSlotGameObject.transform.localPosition = Vector3.zero;
			newSlotGameObject.transform.localScale = Vector3.one;

			newSlot = newSlotGameObject.GetComponent<UIButtonHenchSlot>();
			newSlot.SetType(UIButtonHenchSlot.Type.IsFilled, myList[i]);

			// Registering the button sends its clicks to OnButtonClick, which passes unknown
			// buttons on to SameHenchClick.
			myUIRegiter.RegisterUIButton(newSlotGameObject.GetComponent<UIButton>());

			myHenchDictionary[newSlotGameObject.name] = myList[i];
		}

		// Asks the grid to lay out the new children.
		gridSameSelectHenchView.repositionNow = true;
	}

	/// <summary>
	/// Puts the picked hench into the slot named by searchHenchID. For NONE or RESULT no slot
	/// changes, but the popup still closes.
	/// </summary>
	private void SameHenchClick(UIButton _button)
	{
		if (myHenchDictionary == null)
		{
			return;
		}

		if (!myHenchDictionary.ContainsKey(_button.name))
		{
			return;
		}

		if (searchHenchID == HenchSlot.SLOTA)
		{
			selectedHencheA = myHenchDictionary[_button.name];
		}
		else if (searchHenchID == HenchSlot.SLOTB)
		{
			selectedHencheB = myHenchDictionary[_button.name];
		}

		UIWindow.ShowParentObject(objSameHenchView, false);
		RemoveAndCleanupUIComp(gridSameSelectHenchView.transform);
	}

	/// <summary>
	/// Uses the same input gating as OnButtonClick, without the tutorial check. The arrow takes the
	/// clicked button's x and keeps its own y and z.
	/// </summary>
	private void OnImageButtonClick(UIImageButton button) {
		if(myWindow.IsOpened == false
		   || myIsWaitingNetwork == true
		   || UIStore.GetUIStore().IsOpened == true
		   )
		{
			return;
		}

		myIsTemporaryClosed = true;

		if(button == myWindow.GetUIImageButton("imagebutton_SwapBaseA"))
		{
			Vector3 _vector = new Vector3(base.GetUIImageButton("imagebutton_SwapBaseA").transform.localPosition.x, imgArrow.transform.localPosition.y, imgArrow.transform.localPosition.z);
			imgArrow.transform.localPosition = _vector;

			searchHenchID = HenchSlot.SLOTA;
			OpenSameHenchView(selectedHencheA.HenchID);
		}
		else if(button == myWindow.GetUIImageButton("imagebutton_SwapBaseB"))
		{
			Vector3 _vector = new Vector3(base.GetUIImageButton("imagebutton_SwapBaseB").transform.localPosition.x, imgArrow.transform.localPosition.y, imgArrow.transform.localPosition.z);
			imgArrow.transform.localPosition = _vector;

			searchHenchID = HenchSlot.SLOTB;
			OpenSameHenchView(selectedHencheB.HenchID);
		}
	}

	/// <summary>
	/// Opens the coin store on yes. Either answer restores the aid button's normal sprite.
	/// </summary>
	private void OnNotEnoughCoin(bool isYes)
	{
		if(isYes)
		{
			UIStore.OpenUIForStore(UIStore.TransactionType.COIN);
		}

		GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
	}

	private void OnNotEnoughGem(bool isYes)
	{
		if(isYes)
		{
			UIStore.OpenUIForStore(UIStore.TransactionType.GEM);
		}

		GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
	}

	/// <summary>
	/// On yes, sends START_FORMMIX straight away, without the coin and gem checks made in
	/// OnButtonClick. No leaves the screen as it is.
	/// </summary>
	private void OnFavoritHench(bool isYes)
	{
		if(isYes)
		{
			myIsWaitingNetwork = true;
			JaltaTo.ClientNetwork.START_FORMMIX(this, selectedmixingData.ID, selectedHencheA.ID, selectedHencheB.ID);
		}
	}

	/// <summary>
	/// On yes, requests the aid purchase; success runs IEnumStartAnimation. On no, the aid button's
	/// sprite is restored.
	/// </summary>
	public void OnPurchaseAid(bool isYes)
	{
		if(isYes) {
			myIsWaitingNetwork = true;
			JaltaTo.ClientNetwork.PURCHASE_AID(this, AidData.AidFor.AID_FOR_FORMMIX);
		} else {
			GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
		}
	}

	public GameObject FormulaMixingGameRoot
	{
		get { return myFormulaMixingGameRoot; }
	}

	public EvolveGame FormulaMixingGame
	{
		get { return myFormulamixingGame; }
	}

	private HenchUserData[] myMixedHenchs;
	/// <summary>
	/// Can be read once: the getter returns the pair of materials and clears the field, so a second
	/// read returns null until the next successful result.
	/// </summary>
	public HenchUserData[] MixedHenchs {
		get { HenchUserData[] returnHenchs = myMixedHenchs; myMixedHenchs = null; return returnHenchs; }
	}

	/// <summary>
	/// The tutorial can swallow any success before the switch runs.
	/// </summary>
	public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null) {
		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnNetworkEventSuccess(funcID, param)) {
			return;
		}

		switch (funcID) {
		case JaltaTo.FUNC_ID.FN_ID_PURCHASE_AID:
			StartCoroutine(IEnumStartAnimation((BombData)param));
			break;
		
		case JaltaTo.FUNC_ID.FN_ID_START_FORMULAMIX:
			myIsWaitingNetwork = false;
			UIWindow.CloseNetworkBlock();

			// The server returns the two material henches, and these are what the minigame
			// receives.
			HenchUserData[] mixHenchDummy = (HenchUserData[])param;

			myGameStarted = true;
			StartCoroutine(MixHenches(mixHenchDummy[0], mixHenchDummy[1], selectedmixingData));
			break;

		case JaltaTo.FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT:
			// Saves the materials before the result screen, for MixedHenchs.
			myMixedHenchs = new HenchUserData[2] {selectedHencheA, selectedHencheB};

			HenchUserData newHench = (HenchUserData)param;


			// Cost is reported in coins when CostCoins is positive, otherwise in gems, together
			// with the current balance of that currency.
			AnalyticsManager.RGACURRENCY rgaCurrencyType = AnalyticsManager.RGACURRENCY.NONE;
			int rgaCurrencyPayment = 0;
			int rgaCurrencyAccountBalance = 0;
			if(selectedmixingData.CostCoins > 0)
			{
				rgaCurrencyType = AnalyticsManager.RGACURRENCY.COIN;
				rgaCurrencyPayment = selectedmixingData.CostCoins;
				rgaCurrencyAccountBalance = UserDataTable.Singleton.Player.Coins;
			}
			else if(selectedmixingData.CostGems > 0)
			{
				rgaCurrencyType = AnalyticsManager.RGACURRENCY.DIAMOND;
				rgaCurrencyPayment = selectedmixingData.CostGems;
				rgaCurrencyAccountBalance = UserDataTable.Singleton.Player.Gems;
			}
			AnalyticsManager.Singleton.TrackEventForReliance("Formula", new string[]{newHench.Name, selectedHencheA.Name, selectedHencheB.Name}, rgaCurrencyType, rgaCurrencyPayment.ToString(), rgaCurrencyAccountBalance.ToString());

			// Quests and daily missions are checked with the new hench before the result animation
			// starts.
			QuestManager.CheckQuests(JaltaTo.FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT.ToString(), newHench, true); 
			DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.FORMMIX_DONE, newHench); 
			StartCoroutine(PlayResultEvent(newHench));
			break;
		}
	}

	/// <summary>
	/// Waits each frame while the formula animation plays, then destroys the game and switches to
	/// MixResult. The input block is lifted only at the very end.
	/// </summary>
	private IEnumerator PlayResultEvent(HenchUserData mixedHench)
	{
		myFormulamixingGame.PlayFormulaAnimation ();
		while (myFormulamixingGame.getFormulaAnimationPlay ()) {
			yield return new WaitForEndOfFrame();
		}
		DestroyMixGame();

		MixResult windowMixResult = (MixResult)UIWindow.GetUIWindowWithName("MixResult");
		windowMixResult.SetInfo(UIHenchInfo.UIHenchInfoFor.FOR_FORMULAMIX, mixedHench);
		
		UIHenchView.Singleton.Close();
		UIWindow.SwitchWindows(this, windowMixResult);

		myIsWaitingNetwork = false;
		UIWindow.CloseNetworkBlock();
	}

	/// <summary>
	/// Logs every failure, then reacts according to the request and its result code.
	/// </summary>
	public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.SUCCESS) {
		ZENTATROLogger.Log("FuncID: " + funcID + " Result: " + resultCode);

		switch (funcID) {
		case JaltaTo.FUNC_ID.FN_ID_PURCHASE_AID:
			if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_COIN) {
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughCoin, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"));
			} else if (resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_GEM) {
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"));
			}
			else if (resultCode == JaltaTo.RESULT_CODE.FAIL_ALREADY_MAX) {
				// FAIL_ALREADY_MAX puts the aid's enum name into the localized message.
				string item = string.Format(LocalizeUILabel.Get("79_DESCRIPTION", "MESSAGEBOX"), AidData.AidFor.AID_FOR_FORMMIX.ToString());
				UIWindow.ShowConfirmMessagebox(item, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString ());
			}
			break;
			
		case JaltaTo.FUNC_ID.FN_ID_START_FORMULAMIX:
			// The network block is closed before any message, so the message box can be used.
			UIWindow.CloseNetworkBlock();
			myIsWaitingNetwork = false;
			if(resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_COIN)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughCoin
				                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"));
			}
			else if(resultCode == JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem
				                        , LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"));
			}
			else if(resultCode == JaltaTo.RESULT_CODE.FAIL_USEDIN_OTHERTEAM) {
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("64_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else if(resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_HENCH) {
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedHenchA ID " + selectedHencheA.ID + " and SelectedHenchB ID " + selectedHencheB.ID);
			}
			else if(resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID) {
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedMix ID " + selectedmixingData.ID);
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString ());
			}
			break;
			
		case JaltaTo.FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT:
			// Any result failure removes the minigame, reopens the HUD and hench view, and returns
			// to the recipe window. myIsTemporaryClosed is set so the selection is kept.
			UIWindow.CloseNetworkBlock();
			myIsWaitingNetwork = false;

			MasterAudio.PlaySound("Fail");
				
			DestroyMixGame();
			UIHUD.GetUI_HUDMain().Open(false);
			UIHenchView.Singleton.Open(false);
				
			myIsTemporaryClosed = true;
			UIMixRecipe.GetUI_MixRecipe().ToReInit = true;
			UIWindow toWindow = UIWindow.GetUIWindowWithName("UIMixRecipe");
			UIWindow.SwitchWindows(myWindow, toWindow);
			// A plain FAIL is recorded in analytics as a failed mix, with the same cost rule as on
			// success.
			if(resultCode == JaltaTo.RESULT_CODE.FAIL) {

				AnalyticsManager.RGACURRENCY rgaCurrencyType = AnalyticsManager.RGACURRENCY.NONE;
				int rgaCurrencyPayment = 0;
				int rgaCurrencyAccountBalance = 0;
				if(selectedmixingData.CostCoins > 0)
				{
					rgaCurrencyType = AnalyticsManager.RGACURRENCY.COIN;
					rgaCurrencyPayment = selectedmixingData.CostCoins;
					rgaCurrencyAccountBalance = UserDataTable.Singleton.Player.Coins;
				}
				else if(selectedmixingData.CostGems > 0)
				{
					rgaCurrencyType = AnalyticsManager.RGACURRENCY.DIAMOND;
					rgaCurrencyPayment = selectedmixingData.CostGems;
					rgaCurrencyAccountBalance = UserDataTable.Singleton.Player.Gems;
				}

				AnalyticsManager.Singleton.TrackEventForReliance("Formula", new string[]{"Failed", selectedHencheA.Name, selectedHencheB.Name}, rgaCurrencyType, rgaCurrencyPayment.ToString(), rgaCurrencyAccountBalance.ToString());
			}
			else if(resultCode == JaltaTo.RESULT_CODE.FAIL_USEDIN_OTHERTEAM) {
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("64_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else if(resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_HENCH) {
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedHenchA ID " + selectedHencheA.ID + " and SelectedHenchB ID " + selectedHencheB.ID);
			}
			else if(resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID) {
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedMixing ID " + selectedmixingData.ID);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Hides the mix button while the slot machine reveals the bought aid. It waits for isCompelete
	/// plus one frame, applies the aid and logs the purchase, then after one more frame unblocks
	/// input and restores both buttons.
	/// </summary>
	IEnumerator IEnumStartAnimation(BombData _data)
	{
		UIWindow.ShowParentObject(this.GetUIButton("button_formulamix").gameObject, false);
		
		slotMachine.setBombData(_data, -85, 70);
		StartCoroutine(slotMachine.IEnumStartAnimation());

		while (!slotMachine.isCompelete) 
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();

		SetMixingAids(_data);

		// The purchase is logged in coins when the coin price is positive and in gems otherwise,
		// as in the buy-aid prompt.
		bool isCoinPrice = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) > 0 ? true : false;
		int price =isCoinPrice ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_FORMMIX) : AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_FORMMIX);
		AnalyticsManager.RGACURRENCY costKind = AnalyticsManager.RGACURRENCY.NONE;
		int Accountbalance = 0;
		if(isCoinPrice)
		{
			costKind = AnalyticsManager.RGACURRENCY.COIN;
			Accountbalance = UserDataTable.Singleton.Player.Coins;
		}
		else
		{
			costKind = AnalyticsManager.RGACURRENCY.DIAMOND;
			Accountbalance = UserDataTable.Singleton.Player.Gems;
		}
		AnalyticsManager.Singleton.TrackEventForReliance("Formula", new string[]{_data.BombKind.ToString()}, costKind, price.ToString(), Accountbalance.ToString());


		yield return new WaitForEndOfFrame();

		myIsWaitingNetwork = false;
		GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";

		UIWindow.ShowParentObject(this.GetUIButton("button_formulamix").gameObject, true);
	}
}
