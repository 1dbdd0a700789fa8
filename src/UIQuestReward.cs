/*
 * Shows a quest's reward, claims it from the server, then plays the reward effect and moves on to
 * the next quest waiting for a reward. The quest comes either from EQuestDataForReward, set before
 * opening, or from QuestManager's next rewardable quest. Only the second kind can be claimed,
 * because Button_ok needs myQuestData. A claim sets myIsWaitingNetwork and opens a network block;
 * the NetworkCaller callbacks then store the reward and run the effect, or report the failure.
 * OnRewardEffect either hands rewarded henches to the hench info window, queueing extras for
 * GetNextRewardedHench, or loads the next quest into this same window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIQuestReward : UIWindow, JaltaTo.NetworkCaller
{
	/// <summary>
	/// The QuestInfo.
	/// </summary>
	public QuestRewardInfo QuestInfo;
	
	private QuestData myQuestData;

	/// <summary>
	/// When set before opening, this quest is shown instead of QuestManager's next one. Closing the
	/// window clears it.
	/// </summary>
	public EncounterQuestData EQuestDataForReward;

	public NetworkComm.EncounterReward RewardData;

	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	/// <summary>
	/// True from the claim request until the window closes, the claim fails, or the next quest is
	/// loaded. While it is set, clicks are ignored.
	/// </summary>
	private bool myIsWaitingNetwork;
	/// <summary>
	/// Reward from FN_ID_GET_QUESTREWARD, kept until OnRewardEffect takes it and clears it.
	/// </summary>
	private NetworkComm.QuestReward myStoredRewardData;
	/// <summary>
	/// Level-up data from FN_ID_GET_USER, which OnRewardEffect passes to the level-up window.
	/// </summary>
	private NetworkComm.LevelupReward myStoredLevelupRewardData;
	/// <summary>
	/// Henches still waiting to be shown after the first one.
	/// </summary>
	private List<HenchUserData> myRewardedHenchList = new List<HenchUserData>();

	//------------------------------------------------------------------------------------
	
	public override void Start ()
	{
		Init();

		base.Start();
	}

	//------------------------------------------------------------------------------------
	
	public override void Update ()
	{
		base.Update();
		// Escape only shows a toast, so the back key cannot close this window.
		if(Input.GetKeyDown(KeyCode.Escape) == true)
		{
			UIWindow.ShowToast(LocalizeUILabel.Get("LABEL_POPUP_BACKKEY", "UI_LABEL"));
			return;
		}
	}

	//------------------------------------------------------------------------------------

	void Init()
	{
		if(myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = new UIWindow.OnWindowChangeDelegate(UpdateValues);
		}
		
		if(myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
		}
	}
	
	//------------------------------------------------------------------------------------
	
	void UpdateValues(bool isOpening)
	{
		if(isOpening == true)
		{
			// An encounter reward sets myQuestData to null, which makes Button_ok do nothing for
			// it.
			if(EQuestDataForReward != null)
			{
				myQuestData = null;

				QuestInfo.SetInfo(this, EQuestDataForReward);
				
				GetUISprite("Sprite_questgiver").spriteName = EQuestDataForReward.QuestGiverImage;
			}
			else
			{
				myQuestData = QuestManager.Singleton.GetQuestForReward();
				
				// Opening with nothing to reward closes the window at once.
				if(myQuestData == null)
				{
					ZENTATROLogger.Log("No quests for reward!", ZENTATROLogger.LEVEL.DEV);
					
					Close();
					
					return;
				}
				
				QuestInfo.SetInfo(this, myQuestData);
				
				GetUISprite("Sprite_questgiver").spriteName = myQuestData.QuestGiverImage;
			}

			GetUISprite("Sprite_questgiver").enabled = true;
		}
		else
		{
			// Closing drops the encounter quest, so the next opening falls back to QuestManager.
			// It also hides the quest giver sprite and clears the waiting flag, so clicks work
			// after reopening.
			if(EQuestDataForReward != null)
			{
				EQuestDataForReward = null;
			}

			GetUISprite("Sprite_questgiver").enabled = false;
			QuestInfo.Reset();
			
			myIsWaitingNetwork = false;
		}
	}

	//------------------------------------------------------------------------------------
	
	void OnButtonClick(UIButton button)
	{
		if(myWindow.IsOpened == false || myIsWaitingNetwork == true)
			return;
		
		//------------------------------------
		
		if(button == GetUIButton("Button_ok"))
		{
			if(myQuestData == null)
				return;

			myIsWaitingNetwork = true;
			UIWindow.OpenNetworkBlock();
			
			JaltaTo.ClientNetwork.GET_QUESTREWARD(this, myQuestData);
		}
	}

	//------------------------------------------------------------------------------------

	void OnNotExistedID(bool isYes)
	{
		Close ();
	}

	//------------------------------------------------------------------------------------
	
	public HenchUserData GetNextRewardedHench()
	{
		// Hands out henches first-in first-out, or null when none remain.
		if(myRewardedHenchList.Count == 0)
			return null;
		
		HenchUserData reward = myRewardedHenchList[0];
		myRewardedHenchList.RemoveAt(0);
		
		return reward;
	}
	
	//------------------------------------------------------------------------------------

	public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
	{
		// FN_ID_GET_QUEST finishes a claim only when the stored reward has no level-up. A level-up
		// reward waits for FN_ID_GET_USER, which brings the level-up data before the effect runs.
		if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_QUEST)
		{
			if(myStoredRewardData == null)
				return;
			
			if(myStoredRewardData.IsLevelup() == false)
			{
				UIWindow.CloseNetworkBlock();

				QuestInfo.RewardSetter.RunRewardEffect(OnRewardEffect);
			}
		}
		else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_QUESTREWARD)
		{
			// The reward is stored before the analytics events. Each positive reward amount is
			// reported together with the player's current total for that currency.
			myStoredRewardData = (NetworkComm.QuestReward)param;

			if(myQuestData.RewardCoins > 0)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Home", 
				                                                 new string[]{"Quest_Log_Reward", myQuestData.ID+" Coin"}, 
				                                                 AnalyticsManager.RGACURRENCY.COIN, 
				                                                 myQuestData.RewardCoins.ToString(), 
				                                                 UserDataTable.Singleton.Player.Coins.ToString());
			}
			
			if(myQuestData.RewardGems > 0)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Home", 
				                                                 new string[]{"Quest_Log_Reward", myQuestData.ID+" Gem"}, 
				                                                 AnalyticsManager.RGACURRENCY.DIAMOND, 
				                                                 myQuestData.RewardGems.ToString(), 
				                                                 UserDataTable.Singleton.Player.Gems.ToString());
			}
			
			if(myQuestData.RewardXP > 0)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Home", 
				                                                 new string[]{"Quest_Log_Reward", myQuestData.ID+" XP"}, 
				                                                 AnalyticsManager.RGACURRENCY.XP, 
				                                                 myQuestData.RewardXP.ToString(), 
				                                                 UserDataTable.Singleton.Player.Experience.ToString());
			}
			
			if(string.IsNullOrEmpty(myQuestData.RewardHenchID) == false)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Home", 
				                                                 new string[]{"Quest_Log_Reward", myQuestData.ID+" Hench"}, 
				                                                 AnalyticsManager.RGACURRENCY.NONE, 
				                                                 null, 
				                                                 null);
			}

			// With no reward data the claim ends here: the block closes, quest "1004" still plays
			// the intro, and the window closes.
			if(myStoredRewardData == null)
			{
				ZENTATROLogger.Log("Opened UIQuestReward, but no reward has been received", ZENTATROLogger.LEVEL.WARNING);
				
				UIWindow.CloseNetworkBlock();
				
				if(myQuestData.ID.Equals("1004") == true)
				{
					SystemConfig.PlayIntro();
				}
				
				Close();
				
				return;
			}

			//Show the "Rate this app" popup if you cleared Encounter 101-05
			if(SystemConfig.HasRatedThisApp == false)
			{
				if(EncounterDataTable.Singleton.Find("10105") != null)
				if(EncounterDataTable.Singleton.Find("10105").IsCleared == true)
				{
					if(myQuestData.ID.Equals("1006")
					   || myQuestData.ID.Equals("1009")
					   || myQuestData.ID.Equals("1014"))
					{
						GameServiceManager.Singleton.GameServiceShowRatePopupUI();
					}
				}
			}
		}
		else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_USER)
		{
			myStoredLevelupRewardData = (NetworkComm.LevelupReward)param;
			
			UIWindow.CloseNetworkBlock();
			QuestInfo.RewardSetter.RunRewardEffect(OnRewardEffect);
		}
	}

	//------------------------------------------------------------------------------------
	
	public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.SUCCESS)
	{	
		// Only a failed claim clears the waiting flag. An unknown quest ID shows a notice naming
		// the quest, and confirming it closes the window; any other result shows the reload box.
		if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_QUESTREWARD)
		{
			myIsWaitingNetwork = false;
			
			UIWindow.CloseNetworkBlock();

			if(resultCode == JaltaTo.RESULT_CODE.FAIL_NOTEXISTED_ID)
			{
				string str = string.Format(LocalizeUILabel.Get("77_DESCRIPTION", "MESSAGEBOX"),
				                         myQuestData.ID);

				UIWindow.ShowConfirmMessagebox(str, OnNotExistedID, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
				                               LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
		else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_USER
		        || funcID == JaltaTo.FUNC_ID.FN_ID_GET_QUEST)
		{
			NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
		}
	}
	
	//------------------------------------------------------------------------------------
	
	public void OnRewardEffect()
	{
		// The stored reward is taken and cleared first, so a later FN_ID_GET_QUEST with no new
		// claim returns early.
		NetworkComm.QuestReward rewardData = myStoredRewardData;
		
		myStoredRewardData = null;

		if(myQuestData.ID.Equals("1004") == true)
		{
			SystemConfig.PlayIntro();
		}

		// With henches, the window closes and a level-up reward has the level-up window prepared
		// but not opened here. All henches are queued, and the first is shown in UIHenchInfo and
		// dropped from the queue.
		if(rewardData.RewardHenchs != null &&
		   rewardData.RewardHenchs.Length > 0)
		{
			Close();
			
			if(rewardData.IsLevelup() == true)
			{
				UILevelup uiLevelup = (UILevelup)UIWindow.GetUIWindowWithName("UILevelUp");
				uiLevelup.setUserLevel(UserDataTable.Singleton.Player.Level, UILevelup.FOROPEN.QEUST, myStoredLevelupRewardData);
			}
			
			myRewardedHenchList.AddRange(rewardData.RewardHenchs);

			myQuestData = null;

			UIHenchInfo infoUI = UIWindow.GetUIWindowWithName("UIHenchInfo").GetComponent<UIHenchInfo>();

			infoUI.SetInfo(myRewardedHenchList[0], UIHenchInfo.UIHenchInfoFor.FOR_QUESTREWARD);
			
			UIWindow.GetUIWindowWithName("UIHenchInfo").Open(false);
			
			myRewardedHenchList.RemoveAt(0);
		}
		else
		{
			// Without henches, the next quest for reward is fetched. If there is none, the window
			// closes and a level-up opens the level-up window. Otherwise tutorial, navigation and
			// quest processing run, with quest processing skipped while tutorial quests are open.
			myQuestData = QuestManager.Singleton.GetQuestForReward();
			
			if(myQuestData == null)
			{
				Close();

				if(rewardData.IsLevelup() == true)
				{
					UILevelup uiLevelup = (UILevelup)UIWindow.GetUIWindowWithName("UILevelUp");
					uiLevelup.setUserLevel(UserDataTable.Singleton.Player.Level, UILevelup.FOROPEN.QEUST, myStoredLevelupRewardData);
					uiLevelup.Open(false);

					return;
				}
				
				if(MainTutorialManager.Singleton != null)
				{
					MainTutorialManager.Singleton.ProcessTutorial();
				}
				
				UINavigation.Singleton.UpdateNavigationButtons();
				
				if(MainTutorialManager.Singleton != null &&
				   MainTutorialManager.Singleton.enabled == true &&
				   QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0)
				{
					return;
				}

				QuestManager.ProcessQuest();
			}
			else
			{
				// With another quest waiting, the window stays open and shows it, ready for
				// another claim.
				myIsWaitingNetwork = false;
				QuestInfo.SetInfo(this, myQuestData);
			}
		}
	}
}
