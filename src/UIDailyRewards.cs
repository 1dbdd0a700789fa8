/*
 * Shows the daily login reward window: a grid of day tiles, a booster panel, and an OK button that
 * credits today's reward and then hands control to the next popup. SetInfo reads the reward table
 * and the player state and repaints the tiles and the booster panel; it runs when the window
 * opens, through OnWindowChange, and after a successful user-info reload. OnButtonClick credits
 * coins or gems to the shared player record, logs analytics and raises the player update callback.
 * It then closes the window and opens either the stamina notice or the notification window,
 * falling through to tutorial or quest processing.
 */
using UnityEngine;
using JaltaTo;

public class UIDailyRewards : UIWindow, NetworkCaller
{
    private UIWindow myWindow;
    private UICompRegister myUIRegister;

    public UIGrid GridRewards;
    private UIDailyRewardSlot[] RewardSlot;
    
    private int MaxDailyRewardDay;
    private int LoginDay;


    public GameObject boosterUser;
    public GameObject nonBoosterUser;
	

	//-------------------------------------------------------------------------------------
	public override void Start()
	{
        base.Start();
		Init ();        
	}

	void OnDestroy()
	{

    }

    //-------------------------------------------------------------------------------------
    
    public override void Update()
	{
		base.Update();
		
		// The back key is swallowed while the window is open: it only shows a toast, so the window
		// can be left only through its buttons.
		if( !IsOpened ) return;
		
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{			
			ShowToast( LocalizeUILabel.Get( "LABEL_POPUP_BACKKEY", "UI_LABEL" ) );
			return;
		}
	}

	//-------------------------------------------------------------------------------------

    private void Init()
    {
		// The null checks let Init run more than once while registering the window-change and
		// button delegates only the first time.
		if( myWindow == null )
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if( myUIRegister == null )
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer (this.gameObject );
			myUIRegister.SetOnButtonClickDelegate( OnButtonClick );
		}       
    }
	//-------------------------------------------------------------------------------------
    
	private void UpdateValues( bool isOpening )
	{
        if (isOpening)
        {
            SetInfo();
        }
        else
        {

        }  
	}

    private void SetInfo()
    {
        MaxDailyRewardDay = DailyRewardDataTable.Singleton.MaxDailyRewardLoginDay;
        LoginDay = UserDataTable.Singleton.Player.LoginDay;

        // Assumes GridRewards has at least MaxDailyRewardDay children in day order; table days are
        // 1-based, so child i shows day i+1.
        RewardSlot = new UIDailyRewardSlot[MaxDailyRewardDay];

        for (int i = 0; i < MaxDailyRewardDay; i++)
        {
            RewardSlot[i] = GridRewards.transform.GetChild(i).GetComponent<UIDailyRewardSlot>();
            RewardSlot[i].setRewardIcon( DailyRewardDataTable.Singleton.GetDailyRewardForLoginDay(i+1), UserDataTable.Singleton.Player.isBoosterReward );
        }

        // Marks every reached day as claimed, and only the last one keeps its tweens running. With
        // LoginDay 3, slots 0 and 1 are claimed with their tweens stopped, and slot 2 is claimed
        // with its animation.
        for (int i = 0; i < LoginDay; i++)
        {
            if(i==LoginDay-1)
                RewardSlot[i].setReward(true);
            else
                RewardSlot[i].setReward(false);
        }

        // With no booster days left, the purchase panel is shown, priced from the first BOOSTER
        // store entry; the price label is left unchanged when the store has no booster product.
        if (UserDataTable.Singleton.Player.remainBoosterDay <= 0)
        {
            ShowParentObject(boosterUser, false);
            ShowParentObject(nonBoosterUser, true);

            StoreData[] res = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.BOOSTER);
            if( res.Length > 0 )
            {
                GetUILabel("Label_boosterPrice").text = res[0].localizationPrice;
            }
        }
        else
        {
            ShowParentObject(boosterUser, true);
            ShowParentObject(nonBoosterUser, false);

            GetUILabel("Label_boosterCount").text = string.Format("x{0}",UserDataTable.Singleton.Player.boosterTimes);
            GetUILabel("Label_boosterLeftDay").text = string.Format("{0}Days left",UserDataTable.Singleton.Player.remainBoosterDay);
		}
    }

    // update info for daily reward
    public void UpdateInfo()
    {
        ClientNetwork.UPDATE_USERINFO(this);
    }

	//-------------------------------------------------------------------------------------
	private void OnButtonClick( UIButton button )
	{
        if (GetUIButton("button_OK") == button)
        {
            // The reward is credited only when the player record says today's reward can still be
            // claimed; otherwise OK just closes the window and moves on.
            if (UserDataTable.Singleton.Player.ReadyToGetDailyReward)
            {
                // Rewards are looked up with the login day as a string key; when no entry is
                // found, nothing is credited.
                DailyRewardData _rewardData = DailyRewardDataTable.Singleton.Find(UserDataTable.Singleton.Player.LoginDay.ToString());
                if (_rewardData != null)
                {
					// With a booster the base amount is multiplied by boosterTimes, so 100 coins
					// with boosterTimes 2 adds 200; without a booster the base amount is added.
					UserDataTable.Singleton.Player.Coins += UserDataTable.Singleton.Player.isBoosterReward ? _rewardData.RewardCoins * UserDataTable.Singleton.Player.boosterTimes : _rewardData.RewardCoins;
					UserDataTable.Singleton.Player.Gems += UserDataTable.Singleton.Player.isBoosterReward ? _rewardData.RewardGems * UserDataTable.Singleton.Player.boosterTimes : _rewardData.RewardGems;

					string _multiplier = (UserDataTable.Singleton.Player.isBoosterReward) ? "Daily_Reward_Multiplier" : string.Empty;

					string _rewardType = string.Empty;
					if(_rewardData.RewardCoins > 0){
						_rewardType = "Coins";
					} else if(_rewardData.RewardGems > 0){
						_rewardType = "Gems";
					}
					
					// The event carries the unmultiplied table amount together with the balance
					// after crediting.
					if(_rewardData.RewardCoins > 0){
						AnalyticsManager.Singleton.TrackEventForReliance("Daily_Reward", new string[] { _rewardType, _rewardData.RewardCoins.ToString(), UserDataTable.Singleton.Player.LoginDay.ToString(), _multiplier }, AnalyticsManager.RGACURRENCY.COIN, _rewardData.RewardCoins.ToString(), UserDataTable.Singleton.Player.Coins.ToString() );
					}
					else if(_rewardData.RewardGems > 0){
						AnalyticsManager.Singleton.TrackEventForReliance("Daily_Reward", new string[] { _rewardType, _rewardData.RewardGems.ToString(), UserDataTable.Singleton.Player.LoginDay.ToString(), _multiplier }, AnalyticsManager.RGACURRENCY.DIAMOND, _rewardData.RewardGems.ToString(), UserDataTable.Singleton.Player.Gems.ToString() );
					}

                    // Lets listeners on the player record refresh their displays with the new
                    // balances.
                    if (UserDataTable.Singleton.Player.OnUpateUserData != null)
                        UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
                }
            }

            this.myWindow.Close();
            // Pending stamina mail takes precedence over notifications. Tutorial and quest
            // processing run only when no notifications are queued, and a tutorial quest that is
            // still open ends the chain before quests are processed.
            if (MailDataTable.Singleton.GetMailListWithType(MailData.MailType.ReceivedStamina).Count > 0)
            {
                UIWindow.GetUIWindowWithName("UINoticeStamina").Open();
            }
            else
            {
                UIWindow.GetUIWindowWithName("UINotification").Open();

                if (UINotification.NumberOfNotificationsToShow > 0)
                    return;

                if (MainTutorialManager.Singleton != null)
                {
                    MainTutorialManager.Singleton.ProcessTutorial();

                    //아직 진행안한 튜토리얼이 남아 있으면 종료 잘 되었다고 파라미터 넘겨줌
                    if (MainTutorialManager.Singleton.enabled && QuestDataTable.Singleton.GetOpenedTutorialQuests().Count > 0)
                    {
                        MainTutorialManager.Singleton.OnEndOfChangeScene("main");
                        return;
                    }
                }
                
                QuestManager.ProcessQuest();
            }
            
        }
        else if (GetUIButton("Button_buybooster") == button)
        {
            // The purchase goes through the store window, and the IAP block is opened before the
            // request is made.
            UIStore pWindow = UIWindow.GetUIWindowWithName("UIStore") as UIStore;
            StoreData[] res = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.BOOSTER);
            if (res.Length > 0)
            {
                UIWindow.OpenIAPBlock();
                // Only the first BOOSTER product is offered, matching the price shown in
                // SetInfo.
                pWindow.PurchaseItem(res[0].IAP_ID, res[0]);
            }
            else
            {
                Debug.Log(" not exist item ");
            }
        }
		
	}
	//-------------------------------------------------------------------------------------

    
    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
        switch (funcID)
        {
            // Reply to UpdateInfo: removes the network block and repaints the window with the
            // refreshed player data.
            case FUNC_ID.FN_ID_GET_USER:
                CloseNetworkBlock();
                SetInfo();
                break;
        }
    }

    public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
    {

    }
}
