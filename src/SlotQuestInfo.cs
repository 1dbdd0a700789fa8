/*
 * Shows a single quest in a list slot: its localized title, a "New!" marker, and its icon. It also
 * keeps the quest so callers can read it back through CurQuestData.
 */
using UnityEngine;

public class SlotQuestInfo : MonoBehaviour {

	public UILabel LabelQuestTitle;
	public UILabel LabelNew;
	public UISprite SpriteQuestIcon;

	private QuestData myQuestData;
	public QuestData CurQuestData { get { return myQuestData; } }

	/* Use this for initialization */
	private void Start() {
	
	}

	#region Main Methods
	
	public void SetInfo(QuestData quest) {

		// A null quest leaves both the slot and the stored quest unchanged.
		if(quest == null) {
			ZENTATROLogger.Log("Passed QuestData is null", ZENTATROLogger.LEVEL.WARNING);
			return;
		}

		myQuestData = quest;

		LabelQuestTitle.text = LocalizeUILabel.Get(myQuestData.TitleID, STRING_TABLE.QUEST_TITLE.ToString());
		LabelNew.text = (myQuestData.IsNew) ? "New!" : string.Empty;
		SpriteQuestIcon.spriteName = myQuestData.TargetIcon;
	}
	
	#endregion

}
