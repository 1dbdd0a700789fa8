/*
 * Fills a quest detail panel with a quest's text, icon, progress and rewards, and clears it again.
 * Init looks up the panel's labels, sprite and progress bar by name in the parent window and
 * caches them, and both SetInfo overloads call it first. The QuestData overload does not write
 * labels while the reward grid still has slots: it starts a coroutine that runs Reset, waits for
 * the end of the frame, and calls SetInfo again. Reward display is always handed to the
 * RewardGridSetter that this component requires on its GameObject.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RewardGridSetter))]
public class QuestLogInfo : MonoBehaviour {

	#region Member Variables
	private UILabel myLabelQuestTitle;
	private UILabel myLabelQuestDescription;
	private UILabel myLabelQuestGoal;
	private UILabel myLabelQuestGoalCount;
	private UISprite mySpriteQuestIcon;

	private UIProgressBar myProgressbarQuest;
	private UILabel myLabelProgress;
	
	private RewardGridSetter myRewardSetter;
	#endregion

	#region Event Functions
	
	/* Use this for initialization */
	private void Start() {
	
	}

	#endregion
	
	#region Main Methods
	/// <summary>
	/// Each lookup runs only while its field is still null, so the first window passed in decides
	/// which widgets are cached.
	/// </summary>
	private void Init(UIWindow parentWindow) {

		if(myLabelQuestTitle == null)
			myLabelQuestTitle = parentWindow.GetUILabel("Label_questTitle");

		if(myLabelQuestDescription == null)
			myLabelQuestDescription = parentWindow.GetUILabel("Label_questDescription");

		if(myLabelQuestGoal == null)
			myLabelQuestGoal = parentWindow.GetUILabel("Label_goal");

		if(myLabelQuestGoalCount == null)
			myLabelQuestGoalCount = parentWindow.GetUILabel("Label_achievegoal");

		if(mySpriteQuestIcon == null)
			mySpriteQuestIcon = parentWindow.GetUISprite("Sprite_questIcon");

		if(myProgressbarQuest == null)
			myProgressbarQuest = parentWindow.GetUIProgressbar("progressbar_quest");

		if(myLabelProgress == null)
			myLabelProgress = parentWindow.GetUILabel("Label_questCount");

		if(myRewardSetter == null) {
			myRewardSetter = GetComponent<RewardGridSetter>();
		}

	}

	public void SetInfo(UIWindow parentWindow, QuestData quest) {
		
		Init(parentWindow);
		
		// The labels are filled only once the grid reports zero slots, so the retry in Resetting
		// writes them only after RewardGridSetter.Reset has emptied the grid.
		if(myRewardSetter.NumberOfRewardSlots > 0)
		{
			StartCoroutine(Resetting(parentWindow, quest));
			return;
		}


		myLabelQuestTitle.text = LocalizeUILabel.Get(quest.TitleID, STRING_TABLE.QUEST_TITLE.ToString());
		myLabelQuestDescription.text = LocalizeUILabel.Get(quest.DescriptionID, STRING_TABLE.QUEST_DESCRIPTION.ToString());
		mySpriteQuestIcon.spriteName = quest.TargetIcon;

		// The progress bar and its label are optional widgets, while the title, description and
		// icon are written without a null check.
		if(myProgressbarQuest != null && myLabelProgress != null)
		{
			if(quest.CountConditionKind != QuestData.CountCondKind.NONE) {
				// Shows how much of the count is left rather than done. For example,
				// MaxCountCondition 10 and CountCondition 3 give 0.7 and "7/10".
				myProgressbarQuest.value = (float)(quest.MaxCountCondition - quest.CountCondition) / (float)quest.MaxCountCondition;
				myLabelProgress.text = string.Format("{0}/{1}", quest.MaxCountCondition - quest.CountCondition, quest.MaxCountCondition);
			}
			else if(quest.BoolConditionKind != QuestData.BoolCondKind.NONE || quest.DestConditionKind != QuestData.DestCondKind.NONE || quest.Type == QuestData.QuestType.Level)
			{
				myProgressbarQuest.value = 0;
				myLabelProgress.text = "0/1";
			}
			else
			{
				myProgressbarQuest.value = 0;
				myLabelProgress.text = "0/0";
			}
		}
		
		myRewardSetter.SetInfo(parentWindow, quest);
	}
	
	public void SetInfo(UIWindow parentWindow, EncounterQuestData quest) {
		
		Init(parentWindow);
		
		myLabelQuestTitle.text = LocalizeUILabel.Get(quest.TitleID, STRING_TABLE.EQUEST_TITLE.ToString());
		myLabelQuestDescription.text = LocalizeUILabel.Get(quest.DescriptionID, STRING_TABLE.EQUEST_DESCRIPTION.ToString());
		
		// The goal key follows this order: count condition, then bool condition, then WinBattle.
		// If none of them match, it stays null.
		string goalText = null;

		if(quest.CountConditionKind != EncounterQuestData.CountCondKind.NONE) {
			goalText = quest.CountConditionKind.ToString();
		} else if(quest.BoolConditionKind != EncounterQuestData.BoolCondKind.NONE) {
			goalText = quest.BoolConditionKind.ToString();
		} else if(quest.Type == EncounterQuestData.EQuestType.WinBattle) {
			goalText = EncounterQuestData.EQuestType.WinBattle.ToString();
		}

		if(myLabelQuestGoal != null) {
			myLabelQuestGoal.text = LocalizeUILabel.Get(goalText, "UI_LABEL");
		}
	

		// Uses the same order as the goal key. When no branch matches, the label keeps whatever it
		// showed before.
		if(quest.CountConditionKind != EncounterQuestData.CountCondKind.NONE) {
			myLabelQuestGoalCount.text = quest.CountCondition.ToString();
		} else if(quest.BoolConditionKind != EncounterQuestData.BoolCondKind.NONE) {
			myLabelQuestGoalCount.text = "Yes" ;
		} else if(quest.Type == EncounterQuestData.EQuestType.WinBattle) {
			myLabelQuestGoalCount.text = "Yes" ;
		}

		myRewardSetter.SetInfo(parentWindow, quest);
		
	}

	public void Reset() {
		
		// A null title means Init has not run, so there is nothing to clear yet.
		if(myLabelQuestTitle == null)
			return;
		
		myLabelQuestTitle.text = string.Empty;
		myLabelQuestDescription.text = string.Empty;

		if(myLabelQuestGoal != null) {
			myLabelQuestGoal.text = string.Empty;
		}


		myRewardSetter.Reset();
		
	}

	/// <summary>
	/// Waiting one frame gives the grid time to clear before SetInfo checks NumberOfRewardSlots
	/// again.
	/// </summary>
	IEnumerator Resetting(UIWindow parentWindow, QuestData quest) {
		
		Reset();
		
		yield return new WaitForEndOfFrame();
		
		SetInfo(parentWindow, quest);
		
	}
	#endregion

}
