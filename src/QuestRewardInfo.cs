/*
 * Shows a quest's title, description, icon and reward grid, without the goal and progress widgets
 * of the log panel. Init looks up the widgets by name in the parent window, caches them in fields
 * while they are null, and also caches the required RewardGridSetter. Each SetInfo overload calls
 * Init before it writes to the widgets. Encounter quests leave the icon unchanged. Reset only
 * clears the two text labels and the grid.
 */
using UnityEngine;

[RequireComponent(typeof(RewardGridSetter))]
public class QuestRewardInfo : MonoBehaviour {
	
	#region Member Variables
	private UILabel myLabelQuestTitle;
	private UILabel myLabelQuestDescription;
	private UISprite mySpriteQuestIcon;

	private RewardGridSetter myRewardSetter;
	#endregion

	/// <summary>
	/// Returns null until Init has run through SetInfo.
	/// </summary>
	public RewardGridSetter RewardSetter { get { return myRewardSetter; } }

	#region Event Functions
	
	/* Use this for initialization */
	private void Start() {
	
	}
	
	#endregion
	
	#region Main Methods
	private void Init(UIWindow parentWindow) {

		if(myLabelQuestTitle == null)
			myLabelQuestTitle = parentWindow.GetUILabel("Label_questTitle");

		if(myLabelQuestDescription == null)
			myLabelQuestDescription = parentWindow.GetUILabel("Label_questDescription");

		if(mySpriteQuestIcon == null)
			mySpriteQuestIcon = parentWindow.GetUISprite("Sprite_questIcon");

		if(myRewardSetter == null) {
			myRewardSetter = GetComponent<RewardGridSetter>();
		}

	}
	
	public void SetInfo(UIWindow parentWindow, QuestData quest) {
		
		Init(parentWindow);
		
		myLabelQuestTitle.text = LocalizeUILabel.Get(quest.TitleID, STRING_TABLE.QUEST_TITLE.ToString());
		myLabelQuestDescription.text = LocalizeUILabel.Get(quest.DescriptionID, STRING_TABLE.QUEST_DESCRIPTION.ToString());
		mySpriteQuestIcon.spriteName = quest.TargetIcon;

		myRewardSetter.SetInfo(parentWindow, quest);
		
	}
	
	public void SetInfo(UIWindow parentWindow, EncounterQuestData quest) {
		
		Init(parentWindow);
		
		myLabelQuestTitle.text = LocalizeUILabel.Get(quest.TitleID, STRING_TABLE.EQUEST_TITLE.ToString());
		myLabelQuestDescription.text = LocalizeUILabel.Get(quest.DescriptionID, STRING_TABLE.EQUEST_DESCRIPTION.ToString());
		
		myRewardSetter.SetInfo(parentWindow, quest);
		
	}

	public void Reset() {
		
		// A null title means Init has not run yet. In that case the reward grid is left alone.
		if(myLabelQuestTitle == null)
			return;
		
		myLabelQuestTitle.text = string.Empty;
		myLabelQuestDescription.text = string.Empty;
		
		myRewardSetter.Reset();
		
	}

	#endregion
}
