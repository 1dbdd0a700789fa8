/*
 * Runs the daily mission window: lists missions, shows a countdown and a two-goal bonus meter, and
 * sends reward claims to the server. Opening the window through the OnWindowChange hook starts
 * UpdateListGrid. That waits for the mission table to have data, then GenerateDailyMission orders
 * the missions and builds one slot button per mission. Each button name is mapped to its mission
 * in myDailyMissionDictionary. OnButtonClick looks up that name to claim a mission, or claims a
 * bonus step. The server answers through OnSuccessfulCall and OnFailedCall, which redraw the slot
 * and the bonus meter. bonus_1_count, bonus_2_count and dailyMissionList[0] are filled during list
 * building and read by the bonus logic and the click handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JaltaTo;

public class UIDailyMission : UIWindow, NetworkCaller
{
    private UIWindow myWindow;
    private UICompRegister myUIRegister;

    public UIGrid gridDailyReward;
    public GameObject prefabDailyRewardSlot;

    public UILabel labelBonusReward;
    public UISlider sliderBonusReward;
    public UILabel labelBonusInfoTitle;
    public UILabel labelBonusInfo;
	
    private List<DailyMissionData> dailyMissionList;    // 보상이 가능한 것을 앞에 배치했다가 갱신되므로 넣어줌
    private Dictionary<string, DailyMissionData> myDailyMissionDictionary;
    /// <summary>
    /// Bonus-point thresholds for the first and second bonus goals, copied from the first mission
    /// in GenerateDailyMission.
    /// </summary>
    private int bonus_1_count = 0;
    private int bonus_2_count = 0;
    private Vector3 originalDailyMissionGridPosition;

    /// <summary>
    /// The mission whose claim was last sent; the network callbacks use it to redraw its slot.
    /// </summary>
    private DailyMissionData SelectedItem;

    /// <summary>
    /// Remaining seconds taken from the first mission's TimeLimit; lSec counts the ticks since the
    /// list was built.
    /// </summary>
    private long lLeftTime = 0;
    private long lSec;

    public GameObject[] rewardGoal;

    public override void Start()
    {
        base.Start();
        Init();
    }
    
    void OnDestroy()
    {
        
    }

    public override void Update()
    {
        base.Update();

        // Escape is the Android back key here. It acts as the HUD back button only when the HUD
        // and tutorial both allow it; otherwise a notice box is shown.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton == true)
            {
                if (MainTutorialManager.IsOkToUseAndroidBackButton == true)
                {
                    OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));

                }
                else
                {
                    UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
                }

            }

        }
    }

    #region Private Methods
    /// <summary>
    /// The null checks make this safe to repeat: the window-change hook and click delegate are
    /// attached only once.
    /// </summary>
    private void Init()
    {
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
        // World position saved so each rebuild can move the grid back before filling it.
        originalDailyMissionGridPosition = gridDailyReward.transform.position;
    }

    /// <summary>
    /// On close, the countdown stops and slots are removed, so the next open rebuilds from current
    /// table data.
    /// </summary>
    private void UpdateValues(bool isOpening)
    {
        if (isOpening == true)
        {
            // 쿼스트 목록은 위로 정렬됨.
            StartCoroutine(UpdateListGrid());

        }
        else
        {
            CancelInvoke("UpdateLeftTime");
            RemoveAndCleanupUIComp(gridDailyReward.transform);
            gridDailyReward.GetComponent<UIScrollView>().ResetPosition();
        }
    }
    
    private void UpdateLeftTime()
    {
        // When there are no missions, the label keeps its last text.
        if(dailyMissionList.Count > 0)
        {
            // Each tick shows lLeftTime minus the ticks so far and then advances lSec. Example:
            // TimeLimit 3661 gives 1 hour 1 minute on the first tick. The hours part of a span
            // longer than a day drops whole days.
            TimeSpan timeSpan = TimeSpan.FromSeconds(lLeftTime - lSec++);
            GetUILabel("Label_leftTime").text = String.Format("{0:D2} Hours : {1:D2} Mins LEFT", timeSpan.Hours, timeSpan.Minutes);
        }
    }

    /// <summary>
    /// A refresh waits 0.3 s and a first open waits one frame. Both then poll each frame until the
    /// table has missions, so an empty table keeps this coroutine waiting.
    /// </summary>
    IEnumerator UpdateListGrid(bool isReflash = false)
    {
        RemoveAndCleanupUIComp(gridDailyReward.transform);
        if(isReflash == true)
        {
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        while (DailyMissionDataTable.Singleton.GetAll().Count <= 0)
        {
            yield return new WaitForEndOfFrame();
        }
        
        StartCoroutine(GenerateDailyMission(isReflash));

    }
    
    /// <summary>
    /// Orders missions: claimable ones first, unclaimed ones in the middle, collected ones at the
    /// end. It then builds a slot per mission, starts the countdown and releases the network block.
    /// </summary>
    IEnumerator GenerateDailyMission(bool isReflash = false)
    {
        if (myDailyMissionDictionary == null)
        {
            myDailyMissionDictionary = new Dictionary<string, DailyMissionData>();
        }
		
        myDailyMissionDictionary.Clear();
        gridDailyReward.transform.position = originalDailyMissionGridPosition;

        dailyMissionList = DailyMissionDataTable.Singleton.GetAll();
        DailyMissionData temp = null;
		
        // 완료된 보상은 앞으로
        List<DailyMissionData> dailyMissionToBePlacedEnd = new List<DailyMissionData>();
        // Removing at i and reinserting at 0 keeps later indices valid, so no entry is skipped.
        // Claimable entries end up in reverse table order: with A and C claimable, [A, B, C]
        // becomes [C, A, B].
        for (int i = 0; i < dailyMissionList.Count; i++)
        {
            if(dailyMissionList[i].IsCleared == true && dailyMissionList[i].GetReward == false)
            {
                temp = dailyMissionList[i];
                dailyMissionList.RemoveAt(i);
                dailyMissionList.Insert(0, temp);
            }
            else if(dailyMissionList[i].IsCleared == true && dailyMissionList[i].GetReward == true)
            {
                // 완료된 그림이 항상 아래에 있음
                dailyMissionToBePlacedEnd.Add(dailyMissionList[i]);
                dailyMissionList.RemoveAt(i);
                // Steps back because RemoveAt shifted the next mission into slot i.
                i--;
            }
        }
		
        dailyMissionList.AddRange(dailyMissionToBePlacedEnd);
		
        UIDailyMissionSlot slot = null;
        GameObject button = null;

        if(dailyMissionList.Count > 0)
        {
            // The countdown and bonus goals are read from the first mission after sorting; the
            // bonus code assumes they are the same for all missions.
            lLeftTime = dailyMissionList[0].TimeLimit; 
            lSec = 0;
            bonus_1_count = dailyMissionList[0].Goal1BonusPoints;
            bonus_2_count = dailyMissionList[0].Goal2BonusPoints;

            GetUILabel("Label_rewardGoal1").text = dailyMissionList[0].Goal1RewardGems.ToString();
            GetUILabel("Label_rewardGoal2").text = dailyMissionList[0].Goal2RewardGems.ToString();
            
            float rewardGoalPosX = rewardGoal[1].transform.localPosition.x;
            // Places the first goal marker proportionally along the bar, whose second marker marks
            // the full goal. Example: goals 50 and 100 with the second marker at x 200 put the
            // first marker at x 100.
            float fGoal1PosX = (dailyMissionList[0].Goal1BonusPoints * rewardGoalPosX) / dailyMissionList[0].Goal2BonusPoints;
            rewardGoal[0].transform.localPosition = new Vector3(fGoal1PosX, rewardGoal[0].transform.localPosition.y, rewardGoal[0].transform.localPosition.z);

            SetBonusReward();
        }
        
        for (int i = 0; i < dailyMissionList.Count; i++)
        {
            button = Instantiate(prefabDailyRewardSlot) as GameObject;
            button.name = string.Format("dailyMission{0}", i + 1);
            button.transform.parent = gridDailyReward.transform;
            // Slots start at the grid's absolute local y; Reposition lays them out afterwards.
            button.transform.localPosition = new Vector3(0, Math.Abs(gridDailyReward.transform.localPosition.y), 0);
            button.transform.localScale = Vector3.one;

            slot = button.GetComponent<UIDailyMissionSlot>();
            slot.SetInfo(dailyMissionList[i]);
            // SetButton names the button "button_dailyMission{i}", and that name is the dictionary
            // key OnButtonClick looks up.
            slot.SetButton(i);
            myUIRegister.RegisterUIButton(slot.button);
            myDailyMissionDictionary[slot.button.gameObject.name] = dailyMissionList[i];
            // On refresh, slots are laid out one per frame so the list visibly fills in.
            if(isReflash == true)
            {
                yield return new WaitForEndOfFrame();
                gridDailyReward.Reposition();
            }
        }

        gridDailyReward.Reposition();
        gridDailyReward.GetComponent<UIScrollView>().ResetPosition();
        // A refresh while open restarts the countdown rather than adding a second one.
        CancelInvoke("UpdateLeftTime");
        InvokeRepeating("UpdateLeftTime", 1f, 1f);

        // Releases the block opened by the claim that led to this refresh.
        CloseNetworkBlock();
        yield break;
    }

    /// <summary>
    /// Picks one of four states from the player's bonus points. Both bonuses collected shows
    /// "complete". At or above goal 2, the claim button shows for the first uncollected goal. At or
    /// above goal 1, the button shows only if reward 1 is uncollected, otherwise progress toward
    /// goal 2. Below goal 1 shows progress toward goal 1.
    /// </summary>
    private void SetBonusReward()
    {
        if(UserDataTable.Singleton.Player.GotBonusReward1 == true && UserDataTable.Singleton.Player.GotBonusReward2 == true)
        {
            ShowParentObject(labelBonusInfo.gameObject, true);
            ShowParentObject(GetUIButton("Button_BonusInfo").gameObject, false);

            labelBonusInfoTitle.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_GOAL2", "UI_LABEL");
            labelBonusInfo.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_COMPLETE", "UI_LABEL");
        }
        else if (UserDataTable.Singleton.Player.DailyBonusPoints >= bonus_2_count)
        {
            ShowParentObject(labelBonusInfo.gameObject, false);
            ShowParentObject(GetUIButton("Button_BonusInfo").gameObject, true);

            if (UserDataTable.Singleton.Player.GotBonusReward1 == false)
            {
                labelBonusInfoTitle.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_GOAL1", "UI_LABEL");
            }
            else if (UserDataTable.Singleton.Player.GotBonusReward2 == false)
            {
                labelBonusInfoTitle.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_GOAL2", "UI_LABEL");
            }
        }
        else if (UserDataTable.Singleton.Player.DailyBonusPoints >= bonus_1_count)
        {
            if(UserDataTable.Singleton.Player.GotBonusReward1 == false)
            {
                labelBonusInfoTitle.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_GOAL1", "UI_LABEL");
                ShowParentObject(labelBonusInfo.gameObject, false);
                ShowParentObject(GetUIButton("Button_BonusInfo").gameObject, true);
            }
            else
            {
                labelBonusInfoTitle.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_GOAL2", "UI_LABEL");
                labelBonusInfo.text = string.Format("{0} / {1}", UserDataTable.Singleton.Player.DailyBonusPoints, bonus_2_count);
                ShowParentObject(labelBonusInfo.gameObject, true);
                ShowParentObject(GetUIButton("Button_BonusInfo").gameObject, false);
            }
        }
        else
        {
            labelBonusInfoTitle.text = LocalizeUILabel.Get("LABEL_DAILYMISSION_GOAL1", "UI_LABEL");
            labelBonusInfo.text = string.Format("{0} / {1}", UserDataTable.Singleton.Player.DailyBonusPoints, bonus_1_count);
            ShowParentObject(labelBonusInfo.gameObject, true);
            ShowParentObject(GetUIButton("Button_BonusInfo").gameObject, false);
        }

        // Fill is relative to goal 2: 30 points against a goal of 100 gives 0.3. It reads
        // dailyMissionList[0], so it needs a built list.
        sliderBonusReward.value = (float)(UserDataTable.Singleton.Player.DailyBonusPoints) / dailyMissionList[0].Goal2BonusPoints;
    }

    /// <summary>
    /// Redraws only the first grid slot whose ID matches SelectedItem, from that mission's current
    /// flags.
    /// </summary>
    private void UpdateSlot()
    {
        UIDailyMissionSlot slot = null;
        for (int j = 0; j < gridDailyReward.transform.childCount; j++)
        {
            slot = gridDailyReward.transform.GetChild(j).gameObject.GetComponent<UIDailyMissionSlot>();

            if (slot.ID.Equals(SelectedItem.ID))
            {
                slot.SetInfo(SelectedItem);
                break;
            }
        }
    }
	
    private void OnButtonClick(UIButton button)
    {
        // Clicks are ignored while this window is closed or the store is on top.
        if (myWindow.IsOpened == false ||
             UIStore.GetUIStore().IsOpened == true)
            return;
		
        if(myDailyMissionDictionary != null && myDailyMissionDictionary.ContainsKey(button.name) == true)
        {
            SelectedItem = myDailyMissionDictionary[button.name];
			
            // Only a cleared, uncollected mission sends a claim; other mission buttons do nothing.
            if(SelectedItem.IsCleared == true
                && SelectedItem.GetReward == false)
            {
                OpenNetworkBlock();
                ClientNetwork.GET_DAILYMISSION_REWARD(this, SelectedItem);
            }
        }
        else if(GetUIButton("Button_BonusInfo") == button)
        {
            int rewardStep = 0;

            // Goal 2 is checked first, so with enough points for both and neither claimed, step 2
            // is requested before step 1.
            if (UserDataTable.Singleton.Player.DailyBonusPoints >= bonus_2_count && UserDataTable.Singleton.Player.GotBonusReward2 == false)
            {
                rewardStep = 2;
            }
            else if (UserDataTable.Singleton.Player.DailyBonusPoints >= bonus_1_count && UserDataTable.Singleton.Player.GotBonusReward1 == false)
            {
                rewardStep = 1;
            }
            else
            {
                rewardStep = 0;
            }
            
            if (rewardStep > 0)
            {
                OpenNetworkBlock();
                ClientNetwork.GET_BONUS_REWARD(this, rewardStep);
                
                if(rewardStep == 1)
                {
                    // The last value is the gem balance the claim is expected to produce: current
                    // gems plus the goal's reward.
                    AnalyticsManager.Singleton.TrackEventForReliance("Daily_Quest_Bonus_Reward", new string[] { "Bonus_Goal_Reward1" },
                                                                            AnalyticsManager.RGACURRENCY.DIAMOND, dailyMissionList[0].Goal1RewardGems.ToString(),
                                                                            (UserDataTable.Singleton.Player.Gems + dailyMissionList[0].Goal1RewardGems).ToString());
                }
                else if (rewardStep == 2)
                {
                    AnalyticsManager.Singleton.TrackEventForReliance("Daily_Quest_Bonus_Reward", new string[] { "Bonus_Goal_Reward2" },
                                                                            AnalyticsManager.RGACURRENCY.DIAMOND, dailyMissionList[0].Goal2RewardGems.ToString(),
                                                                            (UserDataTable.Singleton.Player.Gems + dailyMissionList[0].Goal2RewardGems).ToString());
                }
            }
        }
        else if (button == UIHUD.GetUI_HUDMain().GetUIButton("button_back"))
        {
            Close();

            // Restores the HUD buttons for whichever screen lies under this window.
            if (UINavigation.Singleton.IsOpened == true)
            {
                if (UINavigation.Singleton.ShowingTownMenu == true)
                {
                    UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
                }
                else
                {
                    UIHUD.GetUI_HUDMain().ShowButtons(true, false, true);
                }
            }
            else
            {
                UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
            }

            return;
        }

    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Responses dispatch on funcID. A mission claim redraws the slot and bonus meter and logs one
    /// analytics event per positive currency. A daily mission fetch rebuilds the list. A bonus
    /// claim redraws the meter.
    /// </summary>
    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
        if (funcID == FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD)
        {
            if (param == null)
            {
                // A null result returns before the network block is closed.
                return;
            }

            CloseNetworkBlock();
            UpdateSlot();
            SetBonusReward();
            // The slot and meter are redrawn before this cast, so they update even when the result
            // is of another type.
            NetworkComm.QuestReward result = param as NetworkComm.QuestReward;

            if (result == null)
            {
                return;
            }
            
            if(result.RewardCoin > 0)
            {
                AnalyticsManager.Singleton.TrackEventForReliance("Daily_Quest", new string[] { result.ID, "Bonus Points", result.RewardBonusPoint.ToString()},
                                                                        AnalyticsManager.RGACURRENCY.COIN, result.RewardCoin.ToString(),
                                                                        UserDataTable.Singleton.Player.Coins.ToString());
            }

            if (result.RewardGem > 0)
            {
                AnalyticsManager.Singleton.TrackEventForReliance("Daily_Quest", new string[] { result.ID, "Bonus Points", result.RewardBonusPoint.ToString()},
                                                                        AnalyticsManager.RGACURRENCY.DIAMOND, result.RewardGem.ToString(),
                                                                        UserDataTable.Singleton.Player.Gems.ToString());
            }
        }
        else if (funcID == FUNC_ID.FN_ID_GET_DAILYMISSION)
        {
            // The rebuild closes the network block once its slots are built.
            StartCoroutine(UpdateListGrid(true));
        }
        else if (funcID == FUNC_ID.FN_ID_GET_BONUS_REWARD)
        {
            if (param == null)
            {
                return;
            }
            
            CloseNetworkBlock();
            SetBonusReward();
        }
    }

    /// <summary>
    /// Failures show a reload box that carries the result code and, for a missing ID, the ID
    /// involved. An already-handled claim instead just redraws the current state.
    /// </summary>
    public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = default(RESULT_CODE))
    {
        if (funcID == FUNC_ID.FN_ID_GET_DAILYMISSION)
        {
            if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + SystemConfig.ID_PLAYER);
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
        else if (funcID == FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD)
        {
            if (resultCode == RESULT_CODE.FAIL_ALREADY_HANDLED)
            {
                // The claim was already processed, so the slot is redrawn without an error box.
                CloseNetworkBlock();
                UpdateSlot();
            }
            else if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + SelectedItem.ID);
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
        else if (funcID == FUNC_ID.FN_ID_GET_BONUS_REWARD)
        {
            if (resultCode == RESULT_CODE.FAIL_ALREADY_HANDLED)
            {
                CloseNetworkBlock();
                SetBonusReward();
            }
            else if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
            {
                // For a bonus claim the context is the validity date of the first mission in the
                // table.
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for " + DailyMissionDataTable.Singleton.GetAll()[0].ValidDateString);
            }
            else
            {
                NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
            }
        }
    }

    /// <summary>
    /// Opening the window by name raises OnWindowChange, which starts the list build. The HUD then
    /// shows buttons based on whether navigation is open, and any quest arrow window is closed.
    /// </summary>
    public static void OpenUIForDailyMission()
    {
        UIWindow ui = GetUIWindowWithName("UIDailyMission");
        ui.Open(true);
        if (UINavigation.Singleton.IsOpened == true)
        {
            UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
        }
        else
        {
            UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
        }

        if (GetUIWindowWithName("UIQuestArrow") != null)
        {
            GetUIWindowWithName("UIQuestArrow").Close();
        }
    }
    #endregion

    #region Networking Response Callback Methods
    private bool myIsWaitingNetwork = false;
    #endregion
}
