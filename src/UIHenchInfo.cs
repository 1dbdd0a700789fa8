/*
 * Shows one hench's details in a window whose behavior depends on WindowFor. SetInfo stores the
 * hench and the mode, and sets the HUD buttons and the social-reward badge. Opening the window
 * then runs UpdateValues through OnWindowChange, which fills labels, sprites and the 3D view and
 * picks which overlay buttons appear. OnButtonClick handles taps: a full-screen tap either steps
 * to the next rewarded hench or closes and hands control to the HUD, tutorial and quest flow. A
 * Facebook post ends in CallBackPost, which on success requests the social reward, answered
 * through OnSuccessfulCall or OnFailedCall.
 */
using UnityEngine;
using Facebook;
using JaltaTo;

/// <summary>
/// Implements NetworkCaller so this window can be passed to ClientNetwork as the receiver of the
/// social reward request.
/// </summary>
public class UIHenchInfo : UIWindow, JaltaTo.NetworkCaller
{
	/// <summary>
	/// The flow that opened the window; SetInfo, UpdateValues, OnButtonClick and OnSuccessfulCall
	/// branch on it to choose HUD buttons, overlays, where to go after closing and which analytics
	/// event to send.
	/// </summary>
	public enum UIHenchInfoFor
	{
		NONE = 0,
		FOR_INFO,
		FOR_TEAMSETUP,
		FOR_RANDOMMIX,
		FOR_FORMULAMIX,
		FOR_EVOLVE,
		FOR_FUSION,
		FOR_REWARD,
		FOR_QUESTREWARD,
		FOR_WORLDBOSSREWARD,
		FOR_ARENA,
		FOR_RENTFRIENDHENCH,
		FOR_STORE
	}

	public UIHenchInfoFor WindowFor;

	public UIBasicHenchInfo BasicHenchInfo;
	public UI3DHenchView Hench3DView;
	public GameObject ParentNewHench;

	/// <summary>
	/// Hench being shown; UpdateValues reads it without a null check, so SetInfo must set it before
	/// the window opens.
	/// </summary>
	public HenchUserData data;

	private UIWindow myWindow;
	private UICompRegister myUIRegiter;

	public override void Start()
	{
		Init();
	}

	/// <summary>
	/// Each part runs only while its field is still null, so calls from both Start and SetInfo hook
	/// the window-change callback and the click delegate once; SetInfo calls it so the hooks exist
	/// even if Start has not run yet.
	/// </summary>
	private void Init()
	{
		if (myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
			myWindow.EnableCleanupUIComps = true;
		}
		if (myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
		}
	}

	void OnDestroy()
	{
	}

	public override void Update()
	{
		base.Update();
		// Escape counts as a back press only when the HUD allows it and the tutorial permits it; a
		// tutorial block shows a notice box, a HUD block shows a toast.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			UIHUD uIHUD = UIHUD.GetUI_HUDMain();

			if (uIHUD != null && uIHUD.IsOkToAndroidPushBackButton)
			{
				if (MainTutorialManager.IsOkToUseAndroidBackButton == true)
				{
					// Passes the HUD's own back button, because OnButtonClick compares against the
					// HUD window's button_back to reach its back branch.
					OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
				}
				else
				{
					ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"),
						null,
						LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				}
			}
			else
			{
				ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
			}
		}
	}

	/// <summary>
	/// Also shuts the stable background, which UpdateValues opens for modes without the reward
	/// overlay.
	/// </summary>
	public override void Close()
	{
		base.Close();

		if (GetUIWindowWithName("UIStableBackground") != null)
		{
			GetUIWindowWithName("UIStableBackground").Close();
		}
	}

	/// <summary>
	/// Returns null when no window object with that name is found.
	/// </summary>
	public static UIHenchInfo GetUI_HenchInfo()
	{
		GameObject uiHenchInfo = GetWindowGameObjectWithName("UIHenchInfo");
		if (uiHenchInfo != null)
			return uiHenchInfo.GetComponent<UIHenchInfo>();
		else
			return null;
	}

	public UIWindow GetUIWindow()
	{
		return this;
	}

	/// <summary>
	/// Registered as OnWindowChange; isOpening true fills every widget from data, false resets the
	/// 3D view and hides the overlays.
	/// </summary>
	void UpdateValues(bool isOpening)
	{
		if (isOpening == true)
		{
			if (Hench3DView != null)
			{
				Hench3DView.SetInfo(data);
			}

			GetUILabel("label_henchNameBottom").text = data.Name;

			BasicHenchInfo.SetInfo(this, data);

			// With BombKind INVALID this block is skipped, and the rune widgets keep whatever they
			// showed before.
			if (data.BombKind != BOMB.INVALID)
			{
				if (GetUILabel("label_specialRune_name") != null)
					GetUILabel("label_specialRune_name").text = LocalizeUILabel.Get(data.BombNameID, "POW_NAME");
				if (GetUILabel("label_specialRune_desc") != null)
					GetUILabel("label_specialRune_desc").text = LocalizeUILabel.Get(data.BombDescriptionID, "POW_DESCRIPTION");
				if (GetUILabel("label_cast_value") != null)
					GetUILabel("label_cast_value").text = data.BombCondition.ToString();
				if (GetUISprite("sprite_cast_runetype") != null)
					GetUISprite("sprite_cast_runetype").spriteName = "skills_FRAME_" + data.RaceToRuneType.ToString();

				if (GetUISprite("sprite_icon") != null)
				{
					GetUISprite("sprite_icon").atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_");
					GetUISprite("sprite_icon").spriteName = PuzzleEffectManager.getBombSpriteName(new BombData(data));
				}
			}

			//SPC 1, SPC 2
			if (data.Skill != null)
			{
				UILabel uiLabel = null;

				//SPC 1
				if (data.Skill[0] != null)
				{
					GetUISprite("sprite_SPC1").atlas = AssetBundleManager.Singleton.GetUIAtlas(data.Skill[0].GetThumbnailID());
					GetUISprite("sprite_SPC1").spriteName = data.Skill[0].GetThumbnailID();

					GetUISprite("sprite_frame1").spriteName = "skills_FRAME_" + data.Skill[0].Rune.ToString();

					// The label is looked up under the ability button's transform, so only the
					// label inside that button is changed.
					if ((uiLabel = GetUILabel("label_skill1_name",  GetUIButton("button_spcAbility1").transform)) != null)
						uiLabel.text = LocalizeUILabel.Get(data.Skill[0].NameID, "SKILL_NAME");
					if ((uiLabel = GetUILabel("label_skill1_desc", GetUIButton("button_spcAbility1").transform)) != null)
						uiLabel.text = LocalizeUILabel.Get(data.Skill[0].DescriptionID, "SKILL_DESCRIPTION");
				}

				//SPC 2
				if (data.Skill[1] != null)
				{
					GetUISprite("sprite_SPC2").atlas = AssetBundleManager.Singleton.GetUIAtlas(data.Skill[1].GetThumbnailID());
					GetUISprite("sprite_SPC2").spriteName = data.Skill[1].GetThumbnailID();

					GetUISprite("sprite_frame2").spriteName = "skills_FRAME_" + data.Skill[1].Rune.ToString();

					if ((uiLabel = GetUILabel("label_skill2_name", GetUIButton("button_spcAbility2").transform)) != null)
						uiLabel.text = LocalizeUILabel.Get(data.Skill[1].NameID, "SKILL_NAME");
					if ((uiLabel = GetUILabel("label_skill2_desc", GetUIButton("button_spcAbility2").transform)) != null)
						uiLabel.text = LocalizeUILabel.Get(data.Skill[1].DescriptionID, "SKILL_DESCRIPTION");
				}
			}

			// The tap catcher and both overlays are hidden first and re-shown per mode below, so a
			// reused window does not keep the previous mode's state.
			GetUIButton("button_detectFullscreenPress").gameObject.SetActiveRecursively(false);

			ShowParentObject(ParentNewHench, false);

			ShowParentObject(GetUIButton("Button_postFacebook").gameObject, false);

			// Mix and evolve results show the new-hench overlay and post button; fusion gets only
			// the full-screen tap, which continues the flow in OnButtonClick.
			if (WindowFor == UIHenchInfoFor.FOR_FORMULAMIX
				|| WindowFor == UIHenchInfoFor.FOR_RANDOMMIX
				|| WindowFor == UIHenchInfoFor.FOR_EVOLVE
				|| WindowFor == UIHenchInfoFor.FOR_FUSION)
			{
				if (WindowFor != UIHenchInfoFor.FOR_FUSION)
				{
					ShowParentObject(ParentNewHench, true);
					ShowParentObject(GetUIButton("Button_postFacebook").gameObject, true);
				}
				GetUIButton("button_detectFullscreenPress").gameObject.SetActiveRecursively(true);
			}
			else if (WindowFor == UIHenchInfoFor.FOR_REWARD
				|| WindowFor == UIHenchInfoFor.FOR_QUESTREWARD
				|| WindowFor == UIHenchInfoFor.FOR_RENTFRIENDHENCH
				|| WindowFor == UIHenchInfoFor.FOR_STORE
				|| WindowFor == UIHenchInfoFor.FOR_WORLDBOSSREWARD)
			{
				// Reward and store modes work the same way, except renting a friend's hench, which
				// skips the overlay and post button.
				if (WindowFor != UIHenchInfoFor.FOR_RENTFRIENDHENCH)
				{
					ShowParentObject(ParentNewHench, true);
					ShowParentObject(GetUIButton("Button_postFacebook").gameObject, true);
				}
				GetUIButton("button_detectFullscreenPress").gameObject.SetActiveRecursively(true);
			}
			else
			{
				// Info, team setup, arena and NONE open the stable background behind the window
				// instead; Close shuts it again.
				GetUIWindowWithName("UIStableBackground").Open(false);
			}

			// Switches to HenchCampus for every mode except rent friend, store, quest reward and
			// world boss reward.
			if (ScreenManager.Singleton != null && WindowFor != UIHenchInfoFor.FOR_RENTFRIENDHENCH)
			{
				if (ScreenManager.Singleton != null && WindowFor != UIHenchInfoFor.FOR_STORE
					&& WindowFor != UIHenchInfoFor.FOR_QUESTREWARD
					&& WindowFor != UIHenchInfoFor.FOR_WORLDBOSSREWARD)
				{
					ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus);
				}
			} 
		}
		else
		{
			if (Hench3DView != null)
			{
				Hench3DView.ResetInfo();
			}

			ShowParentObject(ParentNewHench, false);
			ShowParentObject(GetUIButton("Button_postFacebook").gameObject, false);
		}
	}

	/// <summary>
	/// Call before opening the window. Info, team setup and arena set the HUD buttons here; every
	/// other mode leaves the HUD as it is.
	/// </summary>
	public void SetInfo(HenchUserData target, UIHenchInfoFor openFor = UIHenchInfoFor.FOR_INFO)
	{
		Init();

		data = target;

		WindowFor = openFor;

		switch (WindowFor)
		{
			case UIHenchInfoFor.FOR_INFO:
				UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
				break;
			case UIHenchInfoFor.FOR_TEAMSETUP:
				UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
				break;
			case UIHenchInfoFor.FOR_ARENA:
				UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
				break;
			default:
				break;
		}

		// The badge shows only while OkToSocialReward is set; CallBackPost clears the flag after a
		// successful post.
		if (UserDataTable.Singleton.Player.OkToSocialReward == true)
		{
			ShowParentObject(GetUILabel("Label_socialReward").transform.parent.gameObject, true);
		}
		else
		{
			ShowParentObject(GetUILabel("Label_socialReward").transform.parent.gameObject, false);
		}

		// Only the first positive amount, checked in the order coin, gem, social point, is shown;
		// for example coin 0 and gem 5 shows the gem icon with 5. If all are zero, the sprite and
		// label keep their previous content.
		if (SystemConfig.SOCIAL_REWARD_COIN > 0)
		{
			GetUISprite("Sprite_socialReward").spriteName = "icon_coin";
            GetUILabel("Label_socialReward").text = SystemConfig.SOCIAL_REWARD_COIN.ToString();
		}
		else if (SystemConfig.SOCIAL_REWARD_GEM > 0)
		{
			GetUISprite("Sprite_socialReward").spriteName = "icon_gem";
            GetUILabel("Label_socialReward").text = SystemConfig.SOCIAL_REWARD_GEM.ToString();
		}
        else if (SystemConfig.SOCIAL_REWARD_SOCIALPOINT > 0)
        {
            GetUISprite("Sprite_socialReward").spriteName = "icon_sp";
            GetUILabel("Label_socialReward").text = SystemConfig.SOCIAL_REWARD_SOCIALPOINT.ToString();
        }
    }

	void OnButtonClick(UIButton button)
	{
		// The click delegate can also receive HUD buttons, so clicks are ignored unless this
		// window is open.
		if (IsOpened == false)
		{
			return;
		}

		if (GetUIButton("Button_postFacebook") == button)
		{
			if (M3FacebookComm.Singleton.IsLoggedIn == true)
			{
				// Blocks input until CallBackPost closes the block.
				OpenEventBlock();

				M3FacebookComm.Singleton.CallFacebookPost
				(
					FacebookComm.POSTKIND.HENCH,
					data.Name,
					CallBackPost
				);
			}
			else
			{
				ShowToast(LocalizeUILabel.Get("95_DESCRIPTION", "MESSAGEBOX"));
			}
		}
		else if (button == GetUIButton("button_spcAbility1") || button == GetUIButton("button_spcAbility2"))
		{
		}
		else if (button == GetUIButton("button_detectFullscreenPress"))	// 새로 조우한 헨치 차례로 정보 보여주기
		{
			// Quest and world boss rewards can grant several henches; each tap asks the owning
			// window for the next one, and the flow only moves on when none remain.
			if (WindowFor == UIHenchInfoFor.FOR_QUESTREWARD || WindowFor == UIHenchInfoFor.FOR_WORLDBOSSREWARD)
			{
				HenchUserData henchData = null;

				if (WindowFor == UIHenchInfoFor.FOR_QUESTREWARD)
				{
					UIQuestReward uiQuestReward = (UIQuestReward)GetUIWindowWithName("UIQuestReward");
					henchData = uiQuestReward.GetNextRewardedHench();
				} 
				else if (WindowFor == UIHenchInfoFor.FOR_WORLDBOSSREWARD)
				{
					UIEvent uiEvent = (UIEvent)GetUIWindowWithName("UIEvent");
					henchData = uiEvent.GetNextRewardedHench();
				}
				
				if (henchData == null)
				{
					// Pending quest rewards come first; after that a pending level-up is shown,
					// and only then do the tutorial and quests run.
					if (QuestManager.Singleton.QuestListForReward.Count > 0)
					{
						GetUIWindowWithName("UIQuestReward").Open();
					}
					else
					{
						Close();

						if ((GetUIWindowWithName("UILevelUp") as UILevelup).LevelupToBeShown > 0)
						{
							GetUIWindowWithName("UILevelUp").Open(false);
						}
						else
						{
							if (MainTutorialManager.Singleton != null)
							{
								MainTutorialManager.Singleton.ProcessTutorial();
							}

							// While the tutorial is enabled and has open tutorial quests, quest
							// processing is skipped so the tutorial keeps control.
							if (MainTutorialManager.Singleton != null && MainTutorialManager.Singleton.enabled == true && QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0)
							{
								return;
							}

							QuestManager.ProcessQuest();
						}
					}
				}
				else
				{
					// Reuses this window for the next hench, keeping the current mode.
					SetInfo(henchData, WindowFor);
					SwitchWindows(this, this);
				}
				// Returns so the shared close path below does not run for these two modes.
				return;
			}
			else if (WindowFor == UIHenchInfoFor.FOR_STORE)
			{
				UIStore.GetUIStore().PlayResultEvent(StoreData.ProductType.HENCHBOX);
			}

			// The tutorial can veto closing; when OnCloseUI returns false the window stays open
			// and nothing below runs.
			if (MainTutorialManager.Singleton != null && MainTutorialManager.Singleton.OnCloseUI(this) == false)
				return;

			Close();

			// Reward, rent friend and store need nothing after closing; every other mode reopens
			// the HUD's window.
			if (WindowFor == UIHenchInfoFor.FOR_REWARD || WindowFor == UIHenchInfoFor.FOR_RENTFRIENDHENCH || WindowFor == UIHenchInfoFor.FOR_STORE)
			{
			}
			else
			{
				UIWindow uiWindow = UIHUD.GetUI_HUDMain().GetUIWindow();
				uiWindow.Open(false);

				if (WindowFor == UIHenchInfoFor.FOR_RANDOMMIX ||
					WindowFor == UIHenchInfoFor.FOR_FORMULAMIX ||
					WindowFor == UIHenchInfoFor.FOR_FUSION ||
					WindowFor == UIHenchInfoFor.FOR_EVOLVE)
				{
					// Mixing, fusion and evolve return to the campus UI.
					UIHUD.GetUI_HUDMain().ShowButtons(true, false, true);
					UIHUD.OpenUIsForCampus();

					if (WindowFor == UIHenchInfoFor.FOR_RANDOMMIX ||
						WindowFor == UIHenchInfoFor.FOR_FORMULAMIX ||
						WindowFor == UIHenchInfoFor.FOR_FUSION ||
						WindowFor == UIHenchInfoFor.FOR_EVOLVE)
					{
						if (MainTutorialManager.Singleton != null)
						{
							MainTutorialManager.Singleton.ProcessTutorial();
						}
						if (MainTutorialManager.Singleton != null && MainTutorialManager.Singleton.enabled == true && QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0)
						{
							return;
						}

						QuestManager.ProcessQuest();	// 하우스&랜덤 수행 후 퀘스트 완료 listup때문에 하단 UI 갖고있는 window에서 처리
					}

					// Reached only when the tutorial check above did not return, so the fusion or
					// evolve window is flagged to re-initialize only in that case.
					if (WindowFor == UIHenchInfoFor.FOR_FUSION)
					{
						UIFusion.GetUI_Fuse().ToReInit = true;
					}
					else if (WindowFor == UIHenchInfoFor.FOR_EVOLVE)
					{
						UIEvolve.Singleton.ToReInit = true;
					}

				}
			}
		}
		else
		{
			// Any other button is compared against the HUD window's buttons.
			if (UIHUD.GetUI_HUDMain() == null)
				return;

			UIWindow uiWindow = UIHUD.GetUI_HUDMain().GetUIWindow();

			// Back returns to the stable for team setup or to the arena for arena; other modes
			// just close.
			if (button == uiWindow.GetUIButton("button_back"))
			{
				Close();
				switch (WindowFor)
				{
					case UIHenchInfoFor.FOR_TEAMSETUP:
						{
							UIWindow stableWindow = GetUIWindowWithName("UIStable");
							SwitchWindows(this, stableWindow);

							UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
						}
						break;
					case UIHenchInfoFor.FOR_ARENA:
						{
							UIWindow ArenaWindow = GetUIWindowWithName("UIArena");
							SwitchWindows(this, ArenaWindow);

							UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
						}
						break;
				}
			}
			else if (button == uiWindow.GetUIButton("button_townMap"))
			{
				Close();

				// Closes and refreshes the stable window's values as if it were opening.
				GetUIWindowWithName("UIStable").GetComponent<UIStable>().UpdateValues(true);
			}
		}
	}

	/// <summary>
	/// Unblocks input first, whatever the result. An error is logged and stops here; response text
	/// containing "id" counts as posted, and "cancelled" changes nothing.
	/// </summary>
	void CallBackPost(FBResult result)
	{
		CloseEventBlock();
		if (ImmersiveModeEnabler.Singleton != null)
		{
			ImmersiveModeEnabler.Singleton.HideNavigationBar();
		}

		if (string.IsNullOrEmpty(result.Error) == false)
		{
			Debug.Log("Error Facebook Posting");
			return;
		}

		if (result.Text.Contains("id"))
		{
			// The flag and badge are cleared before the server request, so a post cannot ask for
			// the reward twice from this window.
			UserDataTable.Singleton.Player.OkToSocialReward = false;

			ShowParentObject(GetUILabel("Label_socialReward").transform.parent.gameObject, false);
			// The answer arrives in OnSuccessfulCall or OnFailedCall.
			ClientNetwork.GET_SOCIAL_REWARD((NetworkCaller)this, SocialRewardKind.RewardCoin_Facebook_Post);
		}
		else if (result.Text.Contains("cancelled"))
		{
			return;
		}
	}

	/// <summary>
	/// Handles only the social reward call. Only one currency is tracked, picked in the order coin,
	/// gem, social point.
	/// </summary>
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		NetworkComm.SocialRewardData socialRewardData = param as NetworkComm.SocialRewardData;

		if (funcID == FUNC_ID.FN_ID_GET_SOCIAL_REWARD)
		{
			if (socialRewardData.RewardCoin > 0 || socialRewardData.RewardGem > 0 || socialRewardData.RewardSocialPoint > 0)
			{
				ShowToast(LocalizeUILabel.Get("100_DESCRIPTION", "MESSAGEBOX"));

				int curAmount = 0;
				int curUserTotalAmount = 0;
				// Defaults to coin; the branches below overwrite it when a matching reward is
				// positive.
				AnalyticsManager.RGACURRENCY rgaCurrency = AnalyticsManager.RGACURRENCY.COIN;

				if (socialRewardData.RewardCoin > 0)
				{
					curAmount = socialRewardData.RewardCoin;
					curUserTotalAmount = UserDataTable.Singleton.Player.Coins;
					rgaCurrency = AnalyticsManager.RGACURRENCY.COIN;
				}
				else if (socialRewardData.RewardGem > 0)
				{
					curAmount = socialRewardData.RewardGem;
					curUserTotalAmount = UserDataTable.Singleton.Player.Gems;
					rgaCurrency = AnalyticsManager.RGACURRENCY.DIAMOND;
				}
				else if (socialRewardData.RewardSocialPoint > 0)
				{
					curAmount = socialRewardData.RewardSocialPoint;
					curUserTotalAmount = UserDataTable.Singleton.Player.SocialPoints;
					rgaCurrency = AnalyticsManager.RGACURRENCY.SOCIALPOINTS;
				}

				// Only reward, store and evolve modes are handled here, and evolve sends nothing.
				if (WindowFor == UIHenchInfoFor.FOR_REWARD)
				{
					if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
					{
						AnalyticsManager.Singleton.TrackEventForReliance("Loot", new string[3] {data.HenchID, "FB_Share", EncounterDataTable.Singleton.SubzoneToPlay.ID},
							rgaCurrency, curAmount.ToString(), curUserTotalAmount.ToString());
					}
					else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
					{
						int ZoneID = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID; //special encounter의 zone id는 8.은 이벤트. 7까지는 진화느낌의 특수지역 맵 퍼즐.
						string rgaEventString = string.Empty;

						// For example ZoneID 3 gives the evolution event and 8 the special event;
						// any ID above 8 leaves the event name empty.
						if (ZoneID <= 7)
						{
							rgaEventString = "Evolution_puzzle_Reward";
						}
						else
						{
							if (ZoneID == 8) //특수 이벤트 비스무리 한 거.
							{
								rgaEventString = "Special_Event_Puzzle_Reward";
							}
						}


						AnalyticsManager.Singleton.TrackEventForReliance(rgaEventString, new string[3] {data.HenchID, "FB_Share", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID},
							rgaCurrency, curAmount.ToString(), curUserTotalAmount.ToString());
					}
				}
				else if (WindowFor == UIHenchInfoFor.FOR_STORE)
				{
					UIStore storeUI = GetUIWindowWithName("UIStore") as UIStore;
					string boxType = null;
					// A missing store window, or a box name with none of the three words, leaves
					// boxType null.
					if(storeUI != null)
					{
						if (storeUI.curHenchBoxName.Contains("bronze"))
						{
							boxType = "Bronze_Box";
						}
						else if (storeUI.curHenchBoxName.Contains("silver"))
						{
							boxType = "Silver_Box";
						}
						else if (storeUI.curHenchBoxName.Contains("gold"))
						{
							boxType = "Gold_Box";
						}
					}

					AnalyticsManager.Singleton.TrackEventForReliance("Store", new string[3] {boxType, data.HenchID, "FB_Share"},
						rgaCurrency, curAmount.ToString(), curUserTotalAmount.ToString());
				}
				else if (WindowFor == UIHenchInfoFor.FOR_EVOLVE)
				{

				}
			}
			else
			{
				ShowToast(LocalizeUILabel.Get("107_DESCRIPTION", "MESSAGEBOX"));
			}
		}
	}

	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.SUCCESS)
	{
        // FAIL_ALREADY_MAX has its own message; every other result code shows a generic message
        // with the numeric function id put into the format string.
        if (resultCode == RESULT_CODE.FAIL_ALREADY_MAX)
        {
            ShowConfirmMessagebox(LocalizeUILabel.Get("97_DESCRIPTION", "MESSAGEBOX"),
						null,
						LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
        }
        else
        {
            string message = string.Format(LocalizeUILabel.Get("24_DESCRIPTION", "MESSAGEBOX"),(int)funcID);
			ShowConfirmMessagebox(message,
						null,
						LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
						LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
        }
	}
}
