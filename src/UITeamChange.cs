/*
 * Lets the player pick one of four hench teams and continue a special battle with it. SetTeamInfo
 * fills the team slots from HenchTeamDataTable and marks teams that were already used as lost and
 * not selectable. Button clicks select a slot, or send CONTINUE_SPECIALBATTLE for the selected
 * team. The network callbacks clear the waiting flag. On success they also publish the chosen
 * team, set IsCompelete, log an analytics event and close the window.
 */
using UnityEngine;
using System.Collections.Generic;
using JaltaTo;

public class UITeamChange : UIWindow, NetworkCaller {

	#region Member Variables
	UIWindow myWindow;
	UICompRegister myUIRegister;
	private int mySelectedIndex;
	/// <summary>
	/// One flag per team button. It is sized 4 to match Button_team1 to Button_team4.
	/// </summary>
	private bool[] IsAbleSelect;

	private	HenchTeamData 				curSelectHench;
	public	HenchTeamData 				GetSelectedHenchTeam;
	public GameObject[] select;
	public GameObject[] lose;
	public GameObject[] normal;
	public GameObject[] none;

	private List<HenchTeamData> teamList;
	/// <summary>
	/// True when no team had been used before this selection. It chooses between the "Start" and
	/// "Lost_KO" analytics events.
	/// </summary>
	private bool IsFirst = false;

	#endregion

	public int SelectedIndex { get { return mySelectedIndex; } }
	public bool IsCompelete { get; set; }

	#region Event Functions

	/* Use this for initialization */
	public override void Start() {

		base.Start();

		Init();
	
	}

	private void OnDestroy() {
	}

	#endregion

	#region Main Methods
	private void Init() {

		if(myWindow == null) {
			myWindow = GetComponent<UIWindow>();
			// Opening the window clears IsCompelete, so callers can wait for a fresh completion
			// each time it opens.
			myWindow.OnWindowChange = this.UpdateValues;
		}

		if(myUIRegister == null)
		{	
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
			myUIRegister.SetOnButtonClickDelegate((UICompRegister.OnButtonClickDelegate)this.OnButtonClick);
		}

	}
	
	private void UpdateValues(bool isOpening) {

		if(isOpening) {
			IsCompelete = false;
		}
	}

	public void SetTeamInfo(List<HenchTeamData> usedTeam) {

		if(GetSelectedHenchTeam == null)
			GetSelectedHenchTeam = new HenchTeamData();

		// First resets every slot to its empty look. The loop below then shows only the slots that
		// have teams.
		for(int i = 0; i < normal.Length; i++) {
			ShowParentObject(select[i], false);
			ShowParentObject(lose[i], false);
			ShowParentObject(normal[i], false);
			ShowParentObject(none[i], true);
		}

		if(IsAbleSelect == null) {
			IsAbleSelect = new bool[4];
		}

		for(int i = 0; i < IsAbleSelect.Length; i++) {
			IsAbleSelect[i] = false;
		}

		teamList =  HenchTeamDataTable.Singleton.GetAll();
		string firstSprite = null;
		string secondSprite = null;
		// Uses every table entry except the last one. Index i must stay below the length of
		// normal, lose and IsAbleSelect.
		for(int i = 0; i < teamList.Count - 1; i++) {

			firstSprite = string.Format("Sprite_team{0}_hench1", i + 1);
			secondSprite = string.Format("Sprite_team{0}_hench2", i + 1);

			if(teamList[i] != null) {
				// A team can be selected only if it has a first member and is not in usedTeam.
				// Used teams show the lose overlay.
				if(teamList[i].GetMember(0) != null) {
					SetHenchImage(firstSprite, teamList[i].GetMember(0));
					ShowParentObject(normal[i], true);
					if(usedTeam.Contains(teamList[i])) {
						ShowParentObject(lose[i], true);
						IsAbleSelect[i] = false;
					} else {
						IsAbleSelect[i] = true;
					}
				} else {
					SetHenchImage(firstSprite, null);
				}
				
				if(teamList[i].GetMember(1) != null) {
					SetHenchImage(secondSprite, teamList[i].GetMember(1));
				} else {
					SetHenchImage(secondSprite, null);
				}
			} else {
				IsAbleSelect[i] = false;
				SetHenchImage(firstSprite, null);
				SetHenchImage(secondSprite, null);
			}

		}

		// For example, an empty usedTeam makes IsFirst true, which gives the "Start" action ID.
		IsFirst = (usedTeam.Count > 0) ? false : true;

	}

	private void SetHenchImage(string sprite_name, HenchUserData data) {

		// A null member leaves the sprite as it was.
		if(data != null) {
			GetUISprite(sprite_name).atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
			GetUISprite(sprite_name).spriteName = data.GetThumbnailID();
		}
	}

	private void SelectHench(int index) {
		mySelectedIndex = index;
		curSelectHench = teamList[index];
		for(int i = 0; i < select.Length; i++) {
			if(i == index) {
				ShowParentObject(select[i], true);
			} else {
				ShowParentObject(select[i], false);
			}
		}
	}

	bool myIsWaitingNetwork;


	private void OnButtonClick(UIButton button) {

		// Clicks are ignored while a request is pending or the window is closed, so Start cannot
		// send a second request.
		if(myIsWaitingNetwork || !myWindow.IsOpened) return;

		if(button == GetUIButton("Button_team_start")) {
			if(curSelectHench == null)
				return;
			myIsWaitingNetwork = true;
			ClientNetwork.CONTINUE_SPECIALBATTLE(this, SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID, curSelectHench.ID, SpecialEncounterDataTable.Singleton.CurWave);

		} else if(button == GetUIButton("Button_team1")) {
			if(IsAbleSelect[0] == true)
				SelectHench(0);

		} else if(button == GetUIButton("Button_team2")) {
			if(IsAbleSelect[1] == true)
				SelectHench(1);
			
		} else if(button == GetUIButton("Button_team3")) {
			if(IsAbleSelect[2] == true)
				SelectHench(2);
			
		} else if(button == GetUIButton("Button_team4")) {
			if(IsAbleSelect[3] == true)
				SelectHench(3);
			
		}
	}


	public void OnSuccessfulCall(FUNC_ID funcID, object param=null) {
		if(funcID == FUNC_ID.FN_ID_CONTINUE_SPECIALBATTLE)
		{
			// The pending choice becomes the published result and is cleared, so Start needs a new
			// selection next time.
			GetSelectedHenchTeam = curSelectHench;
			curSelectHench = null;
			myIsWaitingNetwork = false;
			IsCompelete = true;

			// Analytics Code for Hench Team Selected With Sprite
			#region ANALYTICS
			string team_selected = null;

			if(GetSelectedHenchTeam != null) {

				// Builds "id1_id2" from the two member IDs. With only the second member present,
				// the string is "_id2".
				if(GetSelectedHenchTeam.GetMember(0) != null) {
					team_selected = GetSelectedHenchTeam.GetMember(0).HenchID;
				}

				if(GetSelectedHenchTeam.GetMember(1) != null) {
					team_selected += string.Format("_{0}", GetSelectedHenchTeam.GetMember(1).HenchID);
				}
			}

			int zoneID = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ZoneID;

			// Slot indices start at 0 but are reported from 1. For example, the third button is
			// reported as "3".
			int teamID = mySelectedIndex + 1;

			string stageLevel = string.Format("{0}", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.StageID);

			string actionID = string.Empty;
			// Zones 1 to 7 report Evolution events and zone 8 reports Special Event. Any other
			// zone sends an empty action ID.
			if(zoneID <= 7) {
				if(IsFirst) {
					actionID =  "Evolution_Fight_Start";
				} else {
					actionID = "Evolution_Fight_Lost_KO";
				}
			} else if(zoneID == 8) {
				if(IsFirst) {
					actionID = "Special_Event_Start";
				} else {
					actionID = "Special_Event_Lost_KO";
				}
			}


			AnalyticsManager.Singleton.TrackEventForReliance(actionID, new string[] {  stageLevel, teamID.ToString(), UIOptions.AVATAR_SPRITENAME, team_selected});
			#endregion
			myWindow.Close();
		}

	}
	
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID) {
		if(funcID == FUNC_ID.FN_ID_CONTINUE_SPECIALBATTLE)
		{
			// Only the waiting flag is cleared, so the selection is kept and the player can press
			// Start again.
			myIsWaitingNetwork = false;
		}
	}
	#endregion

}
