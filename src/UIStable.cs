/*
 * Shows the player's henches as a scrollable grid and lets the user inspect, favorite and sell
 * them, or pick them for team setup, random mixing, fusion or evolving, with WindowFor choosing
 * the mode. Opening goes through Open, OpenForMix or OpenUIForStable, which set WindowFor first;
 * the window-change callback UpdateValues then resets the controls and calls UpdateHenchUserList,
 * which fetches a race-filtered, optionally sorted list and starts a coroutine that adds slots to
 * the grid a batch per frame. Clicks reach OnButtonClick, OnImageButtonClick and OnCheckboxClick
 * through the UICompRegister delegates; these fill the info panel and the candidate IDs, and
 * SelectHenchToUse hands the choice to the team, mix or fusion window. Selling and buying slots go
 * through ClientNetwork and finish in OnSuccessfulCall or OnFailedCall. The candidate IDs and
 * checkbox references outlive a single opening, and OpenForMix writes them before the window
 * opens.
 */
using UnityEngine;
using JaltaTo;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIStable : UIWindow, NetworkCaller
{
#region CONSTANTS
	/// <summary>
	/// Uniform local scale given to every instantiated slot, button or checkbox, as it is parented
	/// to the grid.
	/// </summary>
	const float SCALE_HENCH_SLOT = 0.9f;
	/// <summary>
	/// Batch size for the generation coroutines, which yield when the loop index i is a multiple of
	/// it. With 40, the first yield comes right after slot 0, then after slots 1 to 40, and so on,
	/// so 40 slots appear per frame after the first. The count uses the list index, so henches a
	/// list skips still count toward a batch.
	/// </summary>
	private int ONCE_LOADING_COUNT = 40;
#endregion CONSTANTS

#region SINGLETON
	private static UIStable mySingleton = null;
	/// <summary>
	/// Looks the window up by name on first access, runs Init on it and caches it. Init itself
	/// stores mySingleton, so the assignment below stores the same object. Start also calls Init,
	/// and whichever of the two runs second only logs a warning.
	/// </summary>
	public static UIStable Singleton
	{
		get
		{
			if (mySingleton == null)
			{
				UIStable cachedUI = (UIStable)(GetUIWindowWithName("UIStable"));
				cachedUI.Init();
				mySingleton = cachedUI;
			}

			return mySingleton;
		}
	}
#endregion SINGLETON

#region STABLEFOR
	/// <summary>
	/// Mode of the window. It decides the title, which generation coroutine runs, whether slots are
	/// buttons or checkboxes, and what Select and Back do. The _START variants behave like their
	/// base mode while picking, but Back from them leaves to the campus screen, and
	/// SelectHenchToUse turns them into FOR_RANDMIX or FOR_FUSE.
	/// </summary>
	public enum UIStableFor
	{
		NONE,
		FOR_STABLE,
		FOR_TEAMSETUP_MAINHENCH,
		FOR_TEAMSETUP_ASSISTHENCH,

		FOR_RANDMIX,
		FOR_RANDMIX_HENCHA,
		FOR_RANDMIX_HENCHB,
		FOR_RANDMIX_START,

		FOR_EVOLVE,
		FOR_FUSE,
		FOR_FUSE_START,
	}

	/// <summary>
	/// Must be set before opening, because UpdateValues reads it when the window opens.
	/// UpdateHenchUserList and SelectHenchToUse also rewrite it while the window is in use.
	/// </summary>
	public UIStableFor WindowFor = UIStableFor.FOR_STABLE;
#endregion STABLEFOR

#region SORTKIND
	/// <summary>
	/// Each stat has an ascending and a descending kind; NONE asks the table for its unsorted
	/// query, which is the only one that takes the onlyPlayerHench flag.
	/// </summary>
	public enum SortKind
	{
		NONE,
		SORT_BY_LEVEL_IN_ASCENDING,
		SORT_BY_LEVEL_IN_DESCENDING,
		SORT_BY_HP_IN_ASCENDING,
		SORT_BY_HP_IN_DESCENDING,
		SORT_BY_ATTACK_IN_ASCENDING,
		SORT_BY_ATTACK_IN_DESCENDING,
		SORT_BY_SPEED_IN_ASCENDING,
		SORT_BY_SPEED_IN_DESCENDING,
		SORT_BY_SPECIAL_IN_ASCENDING,
		SORT_BY_SPECIAL_IN_DESCENDING,
		SORT_BY_RARITY_IN_ASCENDING,
		SORT_BY_RARITY_IN_DESCENDING,
	}

	/// <summary>
	/// UpdateValues never resets this value, so the chosen order carries over to later openings.
	/// </summary>
	public SortKind SortFor = SortKind.NONE;
#endregion SORTKIND

#region COMPONENTS REFERENCES
	// Main
	public UIGrid GridHenchList;
	/// <summary>
	/// Captured once in Init. Rebuilds restore only its y value; they keep the grid's current x and
	/// z.
	/// </summary>
	private Vector3 originalGridPosition;
	/// <summary>
	/// Base clip region of the grid's UIPanel as captured in Init, restored together with the y
	/// position on every rebuild so each new list starts from the grid's initial placement.
	/// </summary>
	private Vector4 originalGridClipping;

	// Prefabs
	public GameObject PrefabButtonHench;
	public GameObject PrefabCheckboxHench;
	public GameObject ParentSortOptions;
	public GameObject ParentHenchBasicInfo;
	public GameObject ParentNoHenchInfo;
	public GameObject ParentStableCapacity;
	public GameObject ParentHenchList;
	public UIHenchSkillInfo HenchSkillInfo;
	public UITeamInfoDifference TeamHenchDifference;
#endregion COMPONENTS REFERENCES

#region HENCH MIXING
	/// <summary>
	/// Toggle now holding candidate A, or the single pick in fuse and evolve modes. It is used to
	/// untick the old box when another is picked, and is compared by reference when a box is
	/// unticked.
	/// </summary>
	private UIToggle myCheckboxForCandidateA = null;
	/// <summary>
	/// User hench ID of the first mix candidate. An empty string means no candidate; slot names
	/// carry the same ID after their second '_'.
	/// </summary>
	public string MixingCandidateA_ID = String.Empty;

	private UIToggle myCheckboxForCandidateB = null;
	public string MixingCandidateB_ID = String.Empty;

	/// <summary>
	/// UpdateValues copies A here before clearing it when the window opens for FOR_RANDMIX_HENCHA,
	/// and ResetMixingCandidateA copies it back when the user leaves with Back.
	/// </summary>
	private string preMixingCandidateA_ID = String.Empty;	// To remember the previous candidate
	private string preMixingCandidateB_ID = String.Empty;	// To remember the previous candidate
#endregion HENCH MIXING //

#region HENCH MIX
	public string mixHench_candidateID = String.Empty;
#endregion HENCH MIX //

#region HENCH FUSE AND EVOLVE
	/// <summary>
	/// Set by ticking a box in the fuse modes and read by SelectHenchToUse and ChangeViewToFuse;
	/// IsAlreadySelected also keeps this hench out of the fusion list.
	/// </summary>
	public string FuseCandidate_ID = String.Empty;
	/// <summary>
	/// Set by the checkbox handler in FOR_EVOLVE. Opening in a non-mix, non-team mode clears it,
	/// and so do Back and the town map button.
	/// </summary>
	public string EvolveCandidate_ID = String.Empty;
#endregion HENCH FUSE AND EVOLVE //


	// Can be reused
	private UIWindow myWindow = null;
	/// <summary>
	/// Register for this window's layer. Every generated slot is registered with it so that its
	/// clicks reach the handlers wired up in Init.
	/// </summary>
	private UICompRegister myUIRegiter = null;
	/// <summary>
	/// Last highlighted slot, so its highlight can be turned off before the next slot lights up.
	/// </summary>
	private UIButtonHenchSlot preHenchSlot = null;
	/// <summary>
	/// True from the moment a sell or slot purchase request is sent until its callback arrives.
	/// Update ignores Escape meanwhile.
	/// </summary>
	private bool myIsWaitingNetwork = false;

	/// <summary>
	/// Init returns early if the Singleton getter has already run it.
	/// </summary>
	public override void Start()
	{
    		base.Start();
    		Init();
	}

	/// <summary>
	/// Clearing the static makes the next Singleton access find the window again and rerun Init on
	/// it.
	/// </summary>
	void OnDestroy()
	{
    		mySingleton = null;
	}

	/// <summary>
	/// Sets the mode on the window found by name and opens it. Unlike OpenForMix, it leaves the
	/// candidate IDs untouched and does not go through Singleton, so it does not itself trigger
	/// Init.
	/// </summary>
	public static void Open(UIStableFor openFor = UIStableFor.FOR_STABLE)
	{
		UIStable cachedUI = (UIStable)(GetUIWindowWithName("UIStable"));
		cachedUI.WindowFor = openFor;
		cachedUI.Open(true);
	}

	/// <summary>
	/// Reopens the list to replace one mix candidate. The given hench is stored in the other slot,
	/// so CanDisplayThisUserHench hides it and it stays chosen. Example: openFor FOR_RANDMIX_HENCHA
	/// with ID "17" sets B to "17"; UpdateValues then saves and clears A, and "17" is missing from
	/// the list. previouslySelected must not be null. Any other mode returns without opening.
	/// </summary>
	public static void OpenForMix(UIStableFor openFor, HenchUserData previouslySelected)
	{
		if (openFor != UIStableFor.FOR_RANDMIX_HENCHA && openFor != UIStableFor.FOR_RANDMIX_HENCHB)
		{
			return;
		}

		if (openFor == UIStableFor.FOR_RANDMIX_HENCHA)
		{
			UIStable.Singleton.MixingCandidateB_ID = previouslySelected.ID;
		}
		else if (openFor == UIStableFor.FOR_RANDMIX_HENCHB)
		{
			UIStable.Singleton.MixingCandidateA_ID = previouslySelected.ID;
		}

		UIStable.Singleton.WindowFor = openFor;
		UIStable.Singleton.Open(true);
	}

	/// <summary>
	/// Only FOR_STABLE sets the view kind here. The other modes leave it to the ChangeViewTo
	/// methods their callers use.
	/// </summary>
	public override void Open(bool waitForSetting = false)
	{
		base.Open(waitForSetting);

		if (WindowFor == UIStableFor.FOR_STABLE)
		{
			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.STABLE_VIEW;
		}
	}

	/// <summary>
	/// Runs once per singleton instance, guarded by mySingleton. It sets UpdateValues as the
	/// window-change callback, so opening and closing rebuild and clear the list. It also connects
	/// the three click delegates and records the grid's starting y position and clip region.
	/// </summary>
	private void Init()
    	{
		if (mySingleton == null)
		{
    			mySingleton = this;
		}
		else
		{
			// Returning here skips the rest of Init, so a second call never registers the click
			// delegates twice.
			ZENTATROLogger.Log("Try to init again", ZENTATROLogger.LEVEL.WARNING);
			return;
		}

		if (myWindow == null)
		{
			myWindow = this;
			// UpdateValues takes a flag named isOpening and branches on it between the opening and
			// the closing path.
			myWindow.OnWindowChange = UpdateValues;
			myWindow.EnableCleanupUIComps = true;
		}

		if (myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
			myUIRegiter.SetOnImageButtonClickDelegate(OnImageButtonClick);
			myUIRegiter.SetOnCheckboxClickDelegate(OnCheckboxClick);
		}

		// Only the y value is used later; x and z are stored as zero.
		originalGridPosition = new Vector3(0.0f, GridHenchList.transform.localPosition.y, 0.0f);
		originalGridClipping = GridHenchList.GetComponent<UIPanel>().baseClipRegion;
	}

	/// <summary>
	/// Treats Escape, the Android back key, as Back when the HUD allows it. An open sort panel is
	/// closed first; otherwise the HUD back button's handling runs. If the tutorial forbids the
	/// key, message 13 is shown instead.
	/// </summary>
	public override void Update()
	{
		base.Update();

		// While a sell or purchase request is pending, the back key is ignored, so the window
		// cannot be left before the reply arrives.
		if (myIsWaitingNetwork) return;

		if (Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			if (MainTutorialManager.IsOkToUseAndroidBackButton)
			{
				// The sort panel's visibility is read from its x scale, and a value above 0.5
				// counts as open.
				if (ParentSortOptions.transform.localScale.x > 0.5f)
				{
					OnButtonClick(GetUIButton("button_hideSort"));
				}
				else
				{
					OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
				}
			}
			else
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"));
			}
		}
	}

	/// <summary>
	/// On opening, it hides Select and the stable-only controls, shows those controls again only in
	/// FOR_STABLE, sets the title, resets the state for the mode, refreshes capacity, shows the
	/// empty-info placeholder and builds the list. On closing, it hides the sort panel, stops
	/// generation, destroys the slots, hides the skill panel and resets the info panel.
	/// </summary>
	public void UpdateValues(bool isOpening)
	{
		EnableSelectButton(false);

		if (isOpening)
		{
			EnableStableButtons(false);

			if (WindowFor == UIStableFor.FOR_STABLE)
			{
				EnableStableButtons(true);
				GetUILabel("label_stableTitle").text = LocalizeUILabel.Get("LABEL_STABLE", "UI_LABEL");
			}
			else if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START)
			{
				// Opening for a fresh mix clears both view slots and both candidate IDs, so
				// picking starts empty.
				UIHenchView.Singleton.MainHench = null;
				UIHenchView.Singleton.SubHench = null;

				MixingCandidateA_ID = MixingCandidateB_ID = String.Empty;
				GetUILabel("label_stableTitle").text = LocalizeUILabel.Get("LABEL_RANDOM_SELECT", "UI_LABEL");
			}
			else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHA)
			{
				// Keeps the old A for Back, then clears it so A is picked again. B stays set, and
				// CanDisplayThisUserHench hides it from the list.
				preMixingCandidateA_ID = MixingCandidateA_ID;
				MixingCandidateA_ID = String.Empty;

				GetUILabel("label_stableTitle").text = LocalizeUILabel.Get("LABEL_RANDOM_SELECT_A", "UI_LABEL");
			}
			else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
			{
				preMixingCandidateB_ID = MixingCandidateB_ID;
				MixingCandidateB_ID = String.Empty;

				GetUILabel("label_stableTitle").text = LocalizeUILabel.Get("LABEL_RANDOM_SELECT_B", "UI_LABEL");
			}
			else if (WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH || WindowFor == UIStableFor.FOR_TEAMSETUP_ASSISTHENCH)
			{
				// The difference panel stays hidden until a slot is clicked; UpdateBasicHenchInfo
				// shows it.
				ShowParentObject(TeamHenchDifference.gameObject, false);
				GetUILabel("label_stableTitle").text = LocalizeUILabel.Get(WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH ? "LABEL_TEAMCHAGE_MAIN" : "LABEL_TEAMCHAGE_SUB", "UI_LABEL");
			}
			else
			{
				// Reached by FOR_EVOLVE, FOR_FUSE, FOR_FUSE_START and NONE. All of them clear the
				// fuse and evolve IDs and get the fusion title.
				FuseCandidate_ID = EvolveCandidate_ID = String.Empty;
				GetUILabel("label_stableTitle").text = LocalizeUILabel.Get("LABEL_FUSION_SELECT", "UI_LABEL");
			}

			UpdateSpaceAvailable();

			ShowParentObject(ParentHenchBasicInfo, false);
			ShowParentObject(ParentNoHenchInfo, true);

			UpdateHenchUserList();
		}
		else
		{
			ShowParentObject(ParentSortOptions, false);

			// Stops a generation coroutine that is still running, and any pending
			// EnablingSelectButton, so nothing keeps adding slots to the grid cleared next.
			StopAllCoroutines();

			RemoveAndCleanupUIComp(GridHenchList.transform);

			ShowSkillInfo(false);

			UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
			henchInfo.ResetInfo();

			// To remove the branch info when the difference of those is too small
			if (WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH || WindowFor == UIStableFor.FOR_TEAMSETUP_ASSISTHENCH)
			{
				ShowParentObject(TeamHenchDifference.gameObject, false);
			}

			if (WindowFor != UIStableFor.FOR_STABLE && WindowFor != UIStableFor.FOR_RANDMIX_START && WindowFor != UIStableFor.FOR_FUSE_START)
			{
				myCheckboxForCandidateA = myCheckboxForCandidateB = null;
			}
		}
	}

	/// <summary>
	/// Sets the mode without opening the window. The two fresh-mix modes also drop both candidates;
	/// OpenUIForStable calls this before Open.
	/// </summary>
	public void SetInfo(UIStableFor openFor = UIStableFor.FOR_STABLE)
	{
		WindowFor = openFor;

		if (openFor == UIStableFor.FOR_RANDMIX || openFor == UIStableFor.FOR_RANDMIX_START)
		{
			ResetMixingCandidates();
		}
	}

	/// <summary>
	/// Clears the grid and waits for the end of the frame before rebuilding, so clearing and
	/// rebuilding happen in separate frames.
	/// </summary>
	IEnumerator UpdatingHenchUserList()
	{
		RemoveAndCleanupUIComp(GridHenchList.transform);

		yield return new WaitForEndOfFrame();

		UpdateHenchUserList();
	}

	/// <summary>
	/// Fetches the list for the ticked race and the current SortFor, resets the grid's placement
	/// and starts the coroutine for the current mode. It returns before the slots exist and shows
	/// the "no hench" label based on the unfiltered count.
	/// </summary>
	public void UpdateHenchUserList()
	{
		// True only for the stable and team setup modes. The flag reaches the unsorted query only;
		// the sorted queries take just the race and the direction.
		bool onlyPlayerHench = (WindowFor == UIStableFor.FOR_STABLE || WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH || WindowFor == UIStableFor.FOR_TEAMSETUP_ASSISTHENCH);
		List<HenchUserData> henchList = null;
		
		// Sort or generate list
		if (SortFor == SortKind.NONE)
		{
			henchList = HenchUserDataTable.Singleton.GetAllHenchWithRace(RaceToBeShown, onlyPlayerHench);
		}
		else if (SortFor == SortKind.SORT_BY_LEVEL_IN_ASCENDING || SortFor == SortKind.SORT_BY_LEVEL_IN_DESCENDING)
		{
			// Each sorted query gets true only for the _IN_ASCENDING kind, so the DESCENDING kind
			// passes false.
			henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortByLevel(RaceToBeShown, (SortFor == SortKind.SORT_BY_LEVEL_IN_ASCENDING));
		}
		else if (SortFor == SortKind.SORT_BY_HP_IN_ASCENDING || SortFor == SortKind.SORT_BY_HP_IN_DESCENDING)
		{
			henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortByHP(RaceToBeShown, (SortFor == SortKind.SORT_BY_HP_IN_ASCENDING));
		}
		else if (SortFor == SortKind.SORT_BY_ATTACK_IN_ASCENDING || SortFor == SortKind.SORT_BY_ATTACK_IN_DESCENDING)
		{
			henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortByAttack(RaceToBeShown, (SortFor == SortKind.SORT_BY_ATTACK_IN_ASCENDING));
		}
		else if (SortFor == SortKind.SORT_BY_SPEED_IN_ASCENDING || SortFor == SortKind.SORT_BY_SPEED_IN_DESCENDING)
		{
			henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortBySpeed(RaceToBeShown, (SortFor == SortKind.SORT_BY_SPEED_IN_ASCENDING));
		}
		else if (SortFor == SortKind.SORT_BY_SPECIAL_IN_ASCENDING || SortFor == SortKind.SORT_BY_SPECIAL_IN_DESCENDING)
		{
			henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortBySpecial(RaceToBeShown, (SortFor == SortKind.SORT_BY_SPECIAL_IN_ASCENDING));
		}
		else if (SortFor == SortKind.SORT_BY_RARITY_IN_ASCENDING || SortFor == SortKind.SORT_BY_RARITY_IN_DESCENDING)
		{
			henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortByRarity(RaceToBeShown, (SortFor == SortKind.SORT_BY_RARITY_IN_ASCENDING));
		}

		// Reset the position of GridPanel
		GridHenchList.transform.localPosition = new Vector3(GridHenchList.transform.localPosition.x, originalGridPosition.y, GridHenchList.transform.localPosition.z);
		GridHenchList.GetComponent<UIPanel>().baseClipRegion = originalGridClipping;

		// Generate list of hench slot
		if (WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH || WindowFor == UIStableFor.FOR_TEAMSETUP_ASSISTHENCH)
		{
			// The team list holds buttons; the mix and fusion lists hold checkboxes.
			StartCoroutine(IEnumGenerateTeamHenchList(henchList));
		}
		else if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START)
		{
			// Clears the box references before a fresh mix list, because the coroutine reassigns
			// them to the boxes it pre-ticks, in list order.
			myCheckboxForCandidateA = myCheckboxForCandidateB = null;
			StartCoroutine(IEnumGenerateMixHenchList(henchList, MixingCandidateA_ID));
		}
		else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHA)
		{
			// When no B exists, picking A falls back to the fresh two-candidate mode. The
			// coroutine started below already sees the new mode.
			if (String.IsNullOrEmpty(MixingCandidateB_ID))
			{
				WindowFor = UIStableFor.FOR_RANDMIX;
			}

			StartCoroutine(IEnumGenerateMixHenchList(henchList, MixingCandidateB_ID));
		}
		else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
		{
			if (String.IsNullOrEmpty(MixingCandidateA_ID))
			{
				WindowFor = UIStableFor.FOR_RANDMIX;
			}

			StartCoroutine(IEnumGenerateMixHenchList(henchList, MixingCandidateA_ID));
		}
		else if (WindowFor == UIStableFor.FOR_EVOLVE)
		{
			// The evolve list, like the stable list, is made of buttons, so its clicks go through
			// the button handler, not the checkbox handler.
			StartCoroutine(IEnumGenerateEvolveHenchList(henchList));
		}
		else if (WindowFor == UIStableFor.FOR_FUSE || WindowFor == UIStableFor.FOR_FUSE_START)
		{
			StartCoroutine(IEnumGenerateFusionHenchList(henchList));
		}
		else
		{
			StartCoroutine(IEnumGenerateStableHenchList(henchList));
		}

		// Update title if list is empty
		ShowParentObject(GetUILabel("label_nohench").gameObject, henchList.Count == 0);
	}

	/// <summary>
	/// Creates one filled button per hench, named button_NN_ID with a 1-based, two-digit index; the
	/// third hench with ID "A1" becomes "button_03_A1", and index 100 gives "100". Splitting on '_'
	/// yields the ID at part 2, which UpdateBasicHenchInfo and FindHenchSlotFor read. IDs therefore
	/// must not contain '_'.
	/// </summary>
	IEnumerator IEnumGenerateStableHenchList(List<HenchUserData> henchList)
	{
		GameObject button = null;
		UIButtonHenchSlot buttonHench = null;

		for (int i=0; i<henchList.Count; i++)
		{
			// Create button from prefab
			button = (GameObject) Instantiate(PrefabButtonHench);

			button.name = string.Format("button_{0:D2}_{1}", (i+1), henchList[i].ID);
			button.transform.parent = GridHenchList.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one * SCALE_HENCH_SLOT;

			buttonHench = button.GetComponent<UIButtonHenchSlot>();
			buttonHench.SetType(UIButtonHenchSlot.Type.IsFilled, henchList[i]);

			myUIRegiter.RegisterUIButton(buttonHench.ButtonHench);

			// The grid is laid out again after each slot, so the list grows in place while it is
			// built across frames.
			GridHenchList.Reposition();

			if (i % ONCE_LOADING_COUNT == 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Creates an optional erase slot, then a button for each hench not already in the team being
	/// edited. An empty list returns before the erase slot is made.
	/// </summary>
	IEnumerator IEnumGenerateTeamHenchList(List<HenchUserData> henchList)
	{
		if (henchList.Count == 0)
		{
			yield break;
		}

		GameObject button = null;
		UIButtonHenchSlot buttonHench = null;
		// While the PVP team is being edited, every hench is shown as filled and none as in party.
		bool isPVPTeam = UITeam.Singleton.NewHenchTeamData.ID.Equals(HenchTeamDataTable.Singleton.PVPTeamData.ID);

		// Create erase slot button for the main hench
		if (int.Parse(UITeam.Singleton.NewHenchTeamData.ID) != 5 || WindowFor != UIStableFor.FOR_TEAMSETUP_MAINHENCH)
		{
			if (UITeam.Singleton.NewHenchTeamData.GetMember(0) != null || WindowFor != UIStableFor.FOR_TEAMSETUP_MAINHENCH)
			{
				button = (GameObject) Instantiate(PrefabButtonHench);

				// Named with index 00 and ID 0000, so it splits into three parts like the other
				// slots; UpdateBasicHenchInfo recognises it by this full name.
				button.name = "button_00_0000";
				button.transform.parent = GridHenchList.transform;
				button.transform.localPosition = Vector3.zero;
				button.transform.localScale = Vector3.one * SCALE_HENCH_SLOT;

				buttonHench = button.GetComponent<UIButtonHenchSlot>();
				buttonHench.SetType(UIButtonHenchSlot.Type.EraseSlot);
				myUIRegiter.RegisterUIButton(buttonHench.ButtonHench);
			}
		}

		// Create Hench slot button
		int index = 1;

		for (int i=0; i<henchList.Count; i++)
		{
			if (UITeam.Singleton.NewTeamContainsHench(henchList[i]))
			{
				continue;
			}

			// Create button from prefab
			button = (GameObject) Instantiate(PrefabButtonHench);

			// index counts only the slots created, so names stay consecutive after skipped
			// henches, while the batching below still uses i.
			button.name = string.Format("button_{0:D2}_{1}", index++, henchList[i].ID);
			button.transform.parent = GridHenchList.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one * SCALE_HENCH_SLOT;

			buttonHench = button.GetComponent<UIButtonHenchSlot>();
			HenchTeamData teamData = HenchTeamDataTable.Singleton.GetMemberedTeam(henchList[i]);
			// A hench is shown as in party only when it belongs to a team other than the PVP team
			// and the team being edited is not the PVP team.
			if (teamData == null || teamData.ID.Equals(HenchTeamData.PVPTeamID) || isPVPTeam)
			{
				buttonHench.SetType(UIButtonHenchSlot.Type.IsFilled, henchList[i]);
			}
			else
			{
				buttonHench.SetType(UIButtonHenchSlot.Type.InParty, henchList[i]);
			}

			myUIRegiter.RegisterUIButton(buttonHench.ButtonHench);

			GridHenchList.Reposition();

			if (i % ONCE_LOADING_COUNT == 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Builds mix checkboxes for the henches CanDisplayThisUserHench allows, ticks those already
	/// chosen and records their boxes as candidate references. Favorites look distinct, and team
	/// members get a box that is unticked and disabled.
	/// </summary>
	IEnumerator IEnumGenerateMixHenchList(List<HenchUserData> henchList, string candidateID)
	{
		if (henchList.Count == 0)
		{
			yield break;
		}

		GameObject checkbox = null;
		UIButtonHenchSlot buttonHench = null;

		int index = 1;

		for (int i=0; i<henchList.Count; i++)
		{
			if (! CanDisplayThisUserHench(henchList[i]))
			{
				continue;
			}

			// Create checkbox from prefab
			checkbox = (GameObject) Instantiate(PrefabCheckboxHench);

			checkbox.name = string.Format("checkbox_{0:D2}_{1}", index++, henchList[i].ID);
			checkbox.transform.parent = GridHenchList.transform;
			checkbox.transform.localPosition = Vector3.zero;
			checkbox.transform.localScale = Vector3.one * SCALE_HENCH_SLOT;

			buttonHench = checkbox.GetComponentInChildren<UIButtonHenchSlot>();

			UIToggle checkboxComp = checkbox.GetComponent<UIToggle>();
			// Pre-ticked boxes are tied to the reference of the slot that is not being replaced.
			// In the fresh modes, the first ticked box in list order becomes A and the second
			// becomes B, whichever ID each holds.
			if (IsAlreadySelected(henchList[i]))
			{
				checkboxComp.value = true;

				if (WindowFor == UIStable.UIStableFor.FOR_RANDMIX_HENCHA)
				{
					myCheckboxForCandidateB = checkboxComp;
				}
				else if (WindowFor == UIStable.UIStableFor.FOR_RANDMIX_HENCHB)
				{
					myCheckboxForCandidateA = checkboxComp;
				}
				else if (WindowFor == UIStable.UIStableFor.FOR_RANDMIX_START || WindowFor == UIStable.UIStableFor.FOR_RANDMIX)
				{
					if (myCheckboxForCandidateA == null)
					{
						myCheckboxForCandidateA = checkboxComp;
					}
					else if (myCheckboxForCandidateB == null)
					{
						myCheckboxForCandidateB = checkboxComp;
					}
					else
					{
						// A third ticked box only logs an error. It stays ticked and gets no
						// reference.
						ZENTATROLogger.Log("Third picked User hench ID: " + henchList[i].ID + " still selected for WindowFor: " + WindowFor.ToString(), ZENTATROLogger.LEVEL.ERROR);
					}
				}
				else
				{
					// In any other mode, the slot is left without a type and its checkbox is not
					// registered; the loop goes on with the next hench.
					ZENTATROLogger.Log("User hench ID: " + henchList[i].ID + " already selected for WindowFor: " + WindowFor.ToString(), ZENTATROLogger.LEVEL.ERROR);
					continue;
				}
			}

			if (henchList[i].IsFavorite)
			{
				buttonHench.SetType(UIButtonHenchSlot.Type.IsFavorite, henchList[i]);
			}
			else if (! HenchTeamDataTable.Singleton.IsMemberOfTeam(henchList[i]))
			{
				buttonHench.SetType(UIButtonHenchSlot.Type.IsFilled, henchList[i]);
			}
			else
			{
				// Can't select if this hench is member of any team
				checkboxComp.value = false;
				buttonHench.enabled = checkboxComp.enabled = false;

				buttonHench.SetType(UIButtonHenchSlot.Type.InParty, henchList[i]);
			}

			myUIRegiter.RegisterUICheckbox(checkboxComp);

			GridHenchList.Reposition();

			if (i % ONCE_LOADING_COUNT == 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Puts back the A saved when the window opened for FOR_RANDMIX_HENCHA; Back from that mode
	/// calls this.
	/// </summary>
	public void ResetMixingCandidateA()
	{
		MixingCandidateA_ID = preMixingCandidateA_ID;
	}

	public void ResetMixingCandidateB()
	{
		MixingCandidateB_ID = preMixingCandidateB_ID;
	}

	/// <summary>
	/// Clears only the IDs; the checkbox references are handled by UpdateValues and
	/// UpdateHenchUserList.
	/// </summary>
	public void ResetMixingCandidates()
	{
		MixingCandidateA_ID = MixingCandidateB_ID = String.Empty;
	}

	/// <summary>
	/// Evolve list: one button per hench, team members marked as in party but still registered and
	/// clickable, named and batched like the stable list.
	/// </summary>
	IEnumerator IEnumGenerateEvolveHenchList(List<HenchUserData> henchList)
	{
		GameObject button = null;
		UIButtonHenchSlot buttonHench = null;

		for (int i=0; i<henchList.Count; i++)
		{
			// Create button from prefab
			button = (GameObject) Instantiate(PrefabButtonHench);

			button.name = string.Format("button_{0:D2}_{1}", (i+1), henchList[i].ID);
			button.transform.parent = GridHenchList.transform;
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one * SCALE_HENCH_SLOT;

			buttonHench = button.GetComponent<UIButtonHenchSlot>();
			if (! HenchTeamDataTable.Singleton.IsMemberOfTeam(henchList[i]))
			{
				buttonHench.SetType(UIButtonHenchSlot.Type.IsFilled, henchList[i]);
			}
			else
			{
				buttonHench.SetType(UIButtonHenchSlot.Type.InParty, henchList[i]);
			}

			myUIRegiter.RegisterUIButton(buttonHench.ButtonHench);

			GridHenchList.Reposition();

			if (i % ONCE_LOADING_COUNT == 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	public void ResetEvolveCandidate()
	{
		EvolveCandidate_ID = String.Empty;
	}

	/// <summary>
	/// Fusion list: checkboxes for every hench except the current fuse candidate, all shown as
	/// filled. CanDisplayThisUserHench filters only in the mix modes, so here it passes everything.
	/// </summary>
	IEnumerator IEnumGenerateFusionHenchList(List<HenchUserData> henchList)
	{
		if (henchList.Count == 0)
		{
			yield break;
		}

		GameObject checkbox = null;
		UIButtonHenchSlot buttonHench = null;

		int index = 1;

		for (int i=0; i<henchList.Count; i++)
		{
			if (! CanDisplayThisUserHench(henchList[i]) || IsAlreadySelected(henchList[i]))
			{
				continue;
			}

			// Create checkbox from prefab
			checkbox = (GameObject) Instantiate(PrefabCheckboxHench);

			checkbox.name = string.Format("checkbox_{0:D2}_{1}", index++, henchList[i].ID);
			checkbox.transform.parent = GridHenchList.transform;
			checkbox.transform.localPosition = Vector3.zero;
			checkbox.transform.localScale = Vector3.one * SCALE_HENCH_SLOT;

			buttonHench = checkbox.GetComponentInChildren<UIButtonHenchSlot>();
			buttonHench.SetType(UIButtonHenchSlot.Type.IsFilled, henchList[i]);

			UIToggle checkboxComp = checkbox.GetComponent<UIToggle>();
			myUIRegiter.RegisterUICheckbox(checkboxComp);

			GridHenchList.Reposition();

			if (i % ONCE_LOADING_COUNT == 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Returns true when the table holds two or more user henches sharing this hench's HenchID; one
	/// copy gives false.
	/// </summary>
	bool HenchHasMultipleInstances(HenchUserData dataToExamine)
	{
		bool returnValue;

		HenchUserData [] henchWithSameID = HenchUserDataTable.Singleton.GetHenchUserDataWithID(dataToExamine.HenchID, true).ToArray();

		if (henchWithSameID != null && henchWithSameID.Length >= 2)
		{
			returnValue = true;
		}
		else
		{
			returnValue = false;
		}

		return returnValue;
	}

	public void ResetFuseCandidate()
	{
		FuseCandidate_ID = String.Empty;
	}

	/// <summary>
	/// Handles a click on a slot button. The erase slot clears the team slot and returns to the
	/// team window. Any other slot has its ID read from its name, gets highlighted, and fills the
	/// view, the info and skill panels and the favorite box; in team modes it also fills the
	/// difference panel.
	/// </summary>
	void UpdateBasicHenchInfo(UIButton button)
	{
		// Ignore buttons that don't belong to this window
		if (GetUIButton(button.name) == null)
		{
			return;
		}

		// Toggle button to show info
		UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();

		// The panel is reset first, so every early return below leaves it empty.
		henchInfo.ResetInfo();

		// Erase Team Hench
		if (button.name == "button_00_0000")
		{
			UIWindow.ShowParentObject(ParentHenchBasicInfo, false);
			UIWindow.ShowParentObject(ParentNoHenchInfo, true);

			if (WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH)
			{
				HenchTeamData[] mainCamps = HenchTeamDataTable.Singleton.GetTeamsWithLeader(true);

				// Removing the main hench is refused only when exactly one team has a leader and
				// it is the team being edited; with two such teams, the removal goes ahead.
				if (mainCamps.Length == 1 && mainCamps[0].ID.Equals(UITeam.Singleton.NewHenchTeamData.ID))
				{
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("114_DESCRIPTION", "MESSAGEBOX"));
				}
				else
				{
					UITeam.Singleton.SetTeamMember(UITeam.HenchSlot.MAIN, null);

					ChangeViewToTeam();
					UIWindow.SwitchWindows(myWindow, UITeam.Singleton);
				}
			}
			else if (WindowFor == UIStableFor.FOR_TEAMSETUP_ASSISTHENCH)
			{
				UITeam.Singleton.SetTeamMember(UITeam.HenchSlot.ASSIST, null);

				ChangeViewToTeam();
				UIWindow.SwitchWindows(myWindow, UITeam.Singleton);
			}

			return;
		}

		// Show info
		if (WindowFor == UIStableFor.FOR_STABLE)
		{
			// In the stable view a click only shows info, so Select stays hidden.
			EnableSelectButton(false);
		}
		else
		{
			EnableSelectButton(true);
		}

		string[] nameParts = button.name.Split(new char[] {'_'});
		// A name with fewer than three parts has no ID and leaves the reset panel as it is.
		if (nameParts.Length > 2)
		{
			if (preHenchSlot != null)
			{
				preHenchSlot.SetHenchHightLight(false);
			}

			var henchData = HenchUserDataTable.Singleton.Find(nameParts[2]);
			if (henchData == null)
			{
				// An ID missing from the table returns after the old highlight was turned off, so
				// no slot stays lit.
				return;
			}

			preHenchSlot = button.GetComponent<UIButtonHenchSlot>();
			preHenchSlot.SetHenchHightLight(true);

			if (UIHenchView.Singleton != null)
			{
				UIHenchView.Singleton.MainHench = henchData;
			}
			henchInfo.SetInfo(myWindow, henchData);
			HenchSkillInfo.SetInfo(myWindow, henchData);

			// The favorite box shows the clicked hench's current flag, for the favorite handler in
			// OnCheckboxClick.
			GetUICheckbox("checkbox_favoriteHench").value = henchData.IsFavorite;

			UIWindow.ShowParentObject(ParentHenchBasicInfo, true);
			UIWindow.ShowParentObject(ParentNoHenchInfo, false);

			if ((WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH || WindowFor == UIStableFor.FOR_TEAMSETUP_ASSISTHENCH))
			{
				UIWindow.ShowParentObject(TeamHenchDifference.gameObject, true);
				// Compares member 0 in main mode, or member 1 in assist mode, of the team being
				// edited with the clicked hench.
				TeamHenchDifference.SetDifference(WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH ? UITeam.Singleton.NewHenchTeamData.GetMember(0) : UITeam.Singleton.NewHenchTeamData.GetMember(1), henchData);
			}
		}
	}

	/// <summary>
	/// Handles a slot checkbox whose value has just changed. A ticked box is stored as the
	/// candidate for the mode, unticking any box it replaces, and may enable Select and fill the
	/// info panel. An unticked box empties the panel and clears the candidate it held. FOR_STABLE
	/// never reaches here, because its list holds buttons.
	/// </summary>
	void UpdateBasicHenchInfo(UIToggle checkbox)
	{
		if (WindowFor == UIStableFor.FOR_STABLE) 
		{
			ZENTATROLogger.Log("WindowFor: " + WindowFor.ToString() + " Can't be entered this function", ZENTATROLogger.LEVEL.ERROR);
			return;
		}

		string[] nameParts = checkbox.name.Split(new char[] {'_'});
		if (nameParts.Length <= 2)
		{
			ZENTATROLogger.Log("Parsed Checkbox name doesn't produce 3 parts", ZENTATROLogger.LEVEL.ERROR);
			return;
		}

		HenchUserData henchData = HenchUserDataTable.Singleton.Find(nameParts[2]);

		// To deal with candidata - Select and enable buttons
		if (checkbox.value)
		{
			if (henchData == null)
			{
				return;
			}

			bool isOkToUpdateInfo = true;

			// Fresh mix example: ticking X sets A to X, ticking Y sets B to Y, and ticking Z then
			// unticks it again. Favorites are always refused here.
			if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START)
			{
				if (henchData.IsFavorite)
				{
					checkbox.value = false;
					isOkToUpdateInfo = false;
				}
				else if (myCheckboxForCandidateA != null && myCheckboxForCandidateB != null)
				{
					checkbox.value = false;
					isOkToUpdateInfo = false;
				}
				else if (myCheckboxForCandidateA == null)
				{
					MixingCandidateA_ID = henchData.ID;
					myCheckboxForCandidateA = checkbox;
				}
				else if (myCheckboxForCandidateB == null)
				{
					MixingCandidateB_ID = henchData.ID;
					myCheckboxForCandidateB = checkbox;
				}
			}
			else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHA)
			{
				// Replacing A or B is single choice: the old box is unticked and the new one
				// recorded.
				if (myCheckboxForCandidateA != null)
				{
					myCheckboxForCandidateA.value = false;
				}
				MixingCandidateA_ID = henchData.ID;
				myCheckboxForCandidateA = checkbox;
			}
			else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
			{
				if (myCheckboxForCandidateB != null)
				{
					myCheckboxForCandidateB.value = false;
				}
				MixingCandidateB_ID = henchData.ID;
				myCheckboxForCandidateB = checkbox;
			}
			else if (WindowFor == UIStableFor.FOR_FUSE || WindowFor == UIStableFor.FOR_FUSE_START)
			{
				if (myCheckboxForCandidateA != null)
				{
					myCheckboxForCandidateA.value = false;
				}
				FuseCandidate_ID = henchData.ID;
				myCheckboxForCandidateA = checkbox;
			}
			else if (WindowFor == UIStableFor.FOR_EVOLVE)
			{
				if (myCheckboxForCandidateA != null)
				{
					myCheckboxForCandidateA.value = false;
				}
				EvolveCandidate_ID = henchData.ID;
				myCheckboxForCandidateA = checkbox;
			}

			// disable select button if candidate hench hasn't been selected
			bool isSelectable = false;
			if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START)
			{
				if (!String.IsNullOrEmpty(MixingCandidateA_ID) && !String.IsNullOrEmpty(MixingCandidateB_ID))
				{
					isSelectable = true;
				}
			}
			else if (WindowFor == UIStableFor.FOR_FUSE || WindowFor == UIStableFor.FOR_FUSE_START)
			{
				if (!String.IsNullOrEmpty(FuseCandidate_ID))
				{
					isSelectable = true;
				}
			}
			else if (WindowFor == UIStableFor.FOR_EVOLVE)
			{
				if (!String.IsNullOrEmpty(EvolveCandidate_ID))
				{
					isSelectable = true;
				}
			}
			else
			{
				isSelectable = true;
			}

			// Update Info
			if (isOkToUpdateInfo)
			{
				UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
				henchInfo.ResetInfo();

				ShowSkillInfo(false);

				if (UIHenchView.Singleton != null)
				{
					UIHenchView.Singleton.MainHench = henchData;
				}
				henchInfo.SetInfo(myWindow, henchData);
				HenchSkillInfo.SetInfo(myWindow, henchData);

				UIWindow.ShowParentObject(ParentHenchBasicInfo, true);
				UIWindow.ShowParentObject(ParentNoHenchInfo, false);
			}

			if (isSelectable)
			{
				EnableSelectButton(true);
			}
		}
		else	// To deal with candidata - Unselect and disable buttons
		{
			// Reset Info
			UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
			henchInfo.ResetInfo();

			ShowSkillInfo(false);

			UIWindow.ShowParentObject(ParentHenchBasicInfo, false);
			UIWindow.ShowParentObject(ParentNoHenchInfo, true);

			UIHenchView.Singleton.MainHench = null;

			// Disable Select button
			bool isSelectable = true;
			// In mix modes, the candidate is cleared only when the unticked box is the recorded
			// one, so unticking any other box keeps both IDs and leaves Select as it was.
			if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START)
			{
				if (myCheckboxForCandidateA == checkbox)
				{
					MixingCandidateA_ID = String.Empty;
					myCheckboxForCandidateA = null;
					isSelectable = false;
				}
				else if (myCheckboxForCandidateB == checkbox)
				{
					MixingCandidateB_ID = String.Empty;
					myCheckboxForCandidateB = null;
					isSelectable = false;
				}
			}
			else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHA && myCheckboxForCandidateA == checkbox)
			{
				MixingCandidateA_ID = String.Empty;
				myCheckboxForCandidateA = null;
				isSelectable = false;
			}
			else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHB && myCheckboxForCandidateB == checkbox)
			{
				MixingCandidateB_ID = String.Empty;
				myCheckboxForCandidateB = null;
				isSelectable = false;
			}
			else if (WindowFor == UIStableFor.FOR_FUSE || WindowFor == UIStableFor.FOR_FUSE_START)
			{
				// Fuse and evolve clear their ID but keep the unticked box as the reference.
				FuseCandidate_ID = String.Empty;
				myCheckboxForCandidateA = checkbox;
				isSelectable = false;
			}
			else if (WindowFor == UIStableFor.FOR_EVOLVE)
			{
				EvolveCandidate_ID = String.Empty;
				myCheckboxForCandidateA = checkbox;
				isSelectable = false;
			}
			else
			{
				// In every other mode, unticking disables Select.
				isSelectable = false;
			}

			EnableSelectButton(isSelectable);
		}
	}

	/// <summary>
	/// Hands the current pick to the window that asked for it, then switches to that window. The
	/// team modes use the hench in the info panel, while the mix and fuse modes use the stored IDs.
	/// It does nothing when the panel is empty, or in FOR_STABLE and FOR_EVOLVE.
	/// </summary>
	void SelectHenchToUse()
	{
		UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
		if (henchInfo.henchUserData == null)
		{
			return;
		}

		// Update button status
		if (WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH)
		{
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Hench", new string[] { henchInfo.henchUserData.HenchID }, AnalyticsManager.RGACURRENCY.NONE);

			UITeam.Singleton.SetTeamMember(UITeam.HenchSlot.MAIN, henchInfo.henchUserData);
			ChangeViewToTeam();
			UIWindow.SwitchWindows(this, UITeam.Singleton);
		}
		else if (WindowFor == UIStableFor.FOR_TEAMSETUP_ASSISTHENCH)
		{
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Hench", new string[] { henchInfo.henchUserData.HenchID }, AnalyticsManager.RGACURRENCY.NONE);

			UITeam.Singleton.SetTeamMember(UITeam.HenchSlot.ASSIST, henchInfo.henchUserData);
			ChangeViewToTeam();
			UIWindow.SwitchWindows(this, UITeam.Singleton);
		}
		else if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START)
		{
			if (String.IsNullOrEmpty(MixingCandidateA_ID) || String.IsNullOrEmpty(MixingCandidateB_ID))
			{
				ZENTATROLogger.Log("Mixing henches have not been selected", ZENTATROLogger.LEVEL.WARNING);
				return;
			}

			UIRandomMix.GetUI_RandomMix().selectedHencheA = HenchUserDataTable.Singleton.Find(MixingCandidateA_ID);
			UIRandomMix.GetUI_RandomMix().selectedHencheB = HenchUserDataTable.Singleton.Find(MixingCandidateB_ID);
			// From here on, the mode is the plain mix mode, so Back no longer leads to the campus
			// screen.
			WindowFor = UIStable.UIStableFor.FOR_RANDMIX;

			ChangeViewToMixView();
			UIWindow.SwitchWindows(this, UIRandomMix.GetUI_RandomMix());
		}
		else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHA)
		{
			if (String.IsNullOrEmpty(MixingCandidateA_ID))
			{
				ZENTATROLogger.Log("Mixing hench A has not been selected", ZENTATROLogger.LEVEL.WARNING);
				return;
			}

			UIRandomMix.GetUI_RandomMix().selectedHencheA = HenchUserDataTable.Singleton.Find(MixingCandidateA_ID);

			ChangeViewToMixView();
			UIWindow.SwitchWindows(this, UIWindow.GetUIWindowWithName("UIRandomMix"));
		}
		else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
		{
			if (String.IsNullOrEmpty(MixingCandidateB_ID))
			{
				ZENTATROLogger.Log("Mixing hench B has not been selected", ZENTATROLogger.LEVEL.WARNING);
				return;
			}

			UIRandomMix.GetUI_RandomMix().selectedHencheB = HenchUserDataTable.Singleton.Find(MixingCandidateB_ID);

			ChangeViewToMixView();
			UIWindow.SwitchWindows(this, UIWindow.GetUIWindowWithName("UIRandomMix"));
		}
		else if (WindowFor == UIStableFor.FOR_FUSE || WindowFor == UIStableFor.FOR_FUSE_START)
		{
			if (String.IsNullOrEmpty(FuseCandidate_ID))
			{
				ZENTATROLogger.Log("Fusion base hench has not been selected", ZENTATROLogger.LEVEL.WARNING);
				return;
			}

			HenchUserData selectedHench = HenchUserDataTable.Singleton.Find(FuseCandidate_ID);

			// A hench already at its maximum level is refused as a fusion base with message 66;
			// level 30 with maximum 30 is refused.
			if (selectedHench.Level >= selectedHench.MaxLevel)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("66_DESCRIPTION", "MESSAGEBOX"));
			}
			else
			{
				UIFusion.GetUI_Fuse().SetBaseHenchForFusion(selectedHench);
				WindowFor = UIStableFor.FOR_FUSE;

				ChangeViewToFuse();
				UIWindow.SwitchWindows(this, UIFusion.GetUI_Fuse());
			}
		}
	}
#region PUBLIC METHODS //

	/// <summary>
	/// Stops every coroutine, including a generation still running, before the one-frame clear and
	/// rebuild.
	/// </summary>
	public void UpdateHenchs()
	{
		StopAllCoroutines();
		StartCoroutine(UpdatingHenchUserList());
	}

	/// <summary>
	/// Writes "total/capacity" and wraps it in NGUI color tags when the table reports overflow. For
	/// example, 52 henches and 50 slots show as "[FF0000]52/50[-]".
	/// </summary>
	public void UpdateSpaceAvailable()
	{
		if (HenchUserDataTable.Singleton.IsOverflowed)
		{
			myWindow.GetUILabel("label_capacity").text = string.Format("[FF0000]{0}/{1}[-]", HenchUserDataTable.Singleton.HenchTotalNumber, UserDataTable.Singleton.Player.HenchSlotCapacity);
		}
		else
		{
			myWindow.GetUILabel("label_capacity").text = string.Format("{0}/{1}", HenchUserDataTable.Singleton.HenchTotalNumber, UserDataTable.Singleton.Player.HenchSlotCapacity);
		}
	}

	/// <summary>
	/// Swaps the list and the skill panel by moving the hidden one to x 1000, not by deactivating
	/// it. The back handler reads this position, and the skill button is disabled while the skill
	/// panel shows.
	/// </summary>
	void ShowSkillInfo(bool show)
	{
		if (show)
		{
			ParentHenchList.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
			HenchSkillInfo.transform.localPosition = Vector3.zero;

			GetUIButton("button_skillInfo").enabled = false;
		}
		else
		{
			HenchSkillInfo.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
			ParentHenchList.transform.localPosition = Vector3.zero;

			GetUIButton("button_skillInfo").enabled = true;
		}
	}

	/// <summary>
	/// Filters only in the four mix modes. There it rejects the candidate kept in the other slot
	/// and every rarity except EPIC and UNCOMMON. All other modes show every hench.
	/// </summary>
	bool CanDisplayThisUserHench(HenchUserData userHench)
	{
		if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START || WindowFor == UIStableFor.FOR_RANDMIX_HENCHA || WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
		{
			if (userHench.Rarity == HenchData.HenchRarity.LEGENDARY)
			{
				return false;
			}

			if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHA && userHench.ID.Equals(MixingCandidateB_ID))
			{
				return false;
			}

			if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHB && userHench.ID.Equals(MixingCandidateA_ID))
			{
				return false;
			}

			if ((WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START || WindowFor == UIStableFor.FOR_RANDMIX_HENCHA || WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
				&& (userHench.Rarity != HenchData.HenchRarity.EPIC && userHench.Rarity != HenchData.HenchRarity.UNCOMMON))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// The mix modes compare both candidate IDs and the fuse modes the fuse ID. Evolve, team and
	/// stable always return false.
	/// </summary>
	bool IsAlreadySelected(HenchUserData userHench)
	{
		if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_START || WindowFor == UIStableFor.FOR_RANDMIX_HENCHA || WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
		{
			if (MixingCandidateA_ID.Equals(userHench.ID) || MixingCandidateB_ID.Equals(userHench.ID))
			{
				return true;
			}
		}
		else if (WindowFor == UIStableFor.FOR_FUSE || WindowFor == UIStableFor.FOR_FUSE_START)
		{
			if (FuseCandidate_ID.Equals(userHench.ID))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Enabling while the hench view cannot take input is put off to a coroutine; disabling acts at
	/// once.
	/// </summary>
	void EnableSelectButton(bool enable)
	{
		if (enable && UIHenchView.Singleton != null && ! UIHenchView.Singleton.CanGetInput)
		{
			StartCoroutine(EnablingSelectButton());
			return ;
		}

		// To enable with time to make model but its collider
		ShowParentObject(myWindow.GetUIButton("button_henchInfoSelectHench").gameObject, enable);
		myWindow.GetUIButton("button_henchInfoSelectHench").isEnabled = enable;
	}

	IEnumerator EnablingSelectButton()
	{
		// Checks every 0.01 seconds until the view accepts input, then shows and enables Select.
		while (! UIHenchView.Singleton.CanGetInput)
		{
			yield return new WaitForSeconds(0.01f);
		}

		ShowParentObject(myWindow.GetUIButton("button_henchInfoSelectHench").gameObject, true);
		myWindow.GetUIButton("button_henchInfoSelectHench").isEnabled = true;
	}

	/// <summary>
	/// Toggles the favorite box, the sell button and the capacity panel together. The favorite box
	/// is unticked even when enabled.
	/// </summary>
	void EnableStableButtons(bool enable)
	{
		ShowParentObject(GetUICheckbox("checkbox_favoriteHench").gameObject, enable);
		GetUICheckbox("checkbox_favoriteHench").value = false;

		ShowParentObject(GetUIButton("button_sellHench").gameObject, enable);

		ShowParentObject(ParentStableCapacity, enable);
	}

	/// <summary>
	/// Shows A as the main hench and B as the sub hench in the mix view.
	/// </summary>
	void ChangeViewToMixView()
	{
		UIHenchView.Singleton.MainHench = HenchUserDataTable.Singleton.Find(MixingCandidateA_ID);
		UIHenchView.Singleton.SubHench = HenchUserDataTable.Singleton.Find(MixingCandidateB_ID);
		UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.MIX_VIEW;
	}

	void ChangeViewToFuse()
	{
		UIHenchView.Singleton.MainHench = HenchUserDataTable.Singleton.Find(FuseCandidate_ID);
		UIHenchView.Singleton.SubHench = null;
		UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.FUSE_VIEW;
	}

	void ChangeViewToTeam()
	{
		UIHenchView.Singleton.CurTeam = UITeam.Singleton.NewHenchTeamData;
		UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.TEAM_VIEW;
	}

	/// <summary>
	/// Opens the window in stable mode from elsewhere. It sets the mode through SetInfo, hides the
	/// navigation, sidebar and quest arrow windows, sets the HUD buttons, and opens the hench view
	/// in the stable view or switches it there if it is already open.
	/// </summary>
	public static void OpenUIForStable()
    	{
    		Singleton.SetInfo(UIStable.UIStableFor.FOR_STABLE);
    		Singleton.Open(true);

            if (UIHUD.GetUI_HUDMain() != null)
	        	UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
    		if (UINavigation.Singleton != null)
    			UINavigation.Singleton.Close();
    		if (GetUIWindowWithName("UISidebar") != null)
    			GetUIWindowWithName("UISidebar").Close();
    		if (GetUIWindowWithName("UIQuestArrow") != null)
    			GetUIWindowWithName("UIQuestArrow").Close();
    		if (! UIHenchView.Singleton.IsOpened)
    		{
    			UIHenchView.Singleton.OpenWithChangeView = UIHenchView.HenchViewKind.STABLE_VIEW;
    			UIHenchView.Singleton.Open();
    		}
    		else
    		{
    			UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.STABLE_VIEW;
    		}
    	}

	/// <summary>
	/// Returns the first grid child whose name has this hench's ID at part 2, or null. Every child
	/// name must split into at least three parts, or indexing part 2 throws.
	/// </summary>
	Transform FindHenchSlotFor(HenchUserData targetHench)
	{
		string[] nameParts = null;
		Transform targetTransform = null;
		
		foreach (Transform hench in GridHenchList.transform)
		{
			nameParts = hench.name.Split(new char[] {'_'});
			if (! nameParts[2].Equals(targetHench.ID))
				continue;
			
			targetTransform = hench;
			break;
		}

		return targetTransform;
	}

	/// <summary>
	/// Returns the window Init stored, which is null before Init has run.
	/// </summary>
	public UIWindow GetUIWindow()
	{
		return myWindow;
	}

	/// <summary>
	/// Read on every list rebuild as the race passed to each HenchUserDataTable query.
	/// </summary>
	public HenchData.HenchRace RaceToBeShown
	{
		get
		{
			// The race filter toggles are tested in a fixed order, and the first ticked one wins.
			// With none ticked, the result is INVALID.
			if (GetUICheckbox("checkbox_01dragon").value == true)
			{
				return HenchData.HenchRace.DRAGON;
			}
			else if (GetUICheckbox("checkbox_02devil").value == true)
			{
				return HenchData.HenchRace.DEVIL;
			}
			else if (GetUICheckbox("checkbox_03nature").value == true)
			{
				return HenchData.HenchRace.NATURE;
			}
			else if (GetUICheckbox("checkbox_04aqua").value == true)
			{
				return HenchData.HenchRace.AQUA;
			}
			else if (GetUICheckbox("checkbox_05elemental").value == true)
			{
				return HenchData.HenchRace.ELEMENTAL;
			}
			else if (GetUICheckbox("checkbox_06machine").value == true)
			{
				return HenchData.HenchRace.MACHINE;
			}
			else if (GetUICheckbox("checkbox_07all").value == true)
			{
				return HenchData.HenchRace.ALL;
			}

			return HenchData.HenchRace.INVALID;
		}
	}
#endregion PUBLIC METHODS //

#region MESSAGEBOX EVENTS
	/// <summary>
	/// On yes, sends a sell request for the hench in the info panel and blocks the back key until
	/// the reply reaches OnSuccessfulCall or OnFailedCall.
	/// </summary>
	void OnMessageboxSellHenchButtonClicked(bool isYes)
	{
		if (isYes)
		{
			UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
			HenchUserData henchData = henchInfo.henchUserData;

			myIsWaitingNetwork = true;
			ClientNetwork.SELL_HENCH(this, henchData);
		}
	}

	/// <summary>
	/// Checks the gems locally against the first slot-capacity store entry before sending the
	/// request. Too few gems lead to an offer of the gem store; declining records an analytics
	/// event.
	/// </summary>
	void OnMessageboxBuyHenchslotClicked(bool isYes)
	{
		if (isYes)
		{
			StoreData[] storeData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHCAPACITY);
			// The store table must return at least one entry for this product, or indexing element
			// 0 throws.
			int costGem = storeData[0].CostGem;
			
			if (UserDataTable.Singleton.Player.Gems < costGem)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
			}
			else
			{
				myIsWaitingNetwork = true;
				JaltaTo.ClientNetwork.PURCHASE_HENCHSLOT(this);
			}
		}
        else
        {
            AnalyticsManager.Singleton.TrackEventForReliance("Henches", new string[] { "Stable", "0", "No" }, AnalyticsManager.RGACURRENCY.NONE);
        }
	}

	void OnNotEnoughCoin(bool isYes)
	{
		if (isYes)
		{
			UIStore.OpenUIForStore(UIStore.TransactionType.COIN);
		}
	}

	void OnNotEnoughGem(bool isYes)
	{
		if (isYes)
		{
			UIStore.OpenUIForStore(UIStore.TransactionType.GEM);
		}
	}
#endregion MESSAGEBOX EVENTS //

#region UI COMPONENT EVENTS
	/// <summary>
	/// Ignored while the window is closed or the store is open, and the tutorial manager may veto
	/// any click. Named buttons are tested first; any other button counts as a slot only while the
	/// hench view accepts input.
	/// </summary>
	void OnButtonClick(UIButton button)
	{
		// On UIStore is opened - Temporary solution
		if (! myWindow.IsOpened || UIStore.GetUIStore().IsOpened)
		{
			return;
		}

		if (MainTutorialManager.Singleton != null && ! MainTutorialManager.Singleton.OnButtonClick(this, button))
		{
			return;
		}

		if (button == myWindow.GetUIButton("button_sort"))
		{
			ShowParentObject(ParentSortOptions, true);
		}
		else if (button == myWindow.GetUIButton("button_hideSort"))
		{
			ShowParentObject(ParentSortOptions, false);
		}
		else if (button == myWindow.GetUIButton("button_henchInfoSelectHench"))
		{
			SelectHenchToUse();
		}
		else if (button == UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_back"))
		{		
			// The test is true when the skill panel sits off to the side at x 1000. In that state,
			// Back leaves the window for the mode's caller; otherwise Back only returns the list
			// to view.
			bool isSkillInfo = (HenchSkillInfo.transform.localPosition.x > 900.0f);
			if (isSkillInfo)
			{
				// These modes are entered from the campus, so Back clears their candidates and
				// returns to the campus screen.
				if (WindowFor == UIStable.UIStableFor.FOR_STABLE || WindowFor == UIStable.UIStableFor.FOR_RANDMIX_START || WindowFor == UIStable.UIStableFor.FOR_FUSE_START)
				{
					// Reset Mixing henches
					if (WindowFor == UIStable.UIStableFor.FOR_RANDMIX_START)
					{
						ResetMixingCandidates();
					}
					else if (WindowFor == UIStable.UIStableFor.FOR_FUSE_START)
					{
						ResetFuseCandidate();
					}

					// Change hench view to basic only in case of RandMix and Stable when UIStable doesn't need to keep its UIHenchView
					ScreenManager.Singleton.changeScreen(ScreenManager.Screen.HenchCampus);
					UIHUD.Singleton.ShowButtons(true, false, true);
					UIHUD.OpenUIsForCampus();
					Close();
				}
				else if (WindowFor == UIStableFor.FOR_TEAMSETUP_MAINHENCH || WindowFor == UIStableFor.FOR_TEAMSETUP_ASSISTHENCH)
				{
					ChangeViewToTeam();
					UIWindow.SwitchWindows(myWindow, UITeam.Singleton);
				}
				else if (WindowFor == UIStableFor.FOR_RANDMIX || WindowFor == UIStableFor.FOR_RANDMIX_HENCHA || WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
				{
					// Plain mix clears both candidates, and replacing A or B restores the saved
					// one, before returning to the mix window.
					if (WindowFor == UIStableFor.FOR_RANDMIX)
					{
						ResetMixingCandidates();
					}
					else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHA)
					{
						ResetMixingCandidateA();
					}
					else if (WindowFor == UIStableFor.FOR_RANDMIX_HENCHB)
					{
						ResetMixingCandidateB();
					}

					ChangeViewToMixView();
					UIWindow.SwitchWindows(this, UIWindow.GetUIWindowWithName("UIRandomMix"));
				}
				else if (WindowFor == UIStableFor.FOR_EVOLVE)
				{
					EvolveCandidate_ID = String.Empty;
					UIWindow.SwitchWindows(myWindow, UIEvolve.Singleton.GetUIWindow());
				}
				else if (WindowFor == UIStableFor.FOR_FUSE)
				{
					ResetFuseCandidate();

					ChangeViewToFuse();
					UIWindow.SwitchWindows(myWindow, UIWindow.GetUIWindowWithName("UIFusion"));
				}
			}

			if (!isSkillInfo) 
			{
				ShowSkillInfo(false);
			}

			return;
		}
		else if (button == UIHUD.GetUI_HUDMain().GetUIWindow().GetUIButton("button_townMap"))
		{
			// The town map clears every candidate, so the next opening starts fresh.
			ResetMixingCandidates();
			ResetFuseCandidate();
			ResetEvolveCandidate();

			myWindow.Close();
		}
		else if (button == GetUIButton("button_skillInfo"))
		{
			ShowSkillInfo(true);
		}		
		else if (button == myWindow.GetUIButton("button_sellHench"))
		{
			UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
			HenchUserData henchToSell = henchInfo.henchUserData;
			if (henchToSell == null)
			{
				return;
			}

			// Team members (message 54) and favorites (message 55) cannot be sold, and a price of
			// zero or less is only logged.
			if (HenchTeamDataTable.Singleton.IsMemberOfTeam(henchToSell))
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("54_DESCRIPTION", "MESSAGEBOX"));
				return;
			}

			if (henchToSell.IsFavorite)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("55_DESCRIPTION", "MESSAGEBOX"));
				return;	
			}

			int sellPrice = HenchPriceDataTable.Singleton.GetHenchPrice(henchToSell);
			if (sellPrice <= 0)
			{
				ZENTATROLogger.Log("Can't get the price of the hench with customID: " + henchToSell.ID, ZENTATROLogger.LEVEL.ERROR);
				return;
			}

			// The sale price is formatted into message 56, and the answer arrives in
			// OnMessageboxSellHenchButtonClicked.
			string messageString = string.Format(LocalizeUILabel.Get("56_DESCRIPTION", "MESSAGEBOX"), sellPrice);
			UIWindow.ShowMessagebox(messageString, OnMessageboxSellHenchButtonClicked, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("56_YES", "MESSAGEBOX"), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"), true);
		}
		else if (UIHenchView.Singleton.CanGetInput)
		{
			// Reached by slot buttons and by any other registered button not tested above.
			UpdateBasicHenchInfo(button);
		}

		return ;
	}

	/// <summary>
	/// Handles the sort buttons and the slot purchase button, and is ignored while the window is
	/// closed or the store is open.
	/// </summary>
	void OnImageButtonClick(UIImageButton button)
	{
		// On UIStore is opened - Temporary solution
		if (! myWindow.IsOpened || UIStore.GetUIStore().IsOpened)
		{
			return;
		}

		if (button == myWindow.GetUIImageButton("imagebutton_level"))
		{
			ShowParentObject(ParentSortOptions, false);

			// The first tap on a stat sorts descending, and each tap after that flips the
			// direction. Example: NONE, tap level, gives LEVEL descending; tap again, ascending;
			// tap HP, HP descending.
			if (SortFor == SortKind.SORT_BY_LEVEL_IN_ASCENDING)
			{
				SortFor = SortKind.SORT_BY_LEVEL_IN_DESCENDING;
			}
			else if (SortFor == SortKind.SORT_BY_LEVEL_IN_DESCENDING)
			{
				SortFor = SortKind.SORT_BY_LEVEL_IN_ASCENDING;
			}
			else
			{
				SortFor = SortKind.SORT_BY_LEVEL_IN_DESCENDING;
			}

			// Like the race filter, a sort change stops running coroutines before it rebuilds.
			UpdateHenchs();
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_hp"))
		{
			ShowParentObject(ParentSortOptions, false);

			if (SortFor == SortKind.SORT_BY_HP_IN_ASCENDING)
			{
				SortFor = SortKind.SORT_BY_HP_IN_DESCENDING;
			}
			else if (SortFor == SortKind.SORT_BY_HP_IN_DESCENDING)
			{
				SortFor = SortKind.SORT_BY_HP_IN_ASCENDING;
			}
			else
			{
				SortFor = SortKind.SORT_BY_HP_IN_DESCENDING;
			}

			UpdateHenchs();
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_atk"))
		{
			ShowParentObject(ParentSortOptions, false);

			if (SortFor == SortKind.SORT_BY_ATTACK_IN_ASCENDING)
			{
				SortFor = SortKind.SORT_BY_ATTACK_IN_DESCENDING;
			}
			else if (SortFor == SortKind.SORT_BY_ATTACK_IN_DESCENDING)
			{
				SortFor = SortKind.SORT_BY_ATTACK_IN_ASCENDING;
			}
			else
			{
				SortFor = SortKind.SORT_BY_ATTACK_IN_DESCENDING;
			}

			UpdateHenchs();
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_spd"))
		{
			ShowParentObject(ParentSortOptions, false);

			if (SortFor == SortKind.SORT_BY_SPEED_IN_ASCENDING)
			{
				SortFor = SortKind.SORT_BY_SPEED_IN_DESCENDING;
			}
			else if (SortFor == SortKind.SORT_BY_SPEED_IN_DESCENDING)
			{
				SortFor = SortKind.SORT_BY_SPEED_IN_ASCENDING;
			}
			else
			{
				SortFor = SortKind.SORT_BY_SPEED_IN_DESCENDING;
			}

			UpdateHenchs();
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_spc"))
		{
			ShowParentObject(ParentSortOptions, false);

			if (SortFor == SortKind.SORT_BY_SPECIAL_IN_ASCENDING)
			{
				SortFor = SortKind.SORT_BY_SPECIAL_IN_DESCENDING;
			}
			else if (SortFor == SortKind.SORT_BY_SPECIAL_IN_DESCENDING)
			{
				SortFor = SortKind.SORT_BY_SPECIAL_IN_ASCENDING;
			}
			else
			{
				SortFor = SortKind.SORT_BY_SPECIAL_IN_DESCENDING;
			}

			UpdateHenchs();
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_rarity"))
		{
			ShowParentObject(ParentSortOptions, false);

			if (SortFor == SortKind.SORT_BY_RARITY_IN_ASCENDING)
			{
				SortFor = SortKind.SORT_BY_RARITY_IN_DESCENDING;
			}
			else if (SortFor == SortKind.SORT_BY_RARITY_IN_DESCENDING)
			{
				SortFor = SortKind.SORT_BY_RARITY_IN_ASCENDING;
			}
			else
			{
				SortFor = SortKind.SORT_BY_RARITY_IN_DESCENDING;
			}

			UpdateHenchs();
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_default"))
		{
			ShowParentObject(ParentSortOptions, false);

			// The default button returns to the unsorted query.
			SortFor = SortKind.NONE;
			UpdateHenchs();
		}
		else if (button == myWindow.GetUIImageButton("imagebutton_purchaseSlot"))
		{
			StoreData[] storeData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHCAPACITY);
			int costGem = storeData[0].CostGem;

			MasterAudio.PlaySound("Menubutton");

			// The message shows the slot increase, and the yes label shows the gem cost of the
			// first store entry.
			string messageString = string.Format(LocalizeUILabel.Get("57_DESCRIPTION", "MESSAGEBOX"), StoreData.HENCHSLOT_INCREASEMENT_BY_PURCHASE);
			UIWindow.ShowMessagebox(messageString, "icon_gemBig", OnMessageboxBuyHenchslotClicked, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), string.Format(LocalizeUILabel.Get("57_YES", "MESSAGEBOX"), costGem), LocalizeUILabel.Get("0_NO", "MESSAGEBOX"));
		}

		return ;
	}

	/// <summary>
	/// Race filters trigger a rebuild, and the favorite box flips the flag of the hench in the info
	/// panel. A registered slot checkbox goes to UpdateBasicHenchInfo while the view accepts input.
	/// </summary>
	void OnCheckboxClick(UIToggle checkbox)
	{
		// On UIStore is opened - Temporary solution
		if (! myWindow.IsOpened || UIStore.GetUIStore().IsOpened)
		{
			return;
		}

		if (MainTutorialManager.Singleton != null && ! MainTutorialManager.Singleton.OnCheckboxClick(this, checkbox))
		{
			return;
		}

		// race only records that a filter was hit; the rebuild reads the ticked race through
		// RaceToBeShown.
		HenchData.HenchRace race = HenchData.HenchRace.INVALID;

		if (GetUICheckbox("checkbox_01dragon") == checkbox)
		{
			race = HenchData.HenchRace.DRAGON;
		}
		else if (GetUICheckbox("checkbox_02devil") == checkbox)
		{
			race = HenchData.HenchRace.DEVIL;
		}
		else if (GetUICheckbox("checkbox_03nature") == checkbox)
		{
			race = HenchData.HenchRace.NATURE;
		}
		else if (GetUICheckbox("checkbox_04aqua") == checkbox)
		{
			race = HenchData.HenchRace.AQUA;
		}
		else if (GetUICheckbox("checkbox_05elemental") == checkbox)
		{
			race = HenchData.HenchRace.ELEMENTAL;
		}
		else if (GetUICheckbox("checkbox_06machine") == checkbox)
		{
			race = HenchData.HenchRace.MACHINE;
		}
		else if (GetUICheckbox("checkbox_07all") == checkbox)
		{
			race = HenchData.HenchRace.ALL;
		}
		else if (GetUICheckbox("checkbox_favoriteHench") == checkbox)
		{
			UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
			HenchUserData henchData = henchInfo.henchUserData;

			if (henchData == null)
			{
				// With no hench in the panel, the box is forced back to unticked.
				GetUICheckbox("checkbox_favoriteHench").value = false;
				return;
			}

			// FindHenchSlotFor returns null when no slot carries this ID; then only the data is
			// toggled. The check below covers a slot that has no UIButtonHenchSlot component.
			Transform henchSlotTransform = FindHenchSlotFor(henchData);
			if (henchSlotTransform == null)
			{
				henchData.IsFavorite = !henchData.IsFavorite;
				return;
			}
			UIButtonHenchSlot henchSlot = henchSlotTransform.GetComponent<UIButtonHenchSlot>();
			if (henchSlot == null)
			{
				ZENTATROLogger.Log("Can't retrieve UIButtonHenchSlot for the Hench customID: " + henchData.ID, ZENTATROLogger.LEVEL.ERROR);
				return;
			}

			// The data flag is flipped, not read from the box, and the slot is then drawn again as
			// filled.
			henchData.IsFavorite = !henchData.IsFavorite;
			henchSlot.SetType(UIButtonHenchSlot.Type.IsFilled, henchData);
			return;
		}
		else if (GetUICheckbox(checkbox.name) != null)
		{
			race = HenchData.HenchRace.INVALID;

			if (! checkbox.enabled)
			{
				return ;
			}

			if (UIHenchView.Singleton.CanGetInput)
			{
				UpdateBasicHenchInfo(checkbox);
			}
			else
			{
				// When the view cannot take input, the click is undone by flipping the value back.
				checkbox.value = ! checkbox.value;
			}

			return;
		}

		// Only a race filter reaches here with a valid race, so only race filters restart
		// generation.
		if (race != HenchData.HenchRace.INVALID)
		{
			StopAllCoroutines();
			StartCoroutine(UpdatingHenchUserList());
		}
	}
#endregion UI COMPONENT EVENTS //

#region NETWORK MESSAGES
	/// <summary>
	/// After a sale, it updates daily missions, empties the panel and the view, removes the slot,
	/// records the price in analytics and lays out the grid again. It also refreshes capacity and
	/// shows the placeholder. After a slot purchase, it logs analytics and refreshes capacity.
	/// </summary>
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		if (funcID == FUNC_ID.FN_ID_SELL_HENCH)
		{
			myIsWaitingNetwork = false;

			HenchUserData henchSold = (HenchUserData) param;
			if (henchSold != null)
			{
				// Check Daily Mission
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.SELL_MONSTER, henchSold);
			}

			// Reset info for safety
			UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
			henchInfo.ResetInfo();

			// Reset hench view to prevent abnormal status
			UIHenchView.Singleton.MainHench = null;

			// Hide skill info
			ShowSkillInfo(false);

			// Remove hench from hench list in Stable
			Transform oldHench = FindHenchSlotFor(henchSold);
			if (oldHench != null)
			{
				// The slot is detached before Destroy, which Unity carries out later in the frame,
				// so the Reposition below no longer counts it.
				oldHench.parent = null;
				Destroy(oldHench.gameObject);
			}
		
			// track coin gem spends
			string gemSpent = HenchPriceDataTable.Singleton.GetHenchPrice(henchSold).ToString();

            AnalyticsManager.Singleton.TrackEventForReliance("Sell_Hench", new string[] { henchSold.HenchID }, AnalyticsManager.RGACURRENCY.COIN, gemSpent, UserDataTable.Singleton.Player.Coins.ToString());

			// Reposition all henches which is behind the removed one by drag
			GridHenchList.Reposition();
			// Every remaining grid child must carry a SmartGridItem, whose bounds are refreshed
			// after the layout changes.
			for (int i=0; i<GridHenchList.transform.childCount; i++)
			{
				SmartGridItem smartGridItem = GridHenchList.transform.GetChild(i).GetComponent<SmartGridItem>();
				smartGridItem.UpdateBounds();
			}

			// Button activation
			ShowParentObject(GetUIButton("button_sellHench").gameObject, true);

			// Update Information
			UpdateSpaceAvailable();

			// Show that there is no hench selected
			UIWindow.ShowParentObject(ParentHenchBasicInfo, false);
			UIWindow.ShowParentObject(ParentNoHenchInfo, true);
		}
		else if (funcID == FUNC_ID.FN_ID_PURCHASE_HENCHSLOT)
		{
			StoreData[] storeData = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHCAPACITY);
			int costGem = storeData[0].CostGem;

			AnalyticsManager.Singleton.TrackEventForReliance("Henches", new string[] { "Stable", "5", "Yes" }, AnalyticsManager.RGACURRENCY.DIAMOND, costGem.ToString(), UserDataTable.Singleton.Player.Gems.ToString());

			myIsWaitingNetwork = false;

			// Update Information
			UpdateSpaceAvailable();
		}

	}

	/// <summary>
	/// Both request types clear the waiting flag. A hench the server does not know leads to a
	/// reload prompt naming the panel hench's ID, and a team member gets message 54. Missing coin
	/// or gems open the matching store offer, a maximum already reached gets message 81, and every
	/// other code leads to a reload prompt.
	/// </summary>
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.FAIL)
	{
		if (funcID == FUNC_ID.FN_ID_SELL_HENCH)
		{
			myIsWaitingNetwork = false;

			UIBasicHenchInfo henchInfo = ParentHenchBasicInfo.GetComponent<UIBasicHenchInfo>();
			HenchUserData henchSold = henchInfo.henchUserData;
		
			if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_HENCH) // failed, invalid status, reload is required
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for HenchToSell ID " + henchSold.ID);
			}
			else if (resultCode == RESULT_CODE.FAIL_TRYSELL_TEAMMEMBER)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("54_DESCRIPTION", "MESSAGEBOX"));
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
		else if (funcID == FUNC_ID.FN_ID_PURCHASE_HENCHSLOT)
		{
			myIsWaitingNetwork = false;

			if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_COIN)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("40_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughCoin, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("40_YES", "MESSAGEBOX"), LocalizeUILabel.Get("40_NO", "MESSAGEBOX"), true);
			}
			else if (resultCode == RESULT_CODE.FAIL_NOTENOUGH_GEM)
			{
				UIWindow.ShowMessagebox(LocalizeUILabel.Get("16_DESCRIPTION", "MESSAGEBOX"), OnNotEnoughGem, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("16_YES", "MESSAGEBOX"), LocalizeUILabel.Get("16_NO", "MESSAGEBOX"), true);
			}
			else if (resultCode == RESULT_CODE.FAIL_ALREADY_MAX)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("81_DESCRIPTION", "MESSAGEBOX"));
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
	}
#endregion NETWORK MESSAGES
}
