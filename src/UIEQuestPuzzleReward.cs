/*
 * Shows the result window after a puzzle game, with an encounter quest's goal and, on success, its
 * rewards. Start runs Init, which hooks UpdateValues as the window-change callback and
 * OnButtonClick into the layer's component register, and only then runs the base start. Callers
 * set EQuestDataForReward and then call setRewardResult. That method first fills the goal labels
 * through EQSetting. On success it then shows the reward grid, the quest giver and the analytics
 * events; on failure it hides the clear sprite.
 */
using UnityEngine;

public class UIEQuestPuzzleReward : UIWindow 
{
	/// <summary>
	/// Must be set before setRewardResult. When it is null, the goal labels, grid contents and
	/// quest-giver sprite name are not filled, though the grid is still reset.
	/// </summary>
	public EncounterQuestData EQuestDataForReward;
	
	private UIWindow	myWindow;
	private UICompRegister	myUIRegister;
	
	public RewardGridSetter GridSetter;
	
	#region Main
	
	public override void Start() 
	{
		Init();
		
		base.Start();
	}
	
	public override void Update() {

		base.Update();
	}		
	
	#endregion
	
	#region Initialize
	
	private void Init()
	{
		// The null checks keep the callback and click wiring from being set up twice if Init runs
		// again.
		if(myWindow == null)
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
	
	#endregion
	
	#region Update Values
	
	// 창 열리기 전, 닫히기 직전에 실행시킵니다.
	private void UpdateValues(bool isOpening)
	{
		if (isOpening == true)
		{
		}
	}
	
	/// <summary>
	/// 보상 획득 완료
	/// </summary>
	public void setRewardResult(bool isSuccess)
	{
		EQSetting();
		
		if (isSuccess == true)
		{
			GetUISprite("sprite_fail").enabled = false;
			
			// Reset runs before the null check, so the grid is cleared even when there is no quest
			// data.
			GridSetter.Reset();
			
			if (EQuestDataForReward != null)
			{
				GridSetter.SetInfo(this, EQuestDataForReward);
				
				// 의뢰인 이미지 나타내줍니다
				GetUISprite("Sprite_questgiver").spriteName = EQuestDataForReward.QuestGiverImage;
				
				// Analytics events fire only in PVE play, one per positive reward currency. Each
				// sends the subzone ID, the reward amount and the player's current total as
				// strings, so RewardCoins 30 with RewardGems 0 and RewardXP 0 sends only the coin
				// event.
				if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
				{
					if (EQuestDataForReward.RewardCoins > 0)
					{
						AnalyticsManager.Singleton.TrackEventForReliance(
							"Bonus_Goal", new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID},
							AnalyticsManager.RGACURRENCY.COIN,
							EQuestDataForReward.RewardCoins.ToString(),
							UserDataTable.Singleton.Player.Coins.ToString());
					}
					if (EQuestDataForReward.RewardGems > 0)
					{
						AnalyticsManager.Singleton.TrackEventForReliance(
							"Bonus_Goal", new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID},
							AnalyticsManager.RGACURRENCY.DIAMOND,
							EQuestDataForReward.RewardGems.ToString(),
							UserDataTable.Singleton.Player.Gems.ToString());
					}
					if (EQuestDataForReward.RewardXP > 0)
					{
						AnalyticsManager.Singleton.TrackEventForReliance(
							"Bonus_Goal", new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID},
							AnalyticsManager.RGACURRENCY.XP,
							EQuestDataForReward.RewardXP.ToString(),
							UserDataTable.Singleton.Player.Experience.ToString());
					}				
				}
			}
			
			// Enabled on every success, even without quest data, in which case its sprite name is
			// not set here.
			GetUISprite("Sprite_questgiver").enabled = true;
		}
		else
		{
			GetUISprite("sprite_clear").enabled = false;
		}
	}
	
	/// <summary>
	/// EQ을 달성했을때. EQ조건이 어떠어떠어떠었다. EQ를 보여주는 창. 퍼즐게임에서 이길경우, 보여준다.
	/// </summary>
	private void EQSetting()
	{
		if (EQuestDataForReward == null)
			return;
			
		string kind = null;
		
		// The goal text key is the first condition that is set, checked as count kind, then bool
		// kind, then the MARK_MONSTERS type; the enum name is used as the localization key.
		if (EQuestDataForReward.CountConditionKind != EncounterQuestData.CountCondKind.NONE)
			kind = EQuestDataForReward.CountConditionKind.ToString();
		else if (EQuestDataForReward.BoolConditionKind != EncounterQuestData.BoolCondKind.NONE)
			kind = EQuestDataForReward.BoolConditionKind.ToString();
		else if (EQuestDataForReward.Type == EncounterQuestData.EQuestType.MARK_MONSTERS)
			kind = EncounterQuestData.EQuestType.MARK_MONSTERS.ToString();

		if (!string.IsNullOrEmpty(kind))
			GetUILabel("Label_goal").text = GetUILabel("Label_achievegoal").text = LocalizeUILabel.Get(kind, STRING_TABLE.UI_LABEL);

		// In a tutorial the literal "Win" overwrites both goal labels, including any localized
		// text written just above, and both count labels.
		if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial == true)
		{
			GetUILabel("Label_goal").text = GetUILabel("Label_achievegoal").text = "Win";
			// 튜토리얼은 카운트, BOOL이 둘다 INVALID에해당하는 값이 만들어지기 때문에 여기서 강제로 지정해줌.
			GetUILabel("Label_goalCount").text = GetUILabel("Label_achieveCount").text = "Win";
			
		}
		else if (EQuestDataForReward.CountConditionKind != EncounterQuestData.CountCondKind.NONE)
		{
			// Count goals show the target count next to the achieved count that PuzzleEncountQuest
			// reports for the same kind.
			GetUILabel("Label_goalCount").text = EQuestDataForReward.CountCondition.ToString();
			GetUILabel("Label_achieveCount").text = PuzzleEncountQuest.GetEQConditionCount(EQuestDataForReward.CountConditionKind).ToString();
		}
		else if (EQuestDataForReward.BoolConditionKind != EncounterQuestData.BoolCondKind.NONE)
		{
			GetUILabel("Label_goalCount").text = GetUILabel("Label_achieveCount").text = "Success";
		}
		else if (EQuestDataForReward.Type == EncounterQuestData.EQuestType.MARK_MONSTERS)
		{
			GetUILabel("Label_goalCount").text = GetUILabel("Label_achieveCount").text = EncounterQuestData.EQuestType.MARK_MONSTERS.ToString();
		}
	}
	
	#endregion
	
	#region Event Handlers
	
	private void OnButtonClick( UIButton button)
	{
		if (myWindow.IsOpened == false) return;
	}
	
	#endregion
}
