/*
 * Presents the boss before a fight: its name, rarity stars and 3D model, speech and weakness text
 * chosen by play mode, and the world-boss discovery reward grid. Opening the window fills these
 * from TurnManager and the encounter tables, and closing it clears the model and the reward grid.
 * The fight button spends stamina by sending START_WORLDBOSS_BATTLE; when stamina is short, it
 * runs a gem purchase prompt through OnNotEnoughStamina. myIsWaitingNetwork blocks further clicks
 * from each request until OnSuccessfulCall or OnFailedCall clears it. Both callbacks act only on
 * the battle-start and user-fetch results.
 */
using UnityEngine;
using JaltaTo;

public class UIBossHenchInfo : UIWindow, NetworkCaller
{
    #region Member Variables

    private UIWindow myWindow;
    private UICompRegister myUIRegiter;

    public UISprite[] henchRarity;
    public UI3DHenchView hench3DView;
    public BossSequence bossSequence;

	public UIGrid GridWorldBoss;
	public RewardGridSetter RewardSetter;

	/// <summary>
	/// Filled by setWorldBossInfo and read by OpenWorldBossDiscoverReward and by the GET_USER
	/// success path, so both need setWorldBossInfo to have run first.
	/// </summary>
	NetworkComm.EncounterReward reward;
	public bool IsDiscoverWorldBoss = false;

    private Hench henchData;
    private HenchUserData henchuserData;

    /// <summary>
    /// Set just before each request is sent and cleared at the top of both NetworkCaller callbacks.
    /// While it is set, OnButtonClick ignores every button.
    /// </summary>
    private bool myIsWaitingNetwork;
    #endregion
	
	#region UI-Related Methods
    public override void Start()
    {
        Init();
    }

    // Destroy
    private void OnDestroy()
    {
    }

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

    public override void Close()
    {
        base.Close();
    }
		
		
	public override void Update()
	{
		base.Update();
			
		// Fight 이전의 패널에서, 디바이스의 BACK 버튼을 누르면 종료되도록 되어 있으나,
		// 다른 메시지 박스가 나온 상황에서는 종료시키면 안되므로, 토스트 메시지 띄움.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
		}
	}

    private void UpdateValues(bool _isOpening)
    {
        if (_isOpening == true)
        {
            if (TurnManager.Singleton != null)
            {
                // If TurnManager is missing, both fields keep whatever the previous open left, and
                // the model view still gets henchuserData.
                henchData = TurnManager.Singleton.Hench_enemy;
                henchuserData = TurnManager.Singleton.EnemyHenchTeam.Member[0];
            }

			// The name and rarity need the static Hench_enemy data, while the 3D view below is fed
			// the team member even when this is null.
			if(henchData != null)
			{
				GetUILabel("label_bossname").text = henchData.HenchName;
				setHenchRarity(henchData.Rarity);
			}
				
			// set Hench Model on 3D scene 
            hench3DView.SetInfo(henchuserData);
                
            if (TurnManager.Singleton != null && TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
            {
                // With subzone ID 3 on wave 2, the keys are BDIALOG_3_WAVE2_START and
                // BDIALOG_3_WAVE2_WEAKNESS, both read from BOSS_DIALOG.
                string key = string.Format("BDIALOG_{0}_WAVE{1}_START",  EncounterDataTable.Singleton.SubzoneToPlay.ID, EncounterDataTable.Singleton.CurWave);
                GetUILabel("label_speech").text = LocalizeUILabel.Get(key, "BOSS_DIALOG");

                key = string.Format("BDIALOG_{0}_WAVE{1}_WEAKNESS", EncounterDataTable.Singleton.SubzoneToPlay.ID, EncounterDataTable.Singleton.CurWave);
                GetUILabel("label_weakness_sub").text = LocalizeUILabel.Get(key, "BOSS_DIALOG");
            }
            else if (TurnManager.Singleton != null && TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.WORLDBOSS)
            {
                // World-boss mode has no speech line. Only the weakness text is set, keyed as the
                // world boss ID followed by _WEAKNESS in the WORLDBOSS_WEAKNESS table.
                string key = string.Format("{0}_WEAKNESS", WorldBossDataTable.Singleton.WorldBossToPlay.WorldBossID);

                GetUILabel("label_weakness_sub").text = LocalizeUILabel.Get(key, "WORLDBOSS_WEAKNESS");
            }
            else if (TurnManager.Singleton != null && TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
            {
                string key = string.Format("BDIALOG_{0}_WAVE{1}_START", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID, SpecialEncounterDataTable.Singleton.CurWave);
                GetUILabel("label_speech").text = LocalizeUILabel.Get(key, "BOSS_DIALOG");

                key = string.Format("BDIALOG_{0}_WAVE{1}_WEAKNESS", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID, SpecialEncounterDataTable.Singleton.CurWave);
                GetUILabel("label_weakness_sub").text = LocalizeUILabel.Get(key, "BOSS_DIALOG");
            }
        }
        else
        {
			// Closing clears the discovery state, the model and the reward grid's children, so the
			// next open starts without the previous boss's rewards.
			IsDiscoverWorldBoss = false;
            hench3DView.ResetInfo();
            
            RewardSetter.Reset();
            RemoveAndCleanupUIComp(GridWorldBoss.transform);
        }
    }

    private void CheckCurrentAniKeyFrame()
    {
        bossSequence.Click();
    }

    private void OnButtonClick(UIButton _button)
    {
        // Clicks that arrive while the window is not open, or while a request is pending, are
        // dropped. This keeps a second tap from sending a duplicate battle request.
        if(myWindow.IsOpened == false || myIsWaitingNetwork == true) return;

        if (_button == GetUIButton("Button_fight")) // Continue button
        {
            // Equal counts pass: stamina 10 with a cost of 10 sends the request, while 9 opens the
            // purchase prompt instead.
            if (UserDataTable.Singleton.Player.Stamina >= WorldBossDataTable.Singleton.WorldBossToPlay.CostStamina)
            {
                myIsWaitingNetwork = true;
                ClientNetwork.START_WORLDBOSS_BATTLE(this, WorldBossDataTable.Singleton.WorldBossToPlay.ID);
            }
            else
            {
                StoreData[] _StaminaStores = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
                // The prompt quotes the gem price of the first STAMINA store entry, so that array
                // must be non-empty. The player's answer comes back through OnNotEnoughStamina.
                int gemAmountForOnePurchase = _StaminaStores[0].CostGem;
                ShowMessagebox(
                    LocalizeUILabel.Get("15_DESCRIPTION", "MESSAGEBOX"),
                    "icon_gemBig",
                    OnNotEnoughStamina,
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                    string.Format(LocalizeUILabel.Get("15_YES", "MESSAGEBOX"), gemAmountForOnePurchase),
                    LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
            }
        }
        else if (_button == GetUIButton("Button_cancle")) // Back button
        {
            // Leaving goes straight to the load scene without any network call.
            SceneLoader.Singleton.LoadScene("load");
        }
        else if (_button == GetUIButton("button_detectFullscreenPress"))
        {
            // 연출 확인을 터치하면
            CheckCurrentAniKeyFrame();
        }
    }
    #endregion

    private void setHenchRarity(HenchData.HenchRarity _rarity)
    {
        // Enables henchRarity[0] through [4], so the array needs at least five entries or the loop
        // throws IndexOutOfRangeException.
        for (int i = 1; i <= 5; i++)
        {
            henchRarity[i - 1].enabled = true;
        }
    }
    #region WorldBoss

    public void setWorldBossInfo(NetworkComm.EncounterReward worldBossDiscoverReward)
    {
        // Marks the boss as discovered and keeps the reward for OpenWorldBossDiscoverReward.
        // Reposition lays out the grid after RewardSetter has filled it.
        IsDiscoverWorldBoss = true;

        reward = worldBossDiscoverReward;
        RewardSetter.SetInfo(this, reward);  
        GridWorldBoss.Reposition();
    }


    public void OpenWorldBossDiscoverReward()
    {
        UIWindow.ShowParentObject(bossSequence.WorldbossDiscoverReward, true);
        bossSequence.IsVisibleRewardView = true;
        // Level-up status comes from the stored reward. The GET_USER success handler copies its
        // level-up reward to bossSequence under the same check.
        bossSequence.IsUserLevelUp = reward.IsLevelup();
    }
    #endregion


    private void OnNotEnoughStamina(bool isYes)
    {        
        if (isYes == true)
        {
            StoreData[] _StaminaStores = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
            int gemAmountForOnePurchase = _StaminaStores[0].CostGem;
            // With 40 gems and a price of 50, the player sees a notice whose answer loads the load
            // scene; with exactly 50 gems, PURCHASE_STAMINA is sent.
            if (UserDataTable.Singleton.Player.Gems < gemAmountForOnePurchase)
            {
                UIWindow.ShowMessagebox(
                LocalizeUILabel.Get("29_DESCRIPTION", "MESSAGEBOX"),
                OnCantRetryWorldboss,
                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                LocalizeUILabel.Get("0_OK", "MESSAGEBOX"),
                "No",
                  true);
            }
            else
            {
                myIsWaitingNetwork = true;
                ClientNetwork.PURCHASE_STAMINA(this);
            }
        }
        else
        {
            // Declining the purchase leaves the boss screen for the load scene.
            SceneLoader.Singleton.LoadScene("load");
        }
    }

    private void OnCantRetryWorldboss(bool isYes)
    {
        SceneLoader.Singleton.LoadScene("load");
    }

    #region NetworkCaller
    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
        // Cleared before the id is checked, so any result re-enables the buttons, including
        // PURCHASE_STAMINA, which has no branch here.
        myIsWaitingNetwork = false;
        if (funcID == FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE)
        {
            WorldBossData worldBossData = (WorldBossData)param;
            // Quest and daily-mission counts advance only when the server returned WorldBossData.
            if (worldBossData != null)
            {
                // 퀘스트 체크
                QuestManager.CheckQuests(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE.ToString(), worldBossData);
                DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.WORLDBOSS_PLAY, worldBossData);
            }
            
            bossSequence.myCompeleteAnimation = true;

            // Builds the analytics tag from the current team's first two members. IDs A and B give
            // A_B; with only the second member, concatenating onto null gives _B; with neither, it
            // stays null.
            string henchinfo = null;   
            if (HenchTeamDataTable.Singleton != null)
            {
                if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
                    henchinfo = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
                if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
                    henchinfo += string.Format ("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
            }              
            AnalyticsManager.Singleton.TrackEventForReliance ("Boss_Fight_Start", new string[]{UIOptions.AVATAR_SPRITENAME,henchinfo}); 

		}
			
		if (funcID == FUNC_ID.FN_ID_GET_USER)
		{
			// The param is cast to LevelupReward and kept on bossSequence only when the discovery
			// reward reports a level-up.
			NetworkComm.LevelupReward levelupReward = (NetworkComm.LevelupReward)param;
			if(reward.IsLevelup())
			{
				bossSequence.levelupReward = levelupReward;
			}
		}
    }

    public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.FAIL)
    {
        myIsWaitingNetwork = false;
        if (funcID == FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE)
        {
            // A missing ID puts the world boss ID in the reload box. A stamina shortfall detected
            // by the server reuses the same gem prompt as the click path. Any other code shows the
            // bare result code.
            if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode + " for WorldBossToPlay ID " + WorldBossDataTable.Singleton.WorldBossToPlay.ID);
            }
            else if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_STAMINA)
            {
                StoreData[] _staminaStores = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA);
                int gemAmountForOnePurchase = _staminaStores[0].CostGem;
                ShowMessagebox(
                    LocalizeUILabel.Get("15_DESCRIPTION", "MESSAGEBOX"),
                    "icon_gemBig",
                    OnNotEnoughStamina,
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
                    string.Format(LocalizeUILabel.Get("15_YES", "MESSAGEBOX"), gemAmountForOnePurchase),
                    LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
        else if (funcID == FUNC_ID.FN_ID_GET_USER)
        {
            if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode + " for " + SystemConfig.ID_PLAYER);
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
    }
    #endregion

   
}
