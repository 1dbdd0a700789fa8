/*
 * Drives one selectable map cell by picking which of its child visuals to show (locked, encounter,
 * normal, cleared, indicator) from encounter and quest progress. UpdateGrid calls Init to find
 * child objects by name and to parse the zone or stage number from the object name. It then reads
 * the data tables and passes the chosen state to ChangeState, which hides the state visuals before
 * showing the ones for the new state. A newly opened entry whose unlock has not been animated is
 * stored and shown Locked; PlayUnlock later runs Unlocking, which switches to Encounter, sets the
 * entry's played flags so later updates pass it by, and calls an optional finish callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grid2D : MonoBehaviour 
{
	/// <summary>
	/// Selects which branch of UpdateGrid applies and how Init reads the object name; Dungeon, Zone
	/// and Subzone read EncounterDataTable, while SpecialDungeon and SpecialSubzone read
	/// SpecialEncounterDataTable.
	/// </summary>
	public enum GridTypes
	{
		Dungeon = 0,
		Zone = 1,
		Subzone = 2,
		SpecialDungeon = 3,
		SpecialZone = 4,
		SpecialSubzone = 5,
	}

	/// <summary>
	/// Set by ChangeState: Locked turns the collider off, Cleared and Completed both show the
	/// Cleared child, and Completed also enables the star sprite. Invalid only produces an error
	/// log.
	/// </summary>
	public enum State
	{
		Invalid = 0,
		Locked = 1,
		Encounter = 2,
		Normal = 3,
		Cleared = 4,
		Completed = 5,
	}

	public delegate void OnFinishUnlock();

	public GridTypes GridType;
	/// <summary>
	/// Subzone and SpecialSubzone grids overwrite this from the parent Subzone component on every
	/// UpdateGrid.
	/// </summary>
	public EncounterData.DungeonKind Dungeon;
	/// <summary>
	/// For Zone and SpecialZone grids Init overwrites this with the number after the first
	/// underscore in the object name, e.g. "Zone_2" gives 2; Subzone kinds copy it from the parent
	/// Subzone.
	/// </summary>
	public int Zone;
	/// <summary>
	/// Parsed by Init from the object name for Subzone kinds, e.g. "Stage_3" gives 3; it is
	/// combined with Dungeon and Zone to look up the entry.
	/// </summary>
	public int Stage;

	/// <summary>
	/// Mirrors the last state passed to ChangeState.
	/// </summary>
	public State GridState = State.Normal;
	/// <summary>
	/// Init shows the GridName child only when this is non-empty and a label_gridName label is
	/// found under it.
	/// </summary>
	public string GridName = string.Empty;

	bool isOpened;
	bool isCleared;

	GameObject myEncounter;
	GameObject myCleared;
	GameObject myLocked;
	GameObject myNormal;
	GameObject myIndicator;
	/// <summary>
	/// Star sprite looked up only for Subzone grids and enabled only in the Completed state; other
	/// grid types leave it null, so ChangeState skips it.
	/// </summary>
	UISprite myEQCleared;

	GameObject ParentGridName;
	UILabel LabelGridName;

	/// <summary>
	/// Set after the first Start; until then OnEnable skips UpdateGrid, and PlayUnlock runs
	/// UpdateGrid itself so that the pending entry is filled.
	/// </summary>
	bool myStarted;

	/// <summary>
	/// Kept until WaitForFinishUnlock invokes it and clears it; passing null to PlayUnlock leaves
	/// any callback stored earlier in place.
	/// </summary>
	OnFinishUnlock myOnFinishUnlockDelegate;

	/// <summary>
	/// Entry that UpdateGrid found new but not yet animated; PlayUnlock returns early while the
	/// field for the grid's Dungeon kind is null, and Unlocking clears it once it has set the
	/// played flags.
	/// </summary>
	EncounterData myEPToUnlock;
	SpecialEncounterData mySpecialEPToUnlock;

	/// <summary>
	/// True while Unlocking runs, so that a first Start does not replace the unlock animation with
	/// a fresh UpdateGrid.
	/// </summary>
	bool myIsPlayingUnlocking;

	public int GetZone()
	{
		return Zone;
	}


	//internal method
	void Start()
	{
		if(myStarted)
			return;

		// Normally update on Start(), but if playing unlocking animation, then don't update it.
		if(!myIsPlayingUnlocking) 
			UpdateGrid();

		myStarted = true;
	}

	void OnEnable()
	{
		// OnEnable can fire before the first Start; skipping it there avoids a double update, and
		// later re-enables refresh the grid.
		if(!myStarted)
			return;

		UpdateGrid();
	}

	/// <summary>
	/// Runs at the start of every UpdateGrid, so the child references and the parsed zone or stage
	/// are rebuilt on each refresh. Only direct children are scanned, by exact name.
	/// </summary>
	void Init()
	{
		foreach(Transform tr in transform)
		{
			if(tr.name.Equals("Encounter"))
			{
				myEncounter = tr.gameObject;
			}
			else if(tr.name.Equals("Cleared"))
			{
				myCleared = tr.gameObject;
				myEQCleared = null;

				if (GridType == GridTypes.Subzone)
				{
					myEQCleared = transform.Find("Cleared/starholder/star/sprite_star").GetComponent<UISprite>();
					if (myEQCleared == null)
						ZENTATROLogger.Log("Can't find GameObject named \"Cleared\\starholder\\star\\sprite_star\"", ZENTATROLogger.LEVEL.ERROR);
				}
			}
			else if(tr.name.Equals("Locked"))
			{
				myLocked = tr.gameObject;
			}
			else if(tr.name.Equals("Normal"))
			{
				myNormal = tr.gameObject;
			}
			else if(tr.name.Equals("Indicator"))
			{
				myIndicator = tr.gameObject;
			}
			else if(tr.name.Equals("GridName"))
			{
				ParentGridName = tr.gameObject;
			}
		}

		// The name is split on underscores and the second part is parsed; int.Parse throws if
		// there is no underscore or that part is not a number.
		string[] gridType = gameObject.name.Split('_');

		if (GridType == GridTypes.Zone || GridType == GridTypes.SpecialZone)
		{
			Zone = int.Parse(gridType[1]);
		}
		else if(GridType == GridTypes.Subzone || GridType == GridTypes.SpecialSubzone)
		{
			Stage = int.Parse(gridType[1]);
		}

		// The name child stays hidden unless a name is set and its label_gridName label exists.
		if(ParentGridName != null && GridName.Length > 0)
		{
			LabelGridName = ParentGridName.transform.FindChild("label_gridName").GetComponent<UILabel>();

			if(LabelGridName != null)
				UIWindow.ShowParentObject(ParentGridName, true);
			else
				UIWindow.ShowParentObject(ParentGridName, false);
		}
		else
			UIWindow.ShowParentObject(ParentGridName, false);
	}


	/// <summary>
	/// Lighter refresh for a given entry: it acts only when the entry is opened and the grid is a
	/// Subzone, and then switches to Encounter, which animates and returns to Normal.
	/// </summary>
	public void UpdateGrid(EncounterData epData)
	{
		if(epData.IsOpened && GridType == GridTypes.Subzone)
		{
			ChangeState(State.Encounter, false);
		}
	}

	public void PlayUnlock(OnFinishUnlock onFinish = null)
	{
		// UpdateGrid is what stores the pending entry, so it must run before the check below; with
		// no pending entry the method returns and onFinish is never called.
		if(!myStarted)
			UpdateGrid();

		if(Dungeon == EncounterData.DungeonKind.SPECIAL)
		{
			if(mySpecialEPToUnlock == null)
				return;
		}
		else
		{
			if(myEPToUnlock == null)
				return;
		}

		if(onFinish != null)
		{
			myOnFinishUnlockDelegate = onFinish;
		}
		// Runs on the ScreenManager singleton, so the coroutine keeps going while this grid is
		// inactive; Unlocking itself waits until the grid becomes active.
		ScreenManager.Singleton.StartCoroutine(Unlocking());
	}

	IEnumerator Unlocking ()
	{
		myIsPlayingUnlocking = true;

		// Polls once per frame until the grid is active in the hierarchy, e.g. while its screen is
		// still hidden.
		while (!gameObject.activeInHierarchy)
		{
			yield return new WaitForEndOfFrame();
		}


		// The pending entry may have been used up while waiting, e.g. by a second Unlocking
		// started from another PlayUnlock; then only the callback is scheduled.
		if(Dungeon == EncounterData.DungeonKind.SPECIAL)
		{
			if(mySpecialEPToUnlock == null)
			{
				if (myOnFinishUnlockDelegate != null)
				{
					StartCoroutine("WaitForFinishUnlock");
				}
				yield break;
			}
		}
		else
		{
			if(myEPToUnlock == null)
			{
				if (myOnFinishUnlockDelegate != null)
				{
					StartCoroutine("WaitForFinishUnlock");
				}
				yield break;
			}
		}

		// Half-second pause before switching to Encounter, which plays the encounter animation.
		yield return new WaitForSeconds(.5f);
		ChangeState(State.Encounter, GridType != GridTypes.Subzone);

		if(Dungeon == EncounterData.DungeonKind.SPECIAL)
		{
			if(mySpecialEPToUnlock != null)
			{
				if(GridType == GridTypes.SpecialSubzone)
				{
					// Removing the entry from the in-progress list and marking it not new and
					// played makes the next UpdateGrid take a later branch instead of storing it
					// as pending again.
					SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList.Remove(mySpecialEPToUnlock);
					mySpecialEPToUnlock.IsNew = false;
					mySpecialEPToUnlock.PlayUnlockedStage = true;
				}

				mySpecialEPToUnlock = null;
			}
		}
		else
		{
			if (myEPToUnlock != null)
			{
				// Each grid type sets the flag its own UpdateGrid branch checks, and lower levels
				// also set the higher ones: a Subzone unlock also marks the dungeon and zone
				// unlocks as played, so those grids do not replay an unlock for the same entry.
				if (GridType == GridTypes.Subzone)
				{
					myEPToUnlock.IsNew = false;
					myEPToUnlock.PlayUnlockedDungeon = myEPToUnlock.PlayUnlockedZone = myEPToUnlock.PlayUnlockedStage = true;
				}
				else if (GridType == GridTypes.Zone)
				{
					myEPToUnlock.PlayUnlockedDungeon = myEPToUnlock.PlayUnlockedZone = true;
				}
				else if (GridType == GridTypes.Dungeon)
				{
					myEPToUnlock.PlayUnlockedDungeon = true;
				}
				myEPToUnlock = null;
			}
		}

		// The callback fires half a second later through WaitForFinishUnlock, which runs on this
		// component.
		if (myOnFinishUnlockDelegate != null )
		{
			StartCoroutine("WaitForFinishUnlock");
		}

		myIsPlayingUnlocking = false;
	}

	/// <summary>
	/// Clearing the delegate after the call means each callback passed to PlayUnlock runs at most
	/// once.
	/// </summary>
	IEnumerator WaitForFinishUnlock()
	{
		yield return new WaitForSeconds(.5f);
		if(myOnFinishUnlockDelegate != null)		
		{
			myOnFinishUnlockDelegate();	
		}
		myOnFinishUnlockDelegate = null;
	}

	/// <summary>
	/// For Dungeon and Zone grids, the entry at stage 1 of zone 1 (Dungeon) or of this Zone decides
	/// whether the grid is unlocked. Next, the subzone in progress gives Normal with the indicator,
	/// remaining repeatable quests give Normal, and no quests give Cleared.
	/// </summary>
	public void UpdateGrid()
	{
		Init();

		EncounterData epInProgress = EncounterDataTable.Singleton.SubzoneInProgress;
		EncounterData epData = null;
		EncounterQuestData[] epQuestData = null;
		SpecialEncounterData specialEpData = null;

		if(GridType == GridTypes.Dungeon)
		{
			epData = EncounterDataTable.Singleton.GetSubZoneData(Dungeon, 1, 1);
			epQuestData = EncounterQuestDataTable.Singleton.GetQuestsForDungeon(Dungeon, IsRepeatable: true);
			
			if (epData == null || !epData.IsOpened)
			{
				ChangeState(State.Locked, false);
			}
			else if (epData.IsNew && !epData.PlayUnlockedDungeon)
			{
				// A stage unlock that has already played should have cleared IsNew; this case is
				// logged and the update stops, leaving the visuals Init and earlier calls left.
				if(epData.PlayUnlockedStage)
				{
					ZENTATROLogger.Log("First EP with ID: " + epData.ID + " played UnlockStage before, but is still set to be NEW", ZENTATROLogger.LEVEL.ERROR);
					return;
				}
				myEPToUnlock = epData;
				ChangeState(State.Locked, false);
			}
			else if (epInProgress.Dungeon == Dungeon)
			{
				ChangeState(State.Normal, true);
			}
			else if (epQuestData != null && epQuestData.Length > 0)
			{
				ChangeState(State.Normal, false);
			}
			else if (epQuestData == null || epQuestData.Length == 0)
			{
				ChangeState(State.Cleared, false);
			}
			else
			{
				ZENTATROLogger.Log("Invalid Dungeon State", ZENTATROLogger.LEVEL.ERROR);
			}
		}

		else if (GridType == GridTypes.Zone)
		{
			epData = EncounterDataTable.Singleton.GetSubZoneData(Dungeon, Zone, 1);
			epQuestData = EncounterQuestDataTable.Singleton.GetQuestsForDungeon(Dungeon, Zone, IsRepeatable: true);
			
			if (epData == null || !epData.IsOpened)
			{
				ChangeState(State.Locked, false);
			}
			else if (epData.IsNew && !epData.PlayUnlockedZone)
			{
				if(epData.PlayUnlockedStage)
				{
					ZENTATROLogger.Log("First EP with ID: " + epData.ID + " played UnlockStage before, but is still set to be NEW", ZENTATROLogger.LEVEL.ERROR);
					return;
				}
				myEPToUnlock = epData;
				ChangeState(State.Locked, false);
			}
			else if (epInProgress.Dungeon == Dungeon && epInProgress.ZoneID == Zone)
			{
				ChangeState(State.Normal, true);
			}
			else if (epQuestData != null && epQuestData.Length > 0)
			{
				ChangeState(State.Normal, false);
			}
			else if (epQuestData == null || epQuestData.Length == 0)
			{
				ChangeState(State.Cleared, false);
			}
			else
			{
				ZENTATROLogger.Log("Invalid Dungeon State", ZENTATROLogger.LEVEL.ERROR);
			}
		}

		else if (GridType == GridTypes.Subzone)
		{
			// Subzone grids take Dungeon and Zone from the nearest parent Subzone, then look up
			// their own Stage.
			Subzone tempSubzone = NGUITools.FindInParents<Subzone>(gameObject);

			Dungeon = tempSubzone.Dungeon;
			Zone = tempSubzone.ZoneID;

			epData = EncounterDataTable.Singleton.GetSubZoneData(Dungeon, Zone, Stage);
			// One-element array holding this entry's quest, or null when there is no entry or no
			// quest for its ID.
			epQuestData = new EncounterQuestData[]{ epData != null ? EncounterQuestDataTable.Singleton.Find(epData.ID) : null };
			
			if (epData == null || !epData.IsOpened)
			{
				ChangeState(State.Locked, false);
			}
			else if (epData.IsNew && !epData.PlayUnlockedStage)
			{
				myEPToUnlock = epData;
				ChangeState(State.Locked, false);
			}
			else if (epQuestData[0] != null && !epQuestData[0].IsCleared && epData.IsCleared)
			{
				ChangeState(State.Cleared, false);
			}
			else if (epQuestData[0] == null || epQuestData[0].IsCleared)
			{
				ChangeState(State.Completed, false);
			}
			else
			{
				ChangeState(State.Normal, false);
			}
		}

		else if (GridType == GridTypes.SpecialDungeon)
		{
			// The special dungeon does not go through ChangeState: its Normal child and collider
			// are on only when some special subzone is open, and its indicator shows when one is
			// new.
			bool hasOpenSubzone = SpecialEncounterDataTable.Singleton.GetOpenedSpecialSubzone().Length >0 ;
			bool hasNewSubzone = SpecialEncounterDataTable.Singleton.GetNewSpecialSubzoneData() != null;


			UIWindow.ShowParentObject(myNormal, hasOpenSubzone);

			collider.enabled = hasOpenSubzone;

			if(myIndicator != null)
			{
				UIWindow.ShowParentObject(myIndicator, hasNewSubzone);
			}
		}

		else if (GridType == GridTypes.SpecialSubzone)
		{
			Subzone tempSubzone = NGUITools.FindInParents<Subzone>(gameObject);

			Dungeon = tempSubzone.Dungeon;
			Zone = tempSubzone.ZoneID;

			specialEpData = SpecialEncounterDataTable.Singleton.GetSpecialSubZoneData(Zone, Stage);

			

			if(specialEpData == null || !specialEpData.IsOpened)
			{
				ChangeState(State.Locked, false);
			}
			else if(specialEpData.IsNew && !specialEpData.PlayUnlockedStage)
			{
				// During the tutorial the unlock is applied at once with no locked phase: the
				// entry leaves the in-progress list, is marked played, and the grid goes straight
				// to Encounter.
				if(!MainTutorialManager.Singleton.IsTutorialInProgress)
				{
					mySpecialEPToUnlock = specialEpData;
					ChangeState(State.Locked, false);
				}
				else
				{
					SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList.Remove(specialEpData);
					specialEpData.IsNew = false;
					specialEpData.PlayUnlockedStage = true;
					mySpecialEPToUnlock = specialEpData;


					ChangeState(State.Encounter, false);
				}
				
			}
			else if(specialEpData.IsCleared)
			{
				ChangeState(State.Cleared, false);
			}
			else
			{
				ChangeState(State.Normal, false);
			}
		}
	}

	/// <summary>
	/// Turns the collider on and hides every state child before showing the new state's visuals;
	/// Locked then turns the collider off again.
	/// </summary>
	public void ChangeState(State newState, bool setIndicator)
	{
		GridState = newState;

		collider.enabled = true;

		// Reset state UI
		if (myEncounter != null)
			UIWindow.ShowParentObject(myEncounter, false);
		if (myCleared != null)
			UIWindow.ShowParentObject(myCleared, false);
		if (myEQCleared != null)
			myEQCleared.enabled = false;
		if (myLocked != null)
			UIWindow.ShowParentObject(myLocked, false);
		if (myNormal != null)
			UIWindow.ShowParentObject(myNormal, false);
		if (myIndicator != null)
		{
			if (GridType == GridTypes.SpecialSubzone)
			{
				// The special entry ID is one digit for the SPECIAL kind value followed by zone
				// and stage each padded to two digits, e.g. zone 3 and stage 7 add "0307".
				SpecialEncounterData seData = SpecialEncounterDataTable.Singleton.
											  Find(string.Format("{0:D1}{1:D2}{2:D2}", (int)EncounterData.DungeonKind.SPECIAL,
																										Zone, Stage) );
				if (seData == null)
					UIWindow.ShowParentObject(myIndicator, false);
				else
				{
					UIWindow.ShowParentObject(myIndicator, true);
					// Writes the stamina cost into the first UILabel under this grid, inactive
					// ones included.
					GetComponentsInChildren<UILabel>(true)[0].text = seData.CostStamina.ToString();
				}
			}
			else
				UIWindow.ShowParentObject(myIndicator, false);
		}

		// Set new state UI / behavior
		if (newState == State.Locked)
		{
			collider.enabled = false;

			UIWindow.ShowParentObject(myLocked, true);

			if (GridType == GridTypes.Zone)
			{
				myLocked.GetComponent<Animation>().Play();
			}
		}
		else if (newState == State.Encounter)
		{
			// In Encounter the hench indicator shows for non-special dungeons whatever
			// setIndicator is.
			if (Dungeon != EncounterData.DungeonKind.SPECIAL && myIndicator != null)
			{
				SetHenchIcon();

				UIWindow.ShowParentObject(myIndicator, true);
			}
			UIWindow.ShowParentObject(myEncounter, true);
			myEncounter.GetComponent<Animation>().Play();
			// Subzone kinds go back to Normal when the animation ends; Dungeon and Zone grids stay
			// in Encounter.
			if (GridType == GridTypes.Subzone || GridType == GridTypes.SpecialSubzone)
			{
				StartCoroutine(WaitForEndOfEncounterAnimation());
			}
		}
		else if (newState == State.Normal)
		{
			UIWindow.ShowParentObject(myNormal, true);
			if (Dungeon != EncounterData.DungeonKind.SPECIAL && myIndicator != null && setIndicator)
			{
				SetHenchIcon();
				UIWindow.ShowParentObject(myIndicator, true);
			}
		}
		else if (newState == State.Cleared)
		{
			UIWindow.ShowParentObject(myCleared, true);
		}
		else if (newState == State.Completed)
		{
			UIWindow.ShowParentObject(myCleared, true);
			myEQCleared.enabled = true;
		}
		else
		{
			ZENTATROLogger.Log("Received state: " + newState.ToString(), ZENTATROLogger.LEVEL.ERROR);
		}
	}

	/// <summary>
	/// Polls once per frame until the encounter animation stops, then sets Normal; only a Subzone
	/// grid asks for the indicator there.
	/// </summary>
	IEnumerator WaitForEndOfEncounterAnimation()
	{
		Animation anim = myEncounter.GetComponent<Animation>();
		if (anim == null)
			yield break;
		while (anim.isPlaying)
			yield return new WaitForEndOfFrame();

		if (GridType == GridTypes.Subzone || GridType == GridTypes.SpecialSubzone)
			ChangeState(State.Normal, GridType == GridTypes.Subzone);
	}

	/// <summary>
	/// Borrows the atlas of the UIMessagebox window's background sprite, or returns null if that
	/// window does not exist.
	/// </summary>
	static UIAtlas UI_ATLAS
	{
		get {
			if (UIWindow.GetUIWindowWithName("UIMessagebox") == null)
				return null;
			return UIWindow.GetUIWindowWithName("UIMessagebox").GetUISprite("sprite_background").atlas;
		}
	}

	// Show next fight icon
	void SetHenchIcon()
	{
		if (myIndicator == null)
			return;
		UIWindow parentWindow = NGUITools.FindInParents<UIWindow>(gameObject);
		UISprite icon = parentWindow.GetUISprite("sprite_henchIcon", myIndicator.transform);
		// The first member of the current team supplies the thumbnail ID, which names both the
		// atlas and the sprite.
		icon.atlas = AssetBundleManager.Singleton.GetUIAtlas(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).GetThumbnailID());
		icon.spriteName = HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).GetThumbnailID();

		HenchData.HenchRace advantageousRace = HenchData.GetAdvantageousType(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).Race);
		HenchData.HenchRace disadvantageousRace = HenchData.GetDisadvantageousType(HenchTeamDataTable.Singleton.CurTeamData.GetMember(0).Race);
		// The next fight's race comes from this grid's Dungeon through its rune type; it is
		// compared with the leader's advantageous and disadvantageous races.
		HenchData.HenchRace nextFightRuneType = SkillData.RuneTypeToHenchRace(EncounterData.DungeonKindToRuneType(Dungeon));

		// check black frame advantage indicator
		UISprite [] icons = icon.transform.parent.gameObject.GetComponentsInChildren<UISprite>();
		for(int i=0; i < icons.Length; i++)
		{
			if(icons[i].name.Equals("frame")==true)
			{
				if(nextFightRuneType == advantageousRace)
				{
					// A frame whose alpha is exactly 1 gets the colour's RGB; any other alpha gets
					// black, and the alpha itself is kept. The neutral case uses white.
					icons[i].color = new Color(icons[i].color.a == 1.0f ? HenchData.ADVANTAGEOUS_COLOR.r : 0.0f, icons[i].color.a == 1.0f ? HenchData.ADVANTAGEOUS_COLOR.g : 0.0f, icons[i].color.a == 1.0f ? HenchData.ADVANTAGEOUS_COLOR.b : 0.0f, icons[i].color.a);
				}
				else if(nextFightRuneType == disadvantageousRace)
				{
					icons[i].color = new Color(icons[i].color.a == 1.0f ? HenchData.DISADVANTAGEOUS_COLOR.r : 0.0f, icons[i].color.a == 1.0f ? HenchData.DISADVANTAGEOUS_COLOR.g : 0.0f, icons[i].color.a == 1.0f ? HenchData.DISADVANTAGEOUS_COLOR.b : 0.0f, icons[i].color.a);
				}
				else
				{
					icons[i].color = new Color(icons[i].color.a == 1.0f ? 1.0f : 0.0f, icons[i].color.a == 1.0f ? 1.0f : 0.0f, icons[i].color.a == 1.0f ? 1.0f : 0.0f, icons[i].color.a);
				}
			}
		}

		// grid window advantage indicator display
		UISprite myAdvantageChanged = parentWindow.GetUISprite("sprite_strongWeakIndicator");
		// If the window has no strong/weak sprite, one is created next to the icon at offset (-52,
		// -52), 71 by 71 at depth 33, on this grid's layer, and registered with the window's layer
		// register.
		if(myAdvantageChanged == null)
		{
			GameObject ggo = new GameObject("sprite_strongWeakIndicator");
			myAdvantageChanged = ggo.AddComponent<UISprite>();
			myAdvantageChanged.atlas = UI_ATLAS;
			NGUITools.SetLayer(myAdvantageChanged.gameObject, gameObject.layer);
			myAdvantageChanged.transform.parent = icon.transform.parent;
			myAdvantageChanged.transform.localPosition = new Vector3(-52f, -52f, 0f);
			myAdvantageChanged.transform.localScale = Vector3.one;
			myAdvantageChanged.SetDimensions(71, 71);
			myAdvantageChanged.depth = 33;
			UICompRegister uiRegister = UICompRegister.GetUICompRegisterForLayer(parentWindow.gameObject);
			uiRegister.RegisterUISprite(myAdvantageChanged);
		}
		if(myAdvantageChanged != null)
		{
			// Picks the green, red or neutral image by the same race comparison used for the frame
			// colour.
			if(nextFightRuneType == advantageousRace)
			{
				myAdvantageChanged.spriteName = "img_advantage_green";
			}
			else if(nextFightRuneType == disadvantageousRace)
			{
				myAdvantageChanged.spriteName = "img_advantage_red";
			}
			else
			{
				myAdvantageChanged.spriteName = "img_advantage_neutral";
			}
		}
	}
}
