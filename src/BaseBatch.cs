/*
 * Runs the battle intro and the post-battle result sequence as small scene objects derived from
 * BaseEventScene, which a shared ResultManager switches between through SetStartScene and
 * SetResultScene. Each scene's PlayContent coroutine first stores the manager, then opens or
 * closes the manager's windows and polls their IsOpened or animation flags. OnButtonClick reacts
 * to taps on those windows and picks the next scene. The second result scene shows quest or PvP
 * rewards, the third shows stage clear, rewards and level-up and builds the reward lists, the
 * reward animation scene walks those lists, and the fourth ends the sequence. The scenes share
 * state only through manager fields such as the reward arrays, their indices and rewardKind.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows one reward at a time from the manager's reward arrays: a box animation first, then the
/// hench or formula it holds.
/// </summary>
public class ResultRewardAniScene : BaseEventScene 
{
    public ResultRewardAniScene() : base()
    {

    }

    /// <summary>
    /// Opens the box window and polls it every 0.1 s, first until it reports open and then until
    /// its animation ends. The chosen reward then opens: the hench at myRewardHenchIndex when
    /// rewardKind is HENCHBOX, or the formula at myRewardMixingIndex when it is FORMULA. rewardKind
    /// and the box item info must already be set by whoever entered this scene.
    /// </summary>
    public override IEnumerator PlayContent(ResultManager resultManager)
    {
        manager = resultManager;

        manager.WindowBoxAni.Open(false);
        while (!manager.WindowBoxAni.IsOpened)
            yield return new WaitForSeconds(0.1f);

        // The loop also ends if the window closes before the animation finishes; the next check
        // tells those two exits apart.
        while (manager.WindowBoxAni.IsOpened && !manager.WindowBoxAni.IsAnimationEnd)
            yield return new WaitForSeconds(0.1f);

        // If the box closed early, the coroutine stops here and no reward window is opened.
        if (!manager.WindowBoxAni.IsOpened)
            yield break;
        
        manager.WindowBoxAni.Close();
        MasterAudio.PlaySound("Hench_reward_2");
        // If rewardKind is neither HENCHBOX nor FORMULA, the box is closed and the sound plays,
        // but nothing else opens.
        if (manager.rewardKind == ResultManager.REWARD_KIND.HENCHBOX)
        {
            manager.WindowRewardHench.SetInfo(manager.myRewardHenchs[manager.myRewardHenchIndex].henchUserData, UIHenchInfo.UIHenchInfoFor.FOR_REWARD);
            manager.WindowRewardHench.Open(true);
        }
        else if (manager.rewardKind == ResultManager.REWARD_KIND.FORMULA)
        {
            manager.WindowResultScroll.setInfo(
                manager.myRewardMixDatas[manager.myRewardMixingIndex].mixingData.TargetHenchID, 
                manager.myRewardMixDatas[manager.myRewardMixingIndex].mixingData.MixedHenchID,
                manager.myRewardMixDatas[manager.myRewardMixingIndex].mixingData.ResultHenchID, 
                UIResultScroll.UIHenchInfoFor.NONE);
            manager.WindowResultScroll.Open(true);
        }
    }

    /// <summary>
    /// Advances through all hench rewards first, then all formula rewards, then moves to
    /// RESULT_FOURTH. For example, with 2 henchs and 1 formula: tap 1 moves to hench index 1, tap 2
    /// moves the hench index to 2 and starts the formula, and the tap on the scroll moves the
    /// mixing index to 1, which leads to RESULT_FOURTH.
    /// </summary>
    public override void OnButtonClick(UIButton button)
    {
        if (manager.WindowRewardHench.GetUIButton("button_detectFullscreenPress") == button)
        {
            // The index is advanced before the bounds check, so once the list is done it ends
            // equal to myRewardHenchs.Length.
            manager.myRewardHenchIndex++;
            if (manager.myRewardHenchIndex >= manager.myRewardHenchs.Length)
            {
                // With no formulas, the hench window is left open here; the fourth scene closes it
                // on its invite and world boss paths.
                if (manager.myRewardMixDatas.Length <= 0)
                {
                    manager.SetResultScene(ResultManager.RESULTSCENEKIND.RESULT_FOURTH);
                }
                else
                {
                    manager.WindowRewardHench.Close();

                    // rewardKind and the box item info are set before RESULT_ANIMATION so that
                    // PlayContent opens the formula window. myRewardMixingIndex is still the 0
                    // that the third scene set.
                    manager.rewardKind = ResultManager.REWARD_KIND.FORMULA;
					manager.WindowBoxAni.setItemInfo(manager.myRewardMixDatas[manager.myRewardMixingIndex].rewardKind);				
                    manager.SetResultScene(ResultManager.RESULTSCENEKIND.RESULT_ANIMATION);
                }
            }
            else
            {
                manager.WindowRewardHench.Close();
                
                // Same hand-off as the formula case, but for the next hench, whose rewardKind
                // picks the box look.
                manager.rewardKind = ResultManager.REWARD_KIND.HENCHBOX;
                manager.WindowBoxAni.setItemInfo(manager.myRewardHenchs[manager.myRewardHenchIndex].rewardKind);
                manager.SetResultScene(ResultManager.RESULTSCENEKIND.RESULT_ANIMATION);
            }
        }
        else if (manager.WindowResultScroll.GetUIButton("button_detectFullscreenPress") == button)
        {
            // The mixing index is advanced first; reaching myRewardMixDatas.Length ends the reward
            // walk.
            manager.myRewardMixingIndex++;
            if (manager.myRewardMixingIndex >= manager.myRewardMixDatas.Length)
            {
                manager.SetResultScene(ResultManager.RESULTSCENEKIND.RESULT_FOURTH);
            }
            else
            {
                // For later formulas, the next formula's IDs go straight into the scroll window.
                // The scroll and box windows are then passed to UIWindow.SwitchWindows, rather
                // than re-entering RESULT_ANIMATION through SetResultScene.
                manager.WindowResultScroll.Close();
                               
                manager.rewardKind = ResultManager.REWARD_KIND.FORMULA;
                manager.WindowResultScroll.setInfo(
                    manager.myRewardMixDatas[manager.myRewardMixingIndex].mixingData.TargetHenchID, 
                    manager.myRewardMixDatas[manager.myRewardMixingIndex].mixingData.MixedHenchID, 
                    manager.myRewardMixDatas[manager.myRewardMixingIndex].mixingData.ResultHenchID, 
                    UIResultScroll.UIHenchInfoFor.NONE);
                
                UIWindow.SwitchWindows(manager.WindowResultScroll, manager.WindowBoxAni);
            }
        }
    }
}

/// <summary>
/// Shows the first reward screen after a battle: the quest reward window for PVE and SPECIAL, or
/// the PvP reward window for PVP.
/// </summary>
public class ResultSecondScene : BaseEventScene 
{
    public ResultSecondScene() : base()
    {

    }

    /// <summary>
    /// Waits, polling every 0.1 s, until the result window has closed, then branches on play mode.
    /// </summary>
    public override IEnumerator PlayContent(ResultManager resultManager)
    {
        manager = resultManager;

        manager.WindowResult.Close();
        
        while (manager.WindowResult.IsOpened)
            yield return new WaitForSeconds(0.1f);

        // 서버에서 보상 계산이 되지 않았을 수 있으니 (귀환버튼으로 퀘스트를 마친 경우 등)
        manager.IsWaitingNetwork = false;

        // rewardEQ is the server's report of the encounter quest being cleared; myEQ is the
        // manager's own flag. Only when both are true does the quest window open in its cleared
        // state. When neither is true, it opens in its not-cleared state. In the two mismatched
        // cases, the quest data is dropped and the window is skipped.
        if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE || 
            TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
        {
            bool rewardEQ = manager.myRewardData.IsEQCleared;
            bool myEQ = manager.myEQ;
            
            NetworkComm.EncounterReward reward = manager.myRewardData;
            if (!rewardEQ && myEQ)
            {
                // Calls OnButtonClick directly with the window's OK button, so the reward labels
                // are filled and the flow goes on to RESULT_THIRD without showing the quest
                // window. The IsWaitingNetwork guard passes because the flag was just cleared.
                manager.myEQuestData = null;
                
                OnButtonClick(manager.WindowQuestReward.GetUIButton("Button_ok"));
            }
            else if (rewardEQ && myEQ)
            {
                // The quest entry is looked up by the reward's ID so the window can show the quest
                // that was cleared.
                manager.WindowQuestReward.EQuestDataForReward = EncounterQuestDataTable.Singleton.Find(reward.ID);
                manager.WindowQuestReward.setRewardResult(true);
                manager.WindowQuestReward.Open(false);
            }
            else if (!rewardEQ && !myEQ)
            {
                manager.myEQuestData = null;
                manager.WindowQuestReward.EQuestDataForReward = EncounterQuestDataTable.Singleton.Find(reward.ID);
                manager.WindowQuestReward.setRewardResult(false);
                manager.WindowQuestReward.Open(false);
            }
            else
            {
                manager.myEQuestData = null;
                
                OnButtonClick(manager.WindowQuestReward.GetUIButton("Button_ok"));
            }
        }
        else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVP)
        {
            // After opening the PvP reward window, the player's weekly challenge points are sent
            // as a score; the result is only logged by CallBackFacebookScore.
            manager.windowPvpReward.setReward(manager.myPVPRewardData);
            manager.windowPvpReward.Open(false);
            M3FacebookComm.Singleton.CallFacebookScore(UserDataTable.Singleton.Player.WeeklyChallengePoint, CallBackFacebookScore);
        }
    }

    /// <summary>
    /// Handles the OK tap on the quest reward window (PVE and SPECIAL) and the Tap buttons on the
    /// PvP reward and level-up windows (PVP).
    /// </summary>
    public override void OnButtonClick(UIButton button)
    {
        if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE || 
            TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
        {
            if (manager.WindowQuestReward.GetUIButton("Button_ok") == button)
            {
                if (manager.IsWaitingNetwork) // 네트워크 응답이 없으면 ok버튼 못누르게. 에러팝업 혹은 서버에서 응답이 올때까지.
                    return;

                manager.WindowQuestReward.Close();

                // Gold shown is StageRewardCoin plus RewardCoin, plus EQRewardCoin only when the
                // quest was cleared. For example, 100 + 20 + 50 gives "170", or "120" when the
                // quest was not cleared.
                manager.WindowReward.GetUILabel("Label_gold_reward").text = string.Empty + (manager.myRewardData.StageRewardCoin + manager.myRewardData.RewardCoin + (manager.myRewardData.IsEQCleared ? manager.myRewardData.EQRewardCoin : 0));
                // Unlike gold, EQRewardExp is always added here, whatever IsEQCleared says. For
                // example, 30 + 10 gives the label "+40xp".
                int reward_exp = manager.myRewardData.StageRewardExp + manager.myRewardData.EQRewardExp;
                manager.WindowReward.GetUILabel("Label_exp_reward").text = "+" + reward_exp + "xp";
                manager.WindowReward.GetUILabel("label_user_xp").text = string.Empty + UserDataTable.Singleton.Player.Experience + "xp";
                // The fill is the player's experience within the current level divided by that
                // level's span, both counted from zero.
                manager.WindowReward.GetUIProgressbar("progressbar_userlevel").value = (float)UserDataTable.Singleton.Player.ExperienceStartFromZero / (float)UserDataTable.Singleton.Player.EndExperienceStartFromZero;
                manager.WindowReward.GetUILabel("label_user_level").text = "Lv" + UserDataTable.Singleton.Player.Level;

                // The remaining code in this block only builds analytics events and differs by
                // mode; the label filling above is shared by both modes.
                if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
                {
					// Builds "first_second" from the team's first two hench IDs. If only the
					// second exists, the result is "_second", because concatenating null gives an
					// empty string. It stays null when the team table singleton is missing.
					string henchId = null;
                    if (HenchTeamDataTable.Singleton != null)
                    {
                        if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
                            henchId = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
                        if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
                            henchId += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
                    }

                    // The gold amount is read back from the label just written, so Convert.ToInt32
                    // parses the digits built above. wallet is then the current coins plus that
                    // reward.
                    string goldRewardText = manager.WindowReward.GetUILabel("Label_gold_reward").text;
                    int wallet = UserDataTable.Singleton.Player.Coins + Convert.ToInt32(goldRewardText);
                    string bonusGoal = string.Empty;
                    // bonusGoal is "Bonus_Goal_C" when both flags agree on cleared and
                    // "Bonus_Goal_NC" when both agree on not cleared. It stays empty in the
                    // mismatched cases.
                    if (manager.myRewardData.IsEQCleared && manager.myEQ)
                        bonusGoal = "Bonus_Goal_C";
                    else if (!manager.myRewardData.IsEQCleared && !manager.myEQ)
                        bonusGoal = "Bonus_Goal_NC";

					// The same Stage_Clear event is sent twice with identical parameters, once for
					// XP (amount and new total) and once for coins (amount and wallet).
					AnalyticsManager.Singleton.TrackEventForReliance("Stage_Clear", 
						new string[] { EncounterDataTable.Singleton.SubzoneToPlay.ID, 
							UIOptions.AVATAR_SPRITENAME, henchId, 
							"Won", TurnManager.Singleton.PuzzleManager.PuzzleEncount.TotalUsedSkill.ToString(),
							bonusGoal }
						, AnalyticsManager.RGACURRENCY.XP, reward_exp.ToString(), UserDataTable.Singleton.Player.Experience.ToString());
					AnalyticsManager.Singleton.TrackEventForReliance("Stage_Clear", 
						new string[] { EncounterDataTable.Singleton.SubzoneToPlay.ID, UIOptions.AVATAR_SPRITENAME, 
							henchId, "Won", TurnManager.Singleton.PuzzleManager.PuzzleEncount.TotalUsedSkill.ToString(),
							bonusGoal }
						, AnalyticsManager.RGACURRENCY.COIN, goldRewardText, wallet.ToString());
                }
                else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
                {
					// The team comes from the team-change window's selection, not from the current
					// team data as in PVE; the ID string is built the same way.
					string henchId = null;
					if (TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam != null) {
						if (TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam.GetMember(0) != null)
							henchId = TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam.GetMember(0).HenchID;
						if (TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam.GetMember(1) != null)
							henchId += string.Format("_{0}", TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam.GetMember(1).HenchID);
					}

					int zoneID = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID;
					string stageID = string.Format("{0}", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.StageID);
					string name = string.Empty;
					// formationNum is the selected team's 1-based position in the team list. A
					// team not found gives IndexOf −1, so it becomes "0".
					string formationNum = (HenchTeamDataTable.Singleton.GetAll().IndexOf(TurnManager.Singleton.ManagerResult.windowTeamChange.GetSelectedHenchTeam) + 1).ToString();
					// Zones up to 7 and zone 8 use different event names. Any zone above 8 leaves
					// the name empty.
					if (zoneID <= 7)
						name = "Evolution_Fight_Result";
					else if (zoneID == 8)
						name = "Special_Event_Fight_Result";
					
                    string goldRewardText = manager.WindowReward.GetUILabel("Label_gold_reward").text;
                    int wallet = UserDataTable.Singleton.Player.Coins + Convert.ToInt32(goldRewardText);
                    AnalyticsManager.Singleton.TrackEventForReliance(name,
                        new string[] { stageID, formationNum,
                    		UIOptions.AVATAR_SPRITENAME, henchId, 
                            "Won" }
                        , AnalyticsManager.RGACURRENCY.XP, reward_exp.ToString(), UserDataTable.Singleton.Player.Experience.ToString());
					AnalyticsManager.Singleton.TrackEventForReliance(name,
                        new string[] { stageID, formationNum, UIOptions.AVATAR_SPRITENAME,
							henchId, "Won" }
                        , AnalyticsManager.RGACURRENCY.COIN, goldRewardText, wallet.ToString());
                }


                // exp pvp 차감되서 현재 exp 로 다시 설정
                int expPVP = UserDataTable.Singleton.Player.Experience;

                // Submits the player's current total experience to the leaderboard.
                GameServiceManager.Singleton.GameServiceSubmitScoreOnLeaderboard(expPVP);
                MasterAudio.PlaySound("Win"); 

                // RESULT_THIRD is reached only from the OK button, including the direct call made
                // by PlayContent.
                manager.SetResultScene(ResultManager.RESULTSCENEKIND.RESULT_THIRD);
            }
        }
        else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVP)
        {
            // After the PvP reward, the level-up window opens only if the reward reports a PvP
            // level-up; otherwise the "load" scene is loaded at once.
            if (manager.windowPvpReward.GetUIButton("Button_Tap") == button)
            {
                manager.windowPvpReward.Close();

                bool bLevelUp = manager.myPVPRewardData.IsPVPLevelup();
                if (bLevelUp)
                {
                    manager.windowPvpLevelUp.setUserLevel(UserDataTable.Singleton.Player.PVPLevel, UILevelup.FOROPEN.PVP, manager.levelupReward);
                    manager.windowPvpLevelUp.Open(false);
                }
                else
                {
                    SceneLoader.Singleton.LoadScene("load", false);
                }
            }
            else if (manager.windowPvpLevelUp.GetUIButton("Button_Tap") == button)
            {
                // Tapping the PvP level-up window always leaves the result flow by loading "load".
                SceneLoader.Singleton.LoadScene("load", false);
            }
        }
    }

    /// <summary>
    /// Logs any error text from the score call at error level and returns; otherwise logs success.
    /// </summary>
    private void CallBackFacebookScore(FBResult result)
    {
        if(!string.IsNullOrEmpty(result.Error))
        {
            ZENTATROLogger.Log("Error Facebook Score : " + result.Error, ZENTATROLogger.LEVEL.ERROR);
            return;
        }
        ZENTATROLogger.Log("Success Facebook Score");
    }

}

/// <summary>
/// Shows the stage-clear banner and the reward window, an optional level-up window, and then builds
/// the reward lists that the reward animation scene walks.
/// </summary>
public class ResultThirdScene : BaseEventScene 
{
    /// <summary>
    /// Set once the level-up window has been shown, so the next tap goes on to the rewards instead
    /// of reopening it.
    /// </summary>
    private bool IsLevelupWindowOpened;

    /// <summary>
    /// True when the level recorded before the reward is below the player's current level; computed
    /// at the start of PlayContent.
    /// </summary>
    private bool IsLevelUp;

    public ResultThirdScene() : base()
    {
    }

    /// <summary>
    /// Opens the stage-clear window, waits until it is open, holds it for one second, then swaps it
    /// for the reward window and waits until that one is open.
    /// </summary>
    public override IEnumerator PlayContent(ResultManager resultManager)
    {
        manager = resultManager;
        IsLevelUp = manager.myRewardData.LevelBeforeReward < UserDataTable.Singleton.Player.Level;

        manager.StageClear.Open(false);

        while (!manager.StageClear.IsOpened)
            yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(1f);

        manager.StageClear.Close();
        manager.WindowReward.Open(false);
        while (!manager.WindowReward.IsOpened)
            yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Both the reward window's and the level-up window's Tap buttons lead here. With a level-up,
    /// the first tap only shows the level-up window and the second builds the rewards. Nothing
    /// happens when myIsForWin is false.
    /// </summary>
    public override void OnButtonClick(UIButton button)
    {
        if (manager.windowLevelup.GetUIButton("Button_Tap") == button ||
            manager.WindowReward.GetUIButton("Button_Tap") == button)
        {
            if (IsLevelUp && IsLevelupWindowOpened == false)
            {
                manager.WindowReward.Close();
                IsLevelupWindowOpened = true;
                manager.windowLevelup.setUserLevel(UserDataTable.Singleton.Player.Level, UILevelup.FOROPEN.PVE, manager.levelupReward);
                manager.windowLevelup.Open(false);
                MasterAudio.PlaySound("Levelup");
                return;
            }

            if (manager.myIsForWin)
            {
                // Stage hench rewards are added first, tagged PUZZLE, and then quest hench
                // rewards, tagged EQ. This order is the order in which they are shown.
                List<ResultManager.HenchDataForReward> henchDatas = new List<ResultManager.HenchDataForReward>();

                if (manager.myRewardData.StageRewardHenchs != null && manager.myRewardData.StageRewardHenchs.Length > 0)
                {
                    for (int i = 0; i < manager.myRewardData.StageRewardHenchs.Length; ++i)
                    {
                        if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
                        {
							AnalyticsManager.Singleton.TrackEventForReliance("Loot", 
								new string[] { manager.myRewardData.StageRewardHenchs[i].HenchID, EncounterDataTable.Singleton.SubzoneToPlay.ID },
								AnalyticsManager.RGACURRENCY.NONE);
						}
						else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL) 
						{
							// Zones up to 7 and zone 8 use different event names; any zone above 8
							// sends an empty name.
							int zoneID = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID;
							string stageID = string.Format("{0}", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.StageID);
							string name = string.Empty;
							if (zoneID <= 7)
								name = "Evolution_puzzle_Reward";
							else if (zoneID == 8)
								name = "Special_Event_Puzzle_Reward";
							AnalyticsManager.Singleton.TrackEventForReliance(name,
								new string[] { manager.myRewardData.StageRewardHenchs[i].HenchID, 
									SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID },
								AnalyticsManager.RGACURRENCY.NONE);
						}

                        henchDatas.Add(new ResultManager.HenchDataForReward(manager.myRewardData.StageRewardHenchs[i], UIPuzzleRewardBoxAni.ITEMKIND.PUZZLE));
                    }
                }
                // Quest hench rewards count only when the server reports the quest cleared. Quest
                // formulas below have no such check.
                if (manager.myRewardData.IsEQCleared && manager.myRewardData.EQRewardHenchs != null && manager.myRewardData.EQRewardHenchs.Length > 0)
                {
                    for (int i = 0; i < manager.myRewardData.EQRewardHenchs.Length; ++i)
                    {
                        if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
                        {
							AnalyticsManager.Singleton.TrackEventForReliance("PuzzleReward", 
								new string[] { manager.myRewardData.EQRewardHenchs[i].HenchID, EncounterDataTable.Singleton.SubzoneToPlay.ID },
								AnalyticsManager.RGACURRENCY.NONE);
                        }
                        henchDatas.Add(new ResultManager.HenchDataForReward(manager.myRewardData.EQRewardHenchs[i], UIPuzzleRewardBoxAni.ITEMKIND.EQ));
                    }
                }

                List<ResultManager.MixingDataForReward> mixingDatas = new List<ResultManager.MixingDataForReward>();
                if (string.IsNullOrEmpty(manager.myRewardData.StageRewardFormulaId) == false)
                {
                    // subzoneId prefers the regular subzone, falls back to the special one, and is
                    // empty if neither is set.
                    HenchMixingData mixingData = HenchMixingDataTable.Singleton.Find(manager.myRewardData.StageRewardFormulaId);
					string subzoneId = string.Empty;
					if (EncounterDataTable.Singleton.SubzoneToPlay != null) {
						subzoneId = EncounterDataTable.Singleton.SubzoneToPlay.ID;
					} else if (SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay != null) {
						subzoneId = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID;
					}
					
                    AnalyticsManager.Singleton.TrackEventForReliance("Loot",
                        new string[] { mixingData.ID, subzoneId },
                        AnalyticsManager.RGACURRENCY.NONE);
					
					mixingDatas.Add(new ResultManager.MixingDataForReward(mixingData, UIPuzzleRewardBoxAni.ITEMKIND.PUZZLE));
				
                }
                if (string.IsNullOrEmpty(manager.myRewardData.EQRewardFormulaId) == false)
                {
                    HenchMixingData mixingData = HenchMixingDataTable.Singleton.Find(manager.myRewardData.EQRewardFormulaId);
					string subzoneId = string.Empty;
					if (EncounterDataTable.Singleton.SubzoneToPlay != null) {
						subzoneId = EncounterDataTable.Singleton.SubzoneToPlay.ID;
					} else if (SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay != null) {
						subzoneId = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID;
					}
                    AnalyticsManager.Singleton.TrackEventForReliance("PuzzleReward", 
                    		new string[] { mixingData.ID, subzoneId },
                    		AnalyticsManager.RGACURRENCY.NONE);
                    mixingDatas.Add(new ResultManager.MixingDataForReward(mixingData, UIPuzzleRewardBoxAni.ITEMKIND.EQ));
                }

                // With no henchs and no formulas, the reward animation is skipped and the flow
                // goes straight to RESULT_FOURTH.
                if (henchDatas.Count <= 0 && mixingDatas.Count <= 0)
                {
                    manager.SetResultScene(ResultManager.RESULTSCENEKIND.RESULT_FOURTH);
                }
                else
                {
                    manager.myRewardHenchs = henchDatas.ToArray();
                    manager.myRewardMixDatas = mixingDatas.ToArray();


                    // Each index is reset to 0 only when its array has entries; an empty array
                    // leaves its index unchanged.
                    if (manager.myRewardHenchs.Length > 0)
                        manager.myRewardHenchIndex = 0;

                    if (manager.myRewardMixDatas.Length > 0)
                        manager.myRewardMixingIndex = 0;

                    if (manager.WindowReward.IsOpened)
                        manager.WindowReward.Close();

                    if (manager.windowLevelup.IsOpened)
                        manager.windowLevelup.Close();

                    // Henchs go first when there are any. The reward animation scene turns to
                    // formulas only after the last hench, so starting with a formula happens only
                    // when there are no henchs.
                    if (manager.myRewardHenchs.Length > 0)
                    {
                        manager.rewardKind = ResultManager.REWARD_KIND.HENCHBOX;
                        manager.WindowBoxAni.setItemInfo(manager.myRewardHenchs[manager.myRewardHenchIndex].rewardKind);
                    }
                    else if (manager.myRewardMixDatas.Length > 0)
                    {
                        manager.rewardKind = ResultManager.REWARD_KIND.FORMULA;
                        manager.WindowBoxAni.setItemInfo(manager.myRewardMixDatas[manager.myRewardMixingIndex].rewardKind);
                    }

                    manager.SetResultScene(ResultManager.RESULTSCENEKIND.RESULT_ANIMATION);
                }
            }
        }
    }
}

/// <summary>
/// Ends the result flow: it may offer a friend invite, then either starts the world boss or loads
/// the "load" scene.
/// </summary>
public class ResultfourthScene : BaseEventScene
{
    public ResultfourthScene() : base()
    {

    }

    /// <summary>
    /// The invite window opens only when the player can still invite friends and the rented hench's
    /// owner is a random friend. The other result windows are closed first and one frame passes
    /// before the window is set up.
    /// </summary>
    public override IEnumerator PlayContent(ResultManager resultManager)
    {
        manager = resultManager;

        if (UserDataTable.Singleton.Player.InvitableFriendNumber > 0 &&
            manager.RentedHenchOwner != null &&
            manager.RentedHenchOwner.Kind == FriendData.FriendKind.Random)
        {
            if (manager.WindowRewardHench.IsOpened)
                manager.WindowRewardHench.Close();

            if (manager.WindowReward.IsOpened)
                manager.WindowReward.Close();

            if (manager.WindowResultScroll.IsOpened)
                manager.WindowResultScroll.Close();

            if (manager.windowLevelup.IsOpened)
                manager.windowLevelup.Close();

            yield return new WaitForEndOfFrame();
            
            manager.InviteRandomFriend.setRentHench(manager.RentedHenchOwner);
            manager.InviteRandomFriend.Open(false);
        }

        // After one more frame, waits frame by frame while the invite window is open and not
        // flagged as closing. If the window never opened, this loop does not wait.
        yield return new WaitForEndOfFrame();

        while (manager.InviteRandomFriend.IsOpened && manager.InviteRandomFriend.IsWindowClose == false)
            yield return new WaitForEndOfFrame();

        // When a world boss is queued, every result window is closed and, after one frame, the
        // boss animation and TurnManager are set up for the world boss. No scene load happens on
        // this path.
        if (WorldBossDataTable.Singleton.WorldBossToPlay != null)
        {
            if (manager.InviteRandomFriend.IsOpened)
                manager.InviteRandomFriend.Close();

            if (manager.WindowRewardHench.IsOpened)
                manager.WindowRewardHench.Close();

            if (manager.WindowReward.IsOpened)
                manager.WindowReward.Close();

            if (manager.WindowResultScroll.IsOpened)
                manager.WindowResultScroll.Close();

            if (manager.windowLevelup.IsOpened)
                manager.windowLevelup.Close();

            yield return new WaitForEndOfFrame();
            manager.WindowBossHenchInfo.bossSequence.InitAniamtionForWorldBoss();
            TurnManager.Singleton.InitForWorldBoss();
        }
        else
        {
            // The subzone just played is stored as the previous one for the current mode before
            // the "load" scene is loaded.
            if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
                EncounterDataTable.Singleton.PreviouslySubzoneToPlay = EncounterDataTable.Singleton.SubzoneToPlay;
            else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
                SpecialEncounterDataTable.Singleton.PreviouslySpecialSubzoneToPlay = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay;

            SceneLoader.Singleton.LoadScene("load", false);
        }
    }

    /// <summary>
    /// This scene needs no taps; it finishes on its own.
    /// </summary>
    public override void OnButtonClick(UIButton button)
    {
    }
}


/// <summary>
/// Plays the boss intro window and then moves on to the start label scene.
/// </summary>
public class StartBossScene : BaseEventScene
{
    public StartBossScene() : base()
    {

    }

    public override IEnumerator PlayContent(ResultManager resultManager)
    {
        manager = resultManager;

        // The intro plays only while the boss sequence reports its animation as not complete;
        // otherwise the scene goes straight to START_LABEL. Frames are waited between finishing,
        // closing and switching, so each step takes effect before the next.
        if (manager.WindowBossHenchInfo.bossSequence.myCompeleteAnimation == false)
        {
            manager.WindowBossHenchInfo.Open(false);
            while (manager.WindowBossHenchInfo.bossSequence.myCompeleteAnimation == false)
                yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            manager.WindowBossHenchInfo.Close();
            yield return new WaitForEndOfFrame();
        }

        manager.SetStartScene(ResultManager.STARTSCENEKIND.START_LABEL);
    }

    public override void OnButtonClick(UIButton button)
    {
    }

}


/// <summary>
/// Chooses the battle's start path, game state and background music from the play mode and, for PVE
/// or SPECIAL, from the boss kind of the current wave.
/// </summary>
public class StartFirstScene : BaseEventScene 
{

    public StartFirstScene() : base()
    {
    
    }

    public override IEnumerator PlayContent(ResultManager resultManager){
        manager = resultManager;

        if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE ||
            TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL) 
        {
            // This defaults to NONE, which means normal music and no boss intro if the mode
            // check below matches nothing.
            EncounterData.BossKind curEnemyKind = EncounterData.BossKind.NONE;

            // PVE reads the regular encounter table and its current wave; SPECIAL reads the
            // special table and its own wave counter.
            if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
            {
                EncounterData tempEncounterData = EncounterDataTable.Singleton.SubzoneToPlay;
                curEnemyKind = tempEncounterData.GetBossTypeForWave(EncounterDataTable.Singleton.CurWave);
            }
            else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
            {
                SpecialEncounterData tempEncounterData = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay;
                curEnemyKind = tempEncounterData.GetBossTypeForWave(SpecialEncounterDataTable.Singleton.CurWave);
            }
        
            // BOSS1 and BOSS2 both lead to the boss intro scene with boss music. A boss kind other
            // than these two or NONE sets no state and no start scene here.
            if (curEnemyKind == EncounterData.BossKind.BOSS1 || curEnemyKind == EncounterData.BossKind.BOSS2)
            {
                manager.gameState = ResultManager.GAME_STATE.BOSS;
                manager.SetStartScene(ResultManager.STARTSCENEKIND.START_BOSS);
                SoundManager.singleton.PlayBattleBGM(SoundManager.BattleBGM.BOSS);
            }
            else if (curEnemyKind == EncounterData.BossKind.NONE)
            {
                manager.gameState = ResultManager.GAME_STATE.NORMAL;
                manager.SetStartScene(ResultManager.STARTSCENEKIND.START_LABEL);
                SoundManager.singleton.PlayBattleBGM(SoundManager.BattleBGM.NORMAL);
            }
        }
        else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVP)
        {
            manager.gameState = ResultManager.GAME_STATE.NORMAL;
            manager.SetStartScene(ResultManager.STARTSCENEKIND.START_LABEL);
            SoundManager.singleton.PlayBattleBGM(SoundManager.BattleBGM.NORMAL);
        }
        else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.WORLDBOSS)
        {
            // WORLDBOSS goes through the boss intro but keeps normal music, unlike a PVE boss
            // wave.
            manager.gameState = ResultManager.GAME_STATE.WORLDBOSS;
            manager.SetStartScene(ResultManager.STARTSCENEKIND.START_BOSS);
            SoundManager.singleton.PlayBattleBGM(SoundManager.BattleBGM.NORMAL);
        }

        // Sound effects are muted when the options' SFX flag is off. The coroutine then ends at
        // once, so all of this runs in its first step.
        SoundManager.singleton.MuteSFX(!UIOptions.STATE_SFX);
        yield break;
    }

    public override void OnButtonClick(UIButton button)
    {
    }
}
