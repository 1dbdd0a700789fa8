using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JaltaTo;

public class UIRandomMix : UIWindow, JaltaTo.NetworkCaller
{
	public enum HenchSlot
	{
		NONE = 0x00,
		SLOTA = 0x01,
		SLOTB = 0x02,
		RESULT = 0x03
	}
	public bool ToReInit;
	
	private bool myIsTemporaryClosed = false;
	
	private UIWindow myWindow = null;
	private UICompRegister myUIRegiter = null;
	
	public bool isRandomHenchSelected = false;
	public HenchUserData selectedHencheA = null;
	public HenchUserData selectedHencheB = null;
	
	public GameObject PrefabMixingGame;
	public Slotmachine slotMachine;
	
	private BombData mixingBomb;
	
	private bool myIsWaitingNetwork = false;
	
	private GameObject mixingGameRoot = null;
	private MixGame mixingGame = null;
	
	private bool myGameStarted = false;
	
	public float TimeToWaitToStartEndMixGame = 0.5f;
	
	private HenchUserData[] myMixedHenchs = null;
	
	public override void Start()
	{
		ZENTATROLogger.Log("UIRandomMix_START");
		Init();
	}
	
	private void OnDestroy()
	{	
	}
	
	public UIWindow GetUIWindow()
	{
		return myWindow;
	}
	
	public static UIRandomMix GetUI_RandomMix()
	{
		return (UIRandomMix) UIWindow.GetUIWindowWithName("UIRandomMix");
	}
	
	private void Init()
	{
		if(myWindow == null)
		{
			myWindow = GetComponent<UIWindow>();
			myWindow.OnWindowChange = new UIWindow.OnWindowChangeDelegate(UpdateValues);
		}
		
		if(myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(new UICompRegister.OnButtonClickDelegate(OnButtonClick));
			myUIRegiter.SetOnImageButtonClickDelegate(new UICompRegister.OnImageButtonClickDelegate(OnImageButtonClick));
		}
	}
	
	#if !UNITY_FLASH
	public override void Update()
	{
		base.Update();
		
		if(myIsWaitingNetwork || myGameStarted)
			return;
		
		if(Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			if(MainTutorialManager.IsOkToUseAndroidBackButton)
				OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
			
			else
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
		}
	}
	#endif
	
	public override void Open(bool waitForSetting = false)
	{
		UIWindow.ShowParentObject(this.gameObject, true);
		
		if(IsOpened)
		{
			UpdateValues(true);
		}
		else
		{
			base.Open(waitForSetting);
		}
	}
	
	private void UpdateValues(bool isOpening)
	{
		if(isOpening)
		{ 
			HenchMixingRateData randomMixData = HenchMixingRateDataTable.Singleton.GetMixingRateData(selectedHencheA, selectedHencheB);
			
			ZENTATROLogger.Log("randomMixData" + randomMixData);
			
			myWindow.GetComponentInChildren<UIMixInfo>().UpdateMixInfo(randomMixData);
			GetComponentInChildren<UIMixInfo>().UpdateMixingAids(AidData.AidFor.AID_FOR_RANDMIX, null, UIMixInfo.MixType.RANDOM_MIX, slotMachine.slotItem[slotMachine.getBombIndex]);
			
			if(isRandomHenchSelected)
			{
				ZENTATROLogger.Log("isRandomHenchSelected");
			}
			
			myIsTemporaryClosed = false;
			
			if(ToReInit == true)
				ToReInit = false;
			UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
			
			slotMachine.Init();
			
			SetMixingAids(UserDataTable.Singleton.Player.AidData.ContainsKey(AidData.AidFor.AID_FOR_RANDMIX) ? 
								UserDataTable.Singleton.Player.AidData[AidData.AidFor.AID_FOR_RANDMIX] : null);
		}
		else
		{
			if(!myIsTemporaryClosed)
				selectedHencheA = selectedHencheB = null;
		}
		
	}
	
	private void SetMixingAids(BombData bombToAid)
	{
		GetComponentInChildren<UIMixInfo>().UpdateMixingAids(
				AidData.AidFor.AID_FOR_RANDMIX, bombToAid, UIMixInfo.MixType.RANDOM_MIX, slotMachine.slotItem[slotMachine.getBombIndex]);
		mixingBomb = bombToAid;
	}
	
	private void OnButtonClick(UIButton button)
	{
		if(!myWindow.IsOpened || myIsWaitingNetwork || UIStore.GetUIStore().IsOpened)
			return;
		
		if(MainTutorialManager.Singleton != null)
		{
			if(!MainTutorialManager.Singleton.OnButtonClick(this, button))
				return;
		}
		
		ZENTATROLogger.Log("Clicked button: " + button.name);
		
		myIsTemporaryClosed = true;
		
		if(button == myWindow.GetUIButton("button_randommix"))
		{
			if(!slotMachine.isCompelete)
				return;
			
			HenchMixingRateData randomMixData = 
				HenchMixingRateDataTable.Singleton.GetMixingRateData(selectedHencheA, selectedHencheB);
			
			if(randomMixData.CostCoins > UserDataTable.Singleton.Player.Coins)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), 
					new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughCoin), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
						LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"), true);
			}
			else
			{
				myIsWaitingNetwork = true;
				UIWindow.OpenNetworkBlock();
				ClientNetwork.START_RANDMIX(this, selectedHencheA, selectedHencheB);
			}
		}
		else if(button == myWindow.GetUIButton("button_buymixingaids"))
		{
			if(AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_RANDMIX) > UserDataTable.Singleton.Player.Coins)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), 
					new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughCoin), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
						LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"), true);
			}
			else if(AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_RANDMIX) > UserDataTable.Singleton.Player.Gems)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), 
					new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughGem), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
						LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
			}
			else
			{
				bool coinPrice = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_RANDMIX) > 0 ? true : false;
				int price = coinPrice ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_RANDMIX)
										: AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_RANDMIX);
				
				if(mixingBomb != null)
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("43_DESCRIPTION", "MESSAGEBOX"), coinPrice? "icon_coinBig" : "icon_gemBig",
					new UIMessagebox.OnMessageboxButtonClicked(OnPurchaseAid), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						string.Format(LocalizeUILabel.Get("43_YES", "MESSAGEBOX"), price), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
				else
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("42_DESCRIPTION", "MESSAGEBOX"), coinPrice? "icon_coinBig" : "icon_gemBig",
					new UIMessagebox.OnMessageboxButtonClicked(OnPurchaseAid), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						string.Format(LocalizeUILabel.Get("42_YES", "MESSAGEBOX"), price), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
			}
			
			GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_down";
		}
		else
		{
			UIWindow uIHUD = UIHUD.GetUI_HUDMain().GetUIWindow();
			
			if( button == uIHUD.GetUIButton("button_townMap") ||
				button == uIHUD.GetUIButton("button_back"))
			{
				myIsTemporaryClosed = false;
				
				if(UIHUD.Singleton != null)
				{
				
					if(button == uIHUD.GetUIButton("button_back"))
					{
						ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus);
						UIHUD.Singleton.ShowButtons(true, false, true);
						UIHUD.OpenUIsForCampus ();
					}
				}
				myWindow.Close();
			}
		}
	}

	private void OnImageButtonClick(UIImageButton button)
	{	
		if(!myWindow.IsOpened || myIsWaitingNetwork || UIStore.GetUIStore().IsOpened)
			return;
	
		myIsTemporaryClosed = true;
		
		if(button == myWindow.GetUIImageButton("imagebutton_SwapBaseA"))
		{
			UIStable.Singleton.SetInfo(UIStable.UIStableFor.FOR_RANDMIX_HENCHA);
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.STABLE_VIEW;
			UIWindow.SwitchWindows(this, UIStable.Singleton);
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_SwapBaseB")) 
		{
			UIStable.Singleton.SetInfo(UIStable.UIStableFor.FOR_RANDMIX_HENCHB);
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.STABLE_VIEW;
			UIWindow.SwitchWindows(this, UIStable.Singleton);
		}
	}
	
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
	
	public void OnPurchaseAid(bool isYes)
	{
		if(isYes)
		{
			myIsWaitingNetwork = true;
			ClientNetwork.PURCHASE_AID(this, AidData.AidFor.AID_FOR_RANDMIX);
		}
		else
		{
			GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
		}
	}

	public GameObject RandomMixingGameRoot{
		get{
		return mixingGameRoot;
		}
	}
	
	public MixGame RandomMixingGame{
		get{
			return mixingGame;
		}
	}
	
	IEnumerator MixHenches(HenchUserData first, HenchUserData second)
	{
		UIWindow.ShowParentObject(this.gameObject, false);
		
		UIHenchView.Singleton.Close();
		UIHUD.GetUI_HUDMain().Close();
		
		yield return new WaitForEndOfFrame();
		
		mixingGameRoot = (GameObject)Instantiate(PrefabMixingGame);
		mixingGame = mixingGameRoot.GetComponentInChildren<MixGame>();
		
		HenchMixingRateData rateData = HenchMixingRateDataTable.Singleton.GetMixingRateData(first, second);
		mixingGame.Init(first.HenchID, second.HenchID, rateData, mixingBomb == null ? mixingBomb : mixingBomb.SetRuneType(null));
		
		ZENTATROLogger.Log("Delay to start of Random MixingGame");
		
		float deltaTime = 0;
		
		while(deltaTime < TimeToWaitToStartEndMixGame)
		{
			yield return new WaitForSeconds(0.01f);
			deltaTime += Time.deltaTime;
		}
		
		myUIRegiter.EnableUICamera(false);
		
		myIsWaitingNetwork = false;
		
		while(true)
		{
			yield return new WaitForSeconds(0.01f);
			
			if(mixingGame.ISGameOver)
				break;
		}
		
		deltaTime = 0;
		
		while(deltaTime < TimeToWaitToStartEndMixGame/2)
		{
			yield return new WaitForSeconds(0.01f);
			deltaTime += Time.deltaTime;
		}
		
		if(MainTutorialManager.Singleton != null)
		{
			if(!MainTutorialManager.Singleton.OnRequestFusionMixEvolve(first, new HenchUserData[1] { second }))
				yield break;
		}
		
		myIsWaitingNetwork = true;
		ClientNetwork.REQUEST_RANDMIXRESULT(this, first, second, mixingGame.nBreakRuneCount);
		myGameStarted = false;

		yield break;
	}
	public static void OpenUIForRandomMix()
	{	
		UIStable.Singleton.SetInfo(UIStable.UIStableFor.FOR_RANDMIX_START);
		UIStable.Singleton.Open(true);
		
		if(!UIHenchView.Singleton.IsOpened)
		{
			UIHenchView.Singleton.OpenWithChangeView = UIHenchView.HenchViewKind.STABLE_VIEW;
			UIHenchView.Singleton.Open(true);
		}
		else
		{
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.STABLE_VIEW;
		}
		
		if(UIHUD.GetUI_HUDMain() != null)
			UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
		
		if(UINavigation.Singleton != null)
			UINavigation.Singleton.Close();
		if(UIWindow.GetUIWindowWithName("UISidebar") != null)
			UIWindow.GetUIWindowWithName("UISidebar").Close();
		if(UIWindow.GetUIWindowWithName("UIQuestArrow") != null)
			UIWindow.GetUIWindowWithName("UIQuestArrow").Close();
	}

	public HenchUserData[] MixedHenchs{
		get{
			HenchUserData[] ret = myMixedHenchs;
			myMixedHenchs = null;
			return ret;
		}
	}
	
	bool getPercent(int _percent)
	{
		UnityEngine.Random.seed = Environment.TickCount;	// use TickCount for get Random seed
		int randomVal = UnityEngine.Random.Range(1,100);		// get rand val from 1 to 99
		
		if(randomVal <= _percent)										// if randomVal is less equal _percent
		{	
			return true;
		}							
		return false;													// if randomVal is greater than _percent
	}

#region CallbackFromNetworkComm
	
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		if(MainTutorialManager.Singleton != null)
		{
			if(!MainTutorialManager.Singleton.OnNetworkEventSuccess(funcID, param))
				return;
		}
		
		if(funcID == FUNC_ID.FN_ID_PURCHASE_AID)
		{
			StartCoroutine(IEnumStartAnimation((BombData)param));
		}
		else if(funcID == FUNC_ID.FN_ID_START_RANDOMMIX)
		{
			UIWindow.CloseNetworkBlock();
			HenchUserData[] hench = (HenchUserData[])param;
			myGameStarted = true;
			StartCoroutine(MixHenches(hench[0], hench[1]));
		}
		else if(funcID == FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT)
		{
			myGameStarted = false;
			HenchUserData result = (HenchUserData)param;
			myMixedHenchs = new HenchUserData[2] { selectedHencheA, selectedHencheB };
			
			HenchMixingRateData rateData = HenchMixingRateDataTable.Singleton.GetMixingRateData(selectedHencheA, selectedHencheB);
			
			AnalyticsManager.Singleton.TrackEventForReliance("Random", 
															new string[3] {result.Name, selectedHencheA.Name, selectedHencheB.Name},
															AnalyticsManager.RGACURRENCY.COIN, rateData.CostCoins.ToString(),
																UserDataTable.Singleton.Player.Coins.ToString());
			
			QuestManager.CheckQuests(FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT.ToString(), result, true);
			DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.RANDMIX_DONE, result);
			
			StartCoroutine(PlayResultEvent(result));
		}
	}
	
	IEnumerator PlayResultEvent(HenchUserData mixedHench)
	{
		mixingGame.PlayMixGameAnimation();
		
		while(mixingGame.getAnimationPlay())
			yield return new WaitForEndOfFrame();
		myUIRegiter.EnableUICamera(true);
		
		mixingGame = null;
		Destroy(mixingGameRoot, 1);
		mixingGameRoot = null;
		
		MixResult windowMixResult = (MixResult)UIWindow.GetUIWindowWithName("MixResult");
		windowMixResult.SetInfo(UIHenchInfo.UIHenchInfoFor.FOR_RANDOMMIX, mixedHench);
		
		UIHenchView.Singleton.Close();
		UIWindow.SwitchWindows(this, windowMixResult);
		
		myIsWaitingNetwork = false;
	}
	
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		ZENTATROLogger.Log("FuncID: " + funcID + " Result: " + resultCode);

		if(funcID == FUNC_ID.FN_ID_PURCHASE_AID)
		{
			if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), 
					new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughCoin), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
						LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"), true);
			}
			else if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"),
					new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughGem), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
			}
			else if(resultCode == RESULT_CODE.FAIL_ALREADY_MAX)
			{
				string message = string.Format(LocalizeUILabel.Get("79_DESCRIPTION", "MESSAGEBOX"), AidData.AidFor.AID_FOR_RANDMIX.ToString());
				UIWindow.ShowConfirmMessagebox(message, null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}

			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
		else if(funcID == FUNC_ID.FN_ID_START_RANDOMMIX || funcID == FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT)
		{
			UIWindow.CloseNetworkBlock();
			myIsWaitingNetwork = true;
			
			if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), 
					new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughCoin), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
						LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"), true);
			}
			else if(resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"),
					new UIMessagebox.OnMessageboxButtonClicked(OnNotEnoughGem), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
			}
			else if (resultCode== RESULT_CODE.FAIL_NOTEXISTED_HENCH) {
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for SelectedHenchA ID " + selectedHencheA.ID + " and SelectedHenchB ID " + selectedHencheB.ID);
			}
			else if(resultCode == RESULT_CODE.FAIL_USEDIN_OTHERTEAM)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("64_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
	}
	
	IEnumerator IEnumStartAnimation(BombData _data)
	{
		Vector3 originalScale = GetUIImageButton("imagebutton_SwapBaseA").transform.localScale;
		
		UIWindow.ShowParentObject(GetUIButton("button_randommix").gameObject, false);
		UIWindow.ShowParentObject(GetUIImageButton("imagebutton_SwapBaseA").gameObject, false);
		UIWindow.ShowParentObject(GetUIImageButton("imagebutton_SwapBaseB").gameObject, false);
		
		slotMachine.setBombData(_data, -85, 70);
		
		StartCoroutine(slotMachine.IEnumStartAnimation());
		
		while(!slotMachine.isCompelete)
			yield return new WaitForEndOfFrame();
		
		yield return new WaitForEndOfFrame();
		
		SetMixingAids(_data);
		
		bool isCoinPrice = AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_RANDMIX) > 0 ? true : false;
		int price = isCoinPrice ? AidDataTable.GetAidCoinPrice(AidData.AidFor.AID_FOR_RANDMIX) : AidDataTable.GetAidGemPrice(AidData.AidFor.AID_FOR_RANDMIX);
		
		AnalyticsManager.RGACURRENCY costKind = AnalyticsManager.RGACURRENCY.COIN;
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
		
		AnalyticsManager.Singleton.TrackEventForReliance("Random", 
														new string[1] {_data.BombKind.ToString() },
														costKind, price.ToString(),
															Accountbalance.ToString());
		
		yield return new WaitForEndOfFrame();
		
		myIsWaitingNetwork = false;
		
		UIWindow.ShowParentObject(GetUIButton("button_randommix").gameObject, true);
		UIWindow.ShowParentObject(GetUIImageButton("imagebutton_SwapBaseA").gameObject, true, originalScale);
		UIWindow.ShowParentObject(GetUIImageButton("imagebutton_SwapBaseB").gameObject, true, originalScale);
		
		GetUIButton("button_buymixingaids").normalSprite = "button_slotmachine_up";
	}
#endregion
}
