/*
 * Opens the battle result window and, on a tap, reports the battle's outcome to the server for the
 * current play mode. PlayContent runs as a coroutine. It opens the background and the result
 * window, waits until the window is open plus one more frame, then sets myWindowResultOpen, which
 * OnButtonClick requires before it acts. OnButtonClick requests mail on the first valid tap, then
 * sends one result request chosen by play mode. manager.IsNetworkConnected is shared state that
 * keeps each request from being sent twice.
 */
using UnityEngine;
using System.Collections;
using JaltaTo;
using System.Collections.Generic;

// 배틀 결과창을 연다
public class ResultFirstScene : BaseEventScene
{
	/// <summary>
	/// Set only after the result window is fully open; taps before that are ignored.
	/// </summary>
	bool myWindowResultOpen;
	
	public override IEnumerator PlayContent( ResultManager resultManager )
	{
		manager = resultManager;
	
		manager.WindowBackground.Open (false);
		// Each time the window opens, this handler hides both parents and then shows the victory
		// or lose parent, chosen by myIsForWin.
		manager.WindowResult.OnWindowChange = delegate(bool isOpening) {
			if(isOpening)
			{
				manager.ParentVictory.SetActive(false);
				manager.ParentLose.SetActive(false);
				if(manager.myIsForWin)
				{
					manager.ParentVictory.SetActive(true);
				}
				else
				{
					manager.ParentLose.SetActive(true);
				}
			}
		};
		// Cleared here so the first valid tap sends both the mail request and the result request.
		manager.IsNetworkConnected = false;

		manager.WindowResult.Open(false);
		// Polls every 0.1 seconds rather than every frame.
		while (!manager.WindowResult.IsOpened)
		{
			yield return new WaitForSeconds(0.1f);
		}
		//you lost one frame when opening multi-level mask object
		yield return new WaitForEndOfFrame();
		myWindowResultOpen = true;
	
		//패배인 경우 AD 삽입하기
		if(!manager.myIsForWin)
		{
		    // AD 
		    AdManager.Singleton.ShowContentForPlayHaven( AdManager.AD_POPUP_KIND.LEVEL_FAILED ) ;
		}
		    

	}

	public override void OnButtonClick(UIButton button )
	{
		// Ignores taps on other buttons, taps before the window is open, and taps while a network
		// reply is pending.
		if(manager.WindowResult.GetUIButton("Button_Tap") != button || !myWindowResultOpen || manager.IsWaitingNetwork)
			return;
		// No mail or result is requested when no play mode is set.
		if(TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.NOTHING)
			return;

        // On the first tap this flag is still false, so the network block opens and mail is
        // requested; IsWaitingNetwork then makes later taps return at the first check.
        if (manager.IsNetworkConnected == false)
        {
            manager.IsWaitingNetwork = true;
            UIWindow.OpenNetworkBlock();
            ClientNetwork.GET_MAIL(manager);
        }

        if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
        {
            PuzzleManager pm = TurnManager.Singleton.PuzzleManager;

            Dictionary<EncounterQuestData.CountCondKind, int> countReqData = new Dictionary<EncounterQuestData.CountCondKind, int>();
            Dictionary<EncounterQuestData.BoolCondKind, bool> boolReqData = new Dictionary<EncounterQuestData.BoolCondKind, bool>();

            // A quest that is already cleared is dropped, so no condition data is gathered and
            // null quest data goes to both exam calls.
            if (manager.myEQuestData != null && manager.myEQuestData.IsCleared)
            {
                manager.myEQuestData = null;
            }
            if (manager.myEQuestData != null)
            {
                // Any count condition other than NONE records every puzzle counter, not only the
                // one the quest names.
                if (manager.myEQuestData.CountConditionKind != EncounterQuestData.CountCondKind.NONE)
                {
                    countReqData[EncounterQuestData.CountCondKind.TOTAL_EXPLOSION_BOMB] = pm.PuzzleEncount.TotalExplosionBomb;
                    countReqData[EncounterQuestData.CountCondKind.CHAIN_EXPLOSION_BOMB] = pm.PuzzleEncount.ChainExplosionBomb;
                    countReqData[EncounterQuestData.CountCondKind.CREATED_BOMB_LEVEL1] = pm.PuzzleEncount.CreatedBomb_Lev1;
                    countReqData[EncounterQuestData.CountCondKind.CREATED_BOMB_LEVEL2] = pm.PuzzleEncount.CreatedBomb_Lev2;
                    countReqData[EncounterQuestData.CountCondKind.CREATED_BOMB_LEVEL3] = pm.PuzzleEncount.CreatedBomb_Lev3;
                    countReqData[EncounterQuestData.CountCondKind.TOTAL_COLLECTED_RUNE] = pm.PuzzleEncount.TotalCollectedRune;
                    countReqData[EncounterQuestData.CountCondKind.DRAGON_RUNE] = pm.PuzzleEncount.DragonRune;
                    countReqData[EncounterQuestData.CountCondKind.DEVIL_RUNE] = pm.PuzzleEncount.DevilRune;
                    countReqData[EncounterQuestData.CountCondKind.NATURE_RUNE] = pm.PuzzleEncount.NatureRune;
                    countReqData[EncounterQuestData.CountCondKind.AQUA_RUNE] = pm.PuzzleEncount.AquaRune;
                    countReqData[EncounterQuestData.CountCondKind.ELEMENTAL_RUNE] = pm.PuzzleEncount.ElementalRune;
                    countReqData[EncounterQuestData.CountCondKind.MACHINE_RUNE] = pm.PuzzleEncount.MachineRune;
                    countReqData[EncounterQuestData.CountCondKind.RACIAL_RUNE] = pm.PuzzleEncount.RacialRune;
                    countReqData[EncounterQuestData.CountCondKind.LONGEST_RUNE] = pm.PuzzleEncount.LongestRune;
                    countReqData[EncounterQuestData.CountCondKind.TOTAL_USED_SKILL] = pm.PuzzleEncount.TotalUsedSkill;
                }
                if (manager.myEQuestData.BoolConditionKind != EncounterQuestData.BoolCondKind.NONE)
                {
                    // Only EMERGENCY_SUBSTITUTE is recorded; it is true when team slot 2 holds a
                    // member.
                    if (manager.myEQuestData.BoolConditionKind == EncounterQuestData.BoolCondKind.EMERGENCY_SUBSTITUTE)
                    {
                        boolReqData[EncounterQuestData.BoolCondKind.EMERGENCY_SUBSTITUTE] = HenchTeamDataTable.Singleton.CurTeamData.GetMember(2) != null ? true : false;
                    }
                }
            }
            // Slot 2 is emptied only after the bool condition above has read it.
            HenchTeamDataTable.Singleton.CurTeamData.SetMember(2, null);

            // The tutorial manager is notified only when it exists.
            if( MainTutorialManager.Singleton != null)
                MainTutorialManager.Singleton.OnRequestBattleResult( manager.myEncounterData.ID, manager.myIsForWin );

            // The flag is set before the request, so a repeated tap cannot send the request again.
            if (manager.IsNetworkConnected == false)
			{
                manager.IsNetworkConnected = true;
				// Bonus coins are sent only for a win; a loss sends 0.
				ClientNetwork.REQUEST_BATTLERESULT(manager, 
				                                   manager.myEncounterData.ID,
				                                   manager.myIsForWin,
				                                   manager.myIsForWin ? TurnManager.Singleton.PuzzleManager.PuzzleEncount.BounsCoin : 0,
                                                   QuestManager.ExamCountCondition(manager.myEQuestData, countReqData),
                                                   QuestManager.ExamBoolCondition(manager.myEQuestData, boolReqData),
                                                   manager.IsForQuitGame );
            }
		}
		else if(TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVP)
		{
			if (manager.IsNetworkConnected == false)
			{
                manager.IsNetworkConnected = true;
				// PVP reports the opponent's user ID and the outcome.
				ClientNetwork.REQUEST_PVPRESULT(manager, 
				                                FriendDataTable.Singleton.PVPOpponent.UserID,
				                                manager.myIsForWin );
			}
		}
        else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.WORLDBOSS)
		{
			if (manager.IsNetworkConnected == false)
			{
                manager.IsNetworkConnected = true;
				// World boss mode reports the total damage dealt rather than a win or loss flag.
				ClientNetwork.REQUEST_WORLDBOSS_BATTLERESULT(manager, 
				                                             WorldBossDataTable.Singleton.WorldBossToPlay.ID, 
				                                             TurnManager.Singleton.PlayTotlaDamageForWorldBoss,
                                                             true);
			}
		}
        else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
        {
            // SPECIAL mode also empties team slot 2 before reporting.
            HenchTeamDataTable.Singleton.CurTeamData.SetMember(2, null);

            if (manager.IsNetworkConnected == false)
            {
                manager.IsNetworkConnected = true;
                ClientNetwork.REQUEST_SPECIALBATTLE_RESULT(manager,
                    SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID,
                    manager.myIsForWin,
                    manager.myIsForWin ? TurnManager.Singleton.PuzzleManager.PuzzleEncount.BounsCoin : 0,
                    manager.IsForQuitGame);
            }
        }        
	}
}
