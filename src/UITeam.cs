/*
 * Runs the team-setup window. On opening, it clones the player's active team into
 * newHenchTeamData, ticks the matching preset checkbox and fills the info panels. On closing, it
 * changes screen unless the close was only a hop to the stable window. Checkbox clicks switch
 * among presets "1" to "5" and may ask the server to select a team. The leader and assist image
 * buttons snapshot the team into oldHenchTeamData before opening UIStable, while the public
 * SetTeamMember writes a member into the working copy and sends an edit request whose reply
 * reaches OnSuccessfulCall or OnFailedCall.
 */
using UnityEngine; 


/// <summary>
/// The Main UI for the team page, used for managing the team configurations.
/// </summary>
public class UITeam : UIWindow, JaltaTo.NetworkCaller
{
	/// <summary>
	/// Different slots used in the team page.
	/// </summary>
	public enum HenchSlot
	{
		/// <summary>
		/// SetTeamMember writes MAIN to member index 0 and ASSIST to index 1.
		/// </summary>
		MAIN,
		ASSIST,
		
		NONE,
		SLOTB,
		SLOTC,
	}
	
	/// <summary>
	/// Filled by the Singleton getter and cleared in OnDestroy, so a destroyed window is looked up
	/// again on the next access.
	/// </summary>
	private static UITeam mySingleton;
	
	/// <summary>
	/// Set once in Init, where its OnWindowChange is pointed at UpdateValues, so opening and
	/// closing this window drive the reloads.
	/// </summary>
	private UIWindow myWindow = null;
	private UICompRegister myUIRegiter = null;
	
	/// <summary>
	/// Team id shown on the page; overwritten from the player's TeamID on open, by
	/// ChoosePresetTeam, and by a successful select reply.
	/// </summary>
	private string currentTeamId = "1"; // team1 by default.
	
	//UITeamInfo script
	UITeamInfo scriptTeamInfo = null;
	
	//UITeamSPCAbility script
	UITeamSPCAbility scriptTeamSPC = null;
	
	/// <summary>
	/// Marks if the current page needs to force a refresh.
	/// </summary>
	public bool ToReInit = false;
	
	/// <summary>
	/// True while the window is closed only to show the stable; UpdateValues then keeps the working
	/// copy on reopen and skips the screen change on close.
	/// </summary>
	bool myIsTemporaryClosed = false;
	/// <summary>
	/// Gate for SaveTeamConfiguration; set by SetTeamMember and cleared on open, on every preset
	/// switch and on each successful reply.
	/// </summary>
	bool hasMadeTeamChanges = false;
	
	UserData myPlayerData = null;
	UIToggle checkboxChosenTeam;
	
	
	
	/// <summary>
	/// oldHenchTeamData is the snapshot taken before an edit, used by the difference panel and the
	/// leader-change check; newHenchTeamData is the working copy sent in edit requests; curTeamData
	/// is the table's entry for the shown team.
	/// </summary>
	HenchTeamData oldHenchTeamData = null;
	HenchTeamData newHenchTeamData = null;
	HenchTeamData curTeamData = null;
	
	/// <summary>
	/// Last id sent in a select request; named in the FAIL_EMPTY_LEADER reload message when the
	/// failed call was not an edit.
	/// </summary>
	string myChosenTeamID = string.Empty;
	
	/// <summary>
	/// Long-press tooltip state for device builds: OnButtonPress records which index is held,
	/// Update adds up the hold time, and OnButtonDrag or a release cancels it.
	/// </summary>
	bool myIsPressing = false;
	float myPressingTime = 0.0f;
	int myPressingSkillIndex = -1;
	int myPressingPowerRuneIndex = -1;
	bool myIsShowingTooltip = false;
	
	// A singleton pattern for avoiding repeated calls to GetUIWindowWithName()
	public static UITeam Singleton
	{
		get
		{
			// The first access looks the window up by name and runs Init, so delegates and
			// OnWindowChange exist even before Start; Init guards its one-time setup, so the later
			// call from Start only refetches the child panels.
			if (mySingleton == null)
			{
				UITeam window = UIWindow.GetUIWindowWithName("UITeam") as UITeam;
				window.Init();
				mySingleton = window;
			}
			return mySingleton;
		}
	}
	
	public HenchTeamData NewHenchTeamData
	{
		get { return this.newHenchTeamData; }
	}
	
	#region Unity Functions
	public override void Start()
	{
		base.Start();
		this.Init();
	}

	public override void Update ()
	{
		base.Update ();
		
		if (myIsPressing)
		{
			// Time counts only while a skill or power button is held; after 0.9 seconds the
			// tooltip is shown once, as myIsShowingTooltip stays true until release or drag resets
			// it.
			if (myPressingSkillIndex >= 0 || myPressingPowerRuneIndex >= 0)
			{
				myPressingTime += Time.deltaTime;
				if (myPressingTime > 0.9f &&
					myIsShowingTooltip == false)
				{
					
					this.myIsShowingTooltip = true;
					// OnButtonPress sets at most one of the two indexes per press, so only one
					// tooltip kind is ever shown.
					if (myPressingSkillIndex >= 0)
					{
						this.ShowSkillTooltip(myPressingSkillIndex);
					}
					else if (myPressingPowerRuneIndex >= 0)
					{
						this.ShowPowerRuneTooltip(myPressingPowerRuneIndex);
					}
				}
			}
		}
		
		
		// Escape (the Android back key) acts like the HUD back button when both the HUD and the
		// tutorial allow it; if only the tutorial forbids it, a notice box appears instead.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
			{
				if (MainTutorialManager.IsOkToUseAndroidBackButton)
					OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
				else
					ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null,
						LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Executes when the UI is first being loaded in.
	/// </summary>
	private void Init()
	{
		if (myWindow == null) // initialize only once
		{
			this.myWindow = gameObject.GetComponent<UIWindow>();
			this.myWindow.OnWindowChange = UpdateValues;
		}
		if (myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer (gameObject);
			myUIRegiter.SetOnButtonClickDelegate (OnButtonClick);
			myUIRegiter.SetOnImageButtonClickDelegate(OnImageButtonClick);
			myUIRegiter.SetOnCheckboxSelectDelegate(OnCheckboxSelect);
			
			// The editor gets hover tooltips, while device builds get press and drag handlers that
			// drive the long-press tooltip in Update.
			if (Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.OSXEditor)
			{
				myUIRegiter.SetOnButtonTooltipDelegate(OnButtonTooltip);
			}
			else
			{
				myUIRegiter.SetOnButtonPressDelegate(OnButtonPress);
				myUIRegiter.SetOnButtonDragDelegate(OnButtonDrag);
			}
		}
		
		// Unlike the guarded blocks above, the child panels are fetched again on every Init call.
		scriptTeamInfo = myWindow.GetComponentInChildren<UITeamInfo>();
		scriptTeamSPC = myWindow.GetComponentInChildren<UITeamSPCAbility>();
	}
	
	void OnDestroy()
	{
		mySingleton = null;
	}
	
	void UpdateValues(bool isOpening)
	{
		// Nothing is loaded until the user table and player record exist.
		if (UserDataTable.Singleton == null) return;
		myPlayerData = UserDataTable.Singleton.Player;
		if (myPlayerData == null ) return;
		
		
		if (isOpening)
		{
			//Check does the team have any changes yet.
			hasMadeTeamChanges = false;
			
			// Returning from the stable keeps newHenchTeamData, which may hold the member just
			// picked, and only redraws the difference against the snapshot taken before the swap.
			if(myIsTemporaryClosed)
			{
				myIsTemporaryClosed = false;
				
				//refresh the team difference
				GetComponentInChildren<UITeamInfoDifference>().SetDifference(oldHenchTeamData, newHenchTeamData);
			
			}
			else
			{
			
				// A full open rebuilds the working copy from the player's active team, ticks its
				// checkbox, shows the table's current team and gives the difference panel two
				// nulls.
				CloneCurrentTeam(myPlayerData.TeamID);
				GetCurrentTeamPreSet();
				LoadCurrentTeam(currentTeamId);
				UpdateTeamInfo(curTeamData);
				GetComponentInChildren<UITeamInfoDifference>().SetDifference((HenchTeamData)null, null);
				
			}
		}
		else
		{
			// A real close returns to the town or campus screen, depending on which menu the
			// navigation window shows.
			if(!myIsTemporaryClosed)
			{
				if (UINavigation.Singleton.ShowingTownMenu)
					ScreenManager.Singleton.changeScreen(ScreenManager.Screen.Town, null, true);
				else ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus, null, true);
			}
		}
	}
	
	/// <summary>
	/// Use the user's stored preferred team if any.
	/// </summary>
	void GetCurrentTeamPreSet()
	{
		
		ZENTATROLogger.Log("myPlayerData.TeamID" + myPlayerData.TeamID);
		
		// If no id branch matches, checkboxChosenTeam keeps whatever it held before, and team 1's
		// box is ticked only when that value is null.
		currentTeamId = myPlayerData.TeamID;
		
		if (currentTeamId.Equals("1")) checkboxChosenTeam = myWindow.GetUICheckbox("checkbox_team1");
		else if (currentTeamId.Equals("2")) checkboxChosenTeam = myWindow.GetUICheckbox("checkbox_team2");
		else if (currentTeamId.Equals("3")) checkboxChosenTeam = myWindow.GetUICheckbox("checkbox_team3");
		else if (currentTeamId.Equals("4")) checkboxChosenTeam = myWindow.GetUICheckbox("checkbox_team4");
		else if (currentTeamId.Equals("5")) checkboxChosenTeam = myWindow.GetUICheckbox("checkbox_team5");
		
		if(checkboxChosenTeam != null) 
		{
			checkboxChosenTeam.value = true;
		}
		else 
		{
			myWindow.GetUICheckbox("checkbox_team1").value = true;
		}
	}
	
	/// <summary>
	/// Sets the information for the chosen team.
	/// </summary>
	void LoadCurrentTeam(string currentTeamId)
	{
		// curTeamData comes from the table's CurTeamData.
		curTeamData = HenchTeamDataTable.Singleton.CurTeamData;
	}
	
	#region SetTeam
	
	/// <summary>
	/// Each member write first clones the working copy into oldHenchTeamData, so the difference
	/// panel and the leader-change check in OnSuccessfulCall compare against the pre-edit team. A
	/// slot other than MAIN or ASSIST writes no member, yet still flags a change, redraws the
	/// panels and sends an edit request.
	/// </summary>
	public void SetTeamMember(HenchSlot slot, HenchUserData henchUserData)
	{
		if (slot == HenchSlot.MAIN)
		{
			oldHenchTeamData = newHenchTeamData.Clone();
			
			
			ZENTATROLogger.Log("SetTeamMember (MAIN)" + newHenchTeamData);
			
			
			this.newHenchTeamData.SetMember(0, henchUserData);
		}
		else if (slot == HenchSlot.ASSIST)
		{
			oldHenchTeamData = newHenchTeamData.Clone();
			
			
			ZENTATROLogger.Log("SetTeamMember (SUB)" + newHenchTeamData);
			
			
			this.newHenchTeamData.SetMember(1, henchUserData);
		}
		
		this.hasMadeTeamChanges = true;
		
		this.UpdateTeamInfo(newHenchTeamData);
		
		// Runs after hasMadeTeamChanges is set, because SaveTeamConfiguration needs the flag.
		SaveTeamConfiguration();
	}
	
	#endregion
	
	#region Info Display
	
	void UpdateTeamInfo(HenchTeamData teamData)
	{
		// The info and special-ability panels are each reset and then given the same team.
		scriptTeamInfo.ResetInfo();
		scriptTeamSPC.ResetInfo();
		scriptTeamInfo.SetInfo(teamData);
		scriptTeamSPC.SetInfo(teamData);
	}
	
	#endregion
	
	#region Custom Functions
	void SaveTeamConfiguration()
	{
		// Save the new team configuration to the database via server
		if (newHenchTeamData != null && hasMadeTeamChanges)
		{
			JaltaTo.ClientNetwork.EDIT_TEAM(this, newHenchTeamData);
		}
	}
	
	void UpdateHenchView(HenchTeamData teamData)
	{
		UIHenchView.Singleton.CurTeam = teamData;
	}
	#endregion
	
	
	/// <summary>
	/// Makes preset_number the shown team. curTeamData becomes the table's entry, the working copy
	/// is rebuilt from it, pending changes are dropped and the hench view gets the team. The
	/// checkbox name is built by appending the id, so "5" gives "checkbox_team5".
	/// </summary>
	void ChoosePresetTeam(string preset_number)
	{
		currentTeamId = preset_number;
		curTeamData = HenchTeamDataTable.Singleton.Find(preset_number);
		checkboxChosenTeam = myWindow.GetUICheckbox("checkbox_team" + preset_number);
		CloneCurrentTeam(preset_number);//save the state - before edit state
		hasMadeTeamChanges = false;
		UpdateHenchView(curTeamData);
	}
	
	void CloneCurrentTeam(string currentTeamId)
	{
		ZENTATROLogger.Log("=========CloneCurrentTeam=========");
		
		// This local curTeamData hides the field of the same name, so the field is left unchanged;
		// the preset must exist, because Find's result is cloned without a null check.
		HenchTeamData curTeamData = HenchTeamDataTable.Singleton.Find(currentTeamId);
		newHenchTeamData = curTeamData.Clone();
		// The clone is given the requested id explicitly, so an edit request carries that preset's
		// id.
		newHenchTeamData.ID = currentTeamId;
		
	}
	
	public bool HenchExistInSavedTeams(HenchUserData data)
	{
		// Scans presets "1" to "5" and returns true if the hench is a member of any of them,
		// checking all five even after a hit. It returns false for null data, no player, or an
		// empty player team id.
		bool exist = false;
		if(data == null) return false;
		
		UserData userData = UserDataTable.Singleton.Player;
		if(userData == null) return false;
		
		string teamID = userData.TeamID;
		if(teamID == null || teamID.Equals(string.Empty)) return false;
		
		HenchTeamData teamData = null;
		
		teamData = HenchTeamDataTable.Singleton.Find("1");
		if(teamData != null && teamData.IsMember(data))
		{
			exist = true;
		}
		
		teamData = HenchTeamDataTable.Singleton.Find("2");
		if(teamData != null && teamData.IsMember(data))
		{
			exist = true;
		}
		
		teamData = HenchTeamDataTable.Singleton.Find("3");
		if(teamData != null && teamData.IsMember(data))
		{
			exist = true;
		}
		
		teamData = HenchTeamDataTable.Singleton.Find("4");
		if(teamData != null && teamData.IsMember(data))
		{
			exist = true;
		}
		
		teamData = HenchTeamDataTable.Singleton.Find("5");
		if(teamData != null && teamData.IsMember(data))
		{
			exist = true;
		}
		
		return exist;
	}
	
	/// <summary>
	/// Same scan as above, but a preset counts only when its id differs from the player's active
	/// TeamID. For example, with TeamID "2" and the hench in teams 2 and 4, team 2 is skipped and
	/// team 4 gives true; membership in team 2 alone gives false.
	/// </summary>
	public bool HenchExistInOtherTeams(HenchUserData data)
	{
		bool exist = false;
		if(data == null) return false;
		
		UserData userData = UserDataTable.Singleton.Player;
		if(userData == null) return false;
		
		string teamID = userData.TeamID;
		if(teamID == null || teamID.Equals(string.Empty)) return false;
		
		HenchTeamData teamData = null;
		
		teamData = HenchTeamDataTable.Singleton.Find("1");
		if(teamData != null && teamData.IsMember(data) && teamID.Equals("1") == false)
		{
			exist = true;
		}
		
		teamData = HenchTeamDataTable.Singleton.Find("2");
		if(teamData != null && teamData.IsMember(data) && teamID.Equals("2") == false)
		{
			exist = true;
		}
		
		teamData = HenchTeamDataTable.Singleton.Find("3");
		if(teamData != null && teamData.IsMember(data) && teamID.Equals("3") == false)
		{
			exist = true;
		}
		
		teamData = HenchTeamDataTable.Singleton.Find("4");
		if(teamData != null && teamData.IsMember(data) && teamID.Equals("4") == false)
		{
			exist = true;
		}
		
		teamData = HenchTeamDataTable.Singleton.Find("5");
		if(teamData != null && teamData.IsMember(data) && teamID.Equals("5") == false)
		{
			exist = true;
		}
		return exist;
	}

	public bool NewTeamContainsHench(HenchUserData data)
	{
		// Looks only at the unsaved working copy, not at the stored presets.
		if (newHenchTeamData == null) return false;
		if(newHenchTeamData.IsMember(data))
		{
			return true;
		}
		return false;
	}
	
	#region Tooltips

	void ShowSkillTooltip(int skillIndex)
	{
		// A negative index hides the tooltip; a missing skill at a valid index leaves the tooltip
		// untouched.
		if (skillIndex < 0)
		{
			UITooltip.ShowText(null);
			return;
		}
			
		if (newHenchTeamData != null &&
			newHenchTeamData.GetSkill(skillIndex) != null)
		{
			string tooltipText = string.Empty;
			tooltipText += "[FF8000]" + LocalizeUILabel.Get(newHenchTeamData.GetSkill(skillIndex).NameID, "SKILL_NAME") + "\n";
			tooltipText += "[FFFFFF]" + LocalizeUILabel.Get(newHenchTeamData.GetSkill(skillIndex).DescriptionID, "SKILL_DESCRIPTION") + "\n";
			// The rune's colour tag is picked from SkillData.RuneColorCode by the rune's enum
			// value, followed by its name and cost, as in "<Rune> x <RuneCost>".
			tooltipText += SkillData.RuneColorCode[(int)newHenchTeamData.GetSkill(skillIndex).Rune] + newHenchTeamData.GetSkill(skillIndex).Rune.ToString() + " x " + newHenchTeamData.GetSkill(skillIndex).RuneCost;

			UITooltip.ShowText(tooltipText);
		}
	}
	
	void ShowPowerRuneTooltip(int powerRuneIndex)
	{
		if (powerRuneIndex < 0)
		{
			UITooltip.ShowText(null);
			return;
		}
			
		// The index picks a working-copy member (0 is the leader, 1 the assist, as SetTeamMember
		// writes them), and a BombData built from it supplies the rune type and BombCondition; an
		// empty slot shows nothing.
		HenchUserData henchUserData = newHenchTeamData.GetMember(powerRuneIndex);
		BombData bomb = null;
		if (henchUserData != null)
		{
			bomb = new BombData(henchUserData);
		}
		
		if (bomb != null &&
			henchUserData != null)
		{
			string tooltipText = string.Empty;
			tooltipText += "[FF8000]" + LocalizeUILabel.Get(henchUserData.BombNameID, "POW_NAME") + "\n";
			tooltipText += "[FFFFFF]" + LocalizeUILabel.Get(henchUserData.BombDescriptionID, "POW_DESCRIPTION") + "\n";
			tooltipText += SkillData.RuneColorCode[(int)bomb.RuneType] + bomb.RuneType.ToString() + " x " + bomb.BombCondition;

			UITooltip.ShowText(tooltipText);
		}
	}
	
	#endregion
	


	public static void OpenUIForTeamEdit()
	{
		// Singleton is read before Open so Init has already pointed OnWindowChange at
		// UpdateValues; ToReInit is set to true first.
		UIWindow window = GetUIWindowWithName("UITeam");
		
		Singleton.ToReInit = true;
		window.Open(true);
		
		// When the hench view is closed, the team view is requested through OpenWithChangeView
		// before opening it; when it is already open, ViewKind is set directly.
		if (!UIHenchView.Singleton.IsOpened)
		{
			UIHenchView.Singleton.OpenWithChangeView = UIHenchView.HenchViewKind.TEAM_VIEW;
			UIHenchView.Singleton.Open(true);
		}
		else
		{
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.TEAM_VIEW;
		}
		
		UIHenchView.Singleton.ShowTeamEditButton = false;
		
		if (UIHUD.GetUI_HUDMain() != null)
		{
			UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
		}
		
		if (UINavigation.Singleton != null)
		{
			UINavigation.Singleton.Close();
		}
		
		if (GetUIWindowWithName("UISidebar") != null)
		{
			GetUIWindowWithName("UISidebar").Close();
		}
		
		if (GetUIWindowWithName("UIQuestArrow") != null)
		{
			GetUIWindowWithName("UIQuestArrow").Close();
		}
	}
	
	#region UI Callbacks
	
	void OnButtonClick(UIButton button)
	{
		// Clicks are ignored while this window is closed or the store is open; the image-button
		// and checkbox handlers begin with the same guard.
		if (IsOpened == false || UIStore.GetUIStore().IsOpened) return;
		
		UIWindow uiCampusHUD = UIHUD.GetUI_HUDMain().GetUIWindow();

		if (button == (uiCampusHUD.GetUIButton("button_townMap"))
		|| button == (uiCampusHUD.GetUIButton("button_back")))
		{
			// Leaving needs a leader in the table's current team; otherwise a notice is shown and
			// the window stays open.
			if (HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) == null)
			{
				ShowConfirmMessagebox(LocalizeUILabel.Get("115_DESCRIPTION", "MESSAGEBOX"), null,
					LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				return;
			}
			
			// The analytics label is the leader's HenchID, followed by "_" and the assist's
			// HenchID when an assist exists, for example "A_B", or just "A" with no assist.
			string henchIDsToTrack = null;
			
			if (HenchTeamDataTable.Singleton != null)
			{
				if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0) != null)
					henchIDsToTrack = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).HenchID;
				if(HenchTeamDataTable.Singleton.CurTeamData.GetMember(1) != null)
					henchIDsToTrack += string.Format("_{0}", HenchTeamDataTable.Singleton.CurTeamData.GetMember(1).HenchID);
			}
			
			AnalyticsManager.Singleton.TrackEventForReliance("Team",
				new string[] {string.Format("Select Team_{0}", currentTeamId), henchIDsToTrack});
			
			// Cleared before Close so that UpdateValues handles this as a full close and not as a
			// hop to the stable.
			myIsTemporaryClosed = false;
			Close();
			
			if (UINavigation.Singleton.ShowingTownMenu)
			{
				UIHUD.OpenUIsForTown();
				UIHUD.Singleton.ShowButtons(false, false, true);
			}
			else
			{
				UIHUD.OpenUIsForCampus();
				UIHUD.Singleton.ShowButtons(true, false, true);
			}
		}
	}
	
	void OnImageButtonClick(UIImageButton button)
	{
		if (IsOpened == false || UIStore.GetUIStore().IsOpened) return;
		
		// The tutorial manager can veto the click; checkbox clicks and network successes go
		// through the same kind of veto.
		if (MainTutorialManager.Singleton != null && 
			!MainTutorialManager.Singleton.OnImageButtonClick(this, button))
		{
			return;
		}
		
		
		
		UIWindow stableWindow = null;
		if (button == myWindow.GetUIImageButton("imagebutton_leaderswap"))
		{
			// Snapshot taken before leaving, so the difference panel compares against the team as
			// it was when the stable opened.
			oldHenchTeamData = newHenchTeamData.Clone();
			stableWindow = UIWindow.GetUIWindowWithName("UIStable");
			UIStable.Singleton.WindowFor = UIStable.UIStableFor.FOR_TEAMSETUP_MAINHENCH;
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_supportswap"))
		{
			// The assist can't be swapped until the shown team has a leader.
			if (curTeamData.GetMember(0) == null)
			{
				ShowConfirmMessagebox(LocalizeUILabel.Get("62_DESCRIPTION", "MESSAGEBOX"), null,
					LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				return;
			}
			
			oldHenchTeamData = newHenchTeamData.Clone();
			stableWindow = UIWindow.GetUIWindowWithName("UIStable");
			UIStable.Singleton.WindowFor = UIStable.UIStableFor.FOR_TEAMSETUP_ASSISTHENCH;
		}

		
		if (stableWindow != null)
		{
			// Set before switching, so the close this causes keeps the current screen and the
			// later reopen keeps the working copy.
			myIsTemporaryClosed = true;
			
			SwitchWindows(myWindow, stableWindow);
			
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.STABLE_VIEW;
		}
	}
	
	void OnCheckboxSelect(UIToggle checkbox)
	{
		if (IsOpened == false || UIStore.GetUIStore().IsOpened) return;
		
		if (MainTutorialManager.Singleton != null && 
			!MainTutorialManager.Singleton.OnCheckboxSelect(this, checkbox))
		{
			return;
		}
		
		// Snapshot taken before any switch; team 5 replaces it with the table's PVPTeamData, and
		// ChooseTeam replaces it when leaving the PVP team.
		oldHenchTeamData = newHenchTeamData.Clone();
		if (checkbox == myWindow.GetUICheckbox("checkbox_team1"))
		{
			ChooseTeam("1");
		}
		else if (checkbox == myWindow.GetUICheckbox("checkbox_team2"))
		{
			ChooseTeam("2");
		}
		else if (checkbox == myWindow.GetUICheckbox("checkbox_team3"))
		{
			ChooseTeam("3");
		}
		else if (checkbox == myWindow.GetUICheckbox("checkbox_team4"))
		{
			ChooseTeam("4");
		}
		else if (checkbox == myWindow.GetUICheckbox("checkbox_team5"))
		{
			oldHenchTeamData = HenchTeamDataTable.Singleton.PVPTeamData;
			ChoosePresetTeam("5");
		}
		
		// The panels show curTeamData as set by ChoosePresetTeam, and the difference panel
		// compares the snapshot with the freshly cloned working copy.
		this.UpdateTeamInfo(curTeamData);
		
		GetComponentInChildren<UITeamInfoDifference>().SetDifference(oldHenchTeamData, newHenchTeamData);
	}
	
	void ChooseTeam(string teamID)
	{
		
		// When the PVP team is the one being left, the snapshot becomes a clone of the target team
		// instead.
		if(currentTeamId.Equals(HenchTeamData.PVPTeamID))
		{
			oldHenchTeamData = HenchTeamDataTable.Singleton.Find(teamID).Clone();
		}
		
		// A select request goes out only if the target is not already the player's active team and
		// it has a leader; its id is kept for error messages. The preset is shown locally either
		// way, without waiting for the reply.
		if (!myPlayerData.TeamID.Equals(teamID)
			&& HenchTeamDataTable.Singleton.Find(teamID).GetMember(0) != null)
		{
			JaltaTo.ClientNetwork.SELECT_TEAM(this, teamID);
			myChosenTeamID = teamID;
		}

		this.ChoosePresetTeam(teamID);
	}
	
	void OnButtonTooltip(UIButton button, bool show)
	{
		// Editor hover passes the slot index to show the tooltip and -1 to hide it: skill buttons
		// 1 to 3 map to 0 to 2, and power buttons 1 and 2 map to 0 and 1.
		if (button == myWindow.GetUIButton("button_SkillAbility1"))
		{
			ShowSkillTooltip(show ? 0 : -1);
		}
		else if (button == myWindow.GetUIButton("button_SkillAbility2"))
		{
			ShowSkillTooltip(show ? 1 : -1);
		}
		else if (button == myWindow.GetUIButton("button_SkillAbility3"))
		{
			ShowSkillTooltip(show ? 2 : -1);
		}
		
		else if (button == myWindow.GetUIButton("button_PowerAbility1"))
		{
			ShowPowerRuneTooltip(show ? 0 : -1);
		}
		else if (button == myWindow.GetUIButton("button_PowerAbility2"))
		{
			ShowPowerRuneTooltip(show ? 1 : -1);
		}
	}
	
	void OnButtonPress(UIButton button, bool isDown)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor)
		{
			return;
		}
		
		// Turn off tooltip
		if (!isDown && myPressingTime > 0.9f)
		{
			myIsShowingTooltip = false;
			ShowSkillTooltip(myPressingSkillIndex = -1);
			ShowPowerRuneTooltip(myPressingPowerRuneIndex = -1);
		}
		
		// Every press or release restarts the timer. Only a press resets the indexes and sets at
		// most one from the button, so pressing any other button leaves both at -1 and Update
		// shows nothing.
		myIsPressing = isDown;
		myPressingTime = 0.0f;
		if (isDown)
		{
			myPressingSkillIndex = -1;
			myPressingPowerRuneIndex = -1;
			if (button == myWindow.GetUIButton("button_SkillAbility1"))
			{
				myPressingSkillIndex = 0;
			}
			else if (button == myWindow.GetUIButton("button_SkillAbility2"))
			{
				myPressingSkillIndex = 1;
			}
			else if (button == myWindow.GetUIButton("button_SkillAbility3"))
			{
				myPressingSkillIndex = 2;
			}
			else if (button == myWindow.GetUIButton("button_PowerAbility1"))
			{
				myPressingPowerRuneIndex = 0;
			}
			else if (button == myWindow.GetUIButton("button_PowerAbility2"))
			{
				myPressingPowerRuneIndex = 1;
			}
		}
	}
	
	void OnButtonDrag(UIButton button, Vector2 dragDelta)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor)
		{
			return;
		}
		
		// Turn off tooltip action due to drag
		myIsPressing = false;
		myPressingTime = 0.0f;
		if (myIsShowingTooltip)
		{
			myIsShowingTooltip = false;
			ShowSkillTooltip(myPressingSkillIndex = -1);
			ShowPowerRuneTooltip(myPressingPowerRuneIndex = -1);
		}
	}
	#endregion
	
	#region implemented network functions
	public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
	{
		if (MainTutorialManager.Singleton != null && 
			!MainTutorialManager.Singleton.OnNetworkEventSuccess(funcID, param))
		{
			return;
		}
		
		if (funcID == JaltaTo.FUNC_ID.FN_ID_SELECT_TEAM)
		{
			ZENTATROLogger.Log("FN_ID_SELECT_TEAM");
			
			// The reply parameter is taken as the selected team id string and used for
			// currentTeamId and the checkbox name.
			string teamData = (string) param;
			this.currentTeamId = teamData;
			this.checkboxChosenTeam = myWindow.GetUICheckbox("checkbox_team" + teamData);
			
			
			hasMadeTeamChanges = false;
			ScreenManager.Singleton.UpdateBoardPieceHench(true);
		}
		else if (funcID == JaltaTo.FUNC_ID.FN_ID_EDIT_TEAM)
		{
			ZENTATROLogger.Log("FN_ID_EDIT_TEAM");
			
			// The reply parameter is taken as the edited team's id and looked up in the table.
			string resultNewTeamWithTeamID = (string) param;
			
			hasMadeTeamChanges = false;
			
			HenchTeamData newTeam = HenchTeamDataTable.Singleton.Find(resultNewTeamWithTeamID);
			if (newTeam != null)
			{
				// The leader counts as changed when exactly one of the old and new leaders is
				// empty, or both exist with different IDs. oldHenchTeamData must hold an earlier
				// snapshot for this check.
				if ((oldHenchTeamData.GetMember(0) == null && newTeam.GetMember(0) != null) ||
					(oldHenchTeamData.GetMember(0) != null && newTeam.GetMember(0) == null) ||
					(oldHenchTeamData.GetMember(0) != null && newTeam.GetMember(0) != null && oldHenchTeamData.GetMember(0).ID.Equals(newTeam.GetMember(0).ID) == false))
				{
					DailyMissionManager.CheckDailyMissions (DailyMissionData.CountCondKind.TEAMLEADER_CHANGE, newTeam);
				}
			}
			
			//if the newly edited team is not in use
			if (newTeam.GetMember(0) != null &&
				HenchTeamDataTable.Singleton.Find(resultNewTeamWithTeamID).IsInUse == false)
			{
				if (resultNewTeamWithTeamID.Equals(HenchTeamData.PVPTeamID) == false)
				{
					JaltaTo.ClientNetwork.SELECT_TEAM(this, resultNewTeamWithTeamID);
					myChosenTeamID = resultNewTeamWithTeamID;
				}
			}
			else if (newTeam.GetMember(0) == null &&
					HenchTeamDataTable.Singleton.Find(resultNewTeamWithTeamID).IsInUse)
			{
				ZENTATROLogger.Log("Edited TeamID: " +
					newTeam.ID +
					" is in use, but the leader hench hasn't been set. Other team will be selected for in use",
					ZENTATROLogger.LEVEL.WARNING);
			}
			else
			{
				if (ScreenManager.Singleton != null)
				{
					ScreenManager.Singleton.UpdateBoardPieceHench(true);
				}
			}
			
			// Quests are checked with the function id's name after every successful edit.
			QuestManager.CheckQuests(funcID.ToString(), newTeam, true);
		}
	}
	
	public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.INVALID)
	{
		// Known rejection codes show a localized notice and leave the page as it is; FAIL,
		// FAIL_EMPTY_LEADER and any other code open the reload box.
		ZENTATROLogger.Log("FuncID: " + funcID +
			" Result: " + resultCode);
		
		if (resultCode == JaltaTo.RESULT_CODE.FAIL_USEDIN_OTHERTEAM)
		{
			ShowConfirmMessagebox(LocalizeUILabel.Get("63_DESCRIPTION", "MESSAGEBOX"), null,
				LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
		}
		else if(resultCode == JaltaTo.RESULT_CODE.FAIL_PVP_TEAM)
		{
			ShowConfirmMessagebox(LocalizeUILabel.Get("114_DESCRIPTION", "MESSAGEBOX"), null,
				LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
		}
		else if (resultCode == JaltaTo.RESULT_CODE.FAIL_USED_TEAM)
		{
			ShowConfirmMessagebox(LocalizeUILabel.Get("64_DESCRIPTION", "MESSAGEBOX"), null,
				LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
		}
		else if (resultCode == JaltaTo.RESULT_CODE.FAIL_ALREADY_HANDLED)
		{
			ShowConfirmMessagebox(LocalizeUILabel.Get("65_DESCRIPTION", "MESSAGEBOX"), null,
				LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
		}
		else if (resultCode == JaltaTo.RESULT_CODE.FAIL)
		{
			NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode + " for NewHenchTeam ID " + this.newHenchTeamData.ID);
		}
		else if (resultCode == JaltaTo.RESULT_CODE.FAIL_EMPTY_LEADER)
		{
			// An edit failure names the working copy's id, and a select failure names the last id
			// sent to SELECT_TEAM.
			string teamIDUsed = (funcID == JaltaTo.FUNC_ID.FN_ID_EDIT_TEAM)? this.newHenchTeamData.ID : myChosenTeamID;
			NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode + " for " + teamIDUsed);
		}
		else
		{
			// unexpected error, show reload messagebox
			NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
		}
	}
	#endregion
	
}
