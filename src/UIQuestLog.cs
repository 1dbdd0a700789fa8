/*
 * Shows the quest log window: on open it builds one slot per opened quest in a scrolling grid, and
 * on close it destroys the slots and resets the grid and detail panel. Opening and closing reach
 * UpdateValues through the OnWindowChange delegate set in Init, and button clicks, including the
 * HUD back button, arrive at OnButtonClick through the layer's UICompRegister. Clicking a slot
 * fills the shared QuestInfo panel and swaps it with NoQuestInfoParent through SwitchParentObject,
 * and closing swaps them back with the arguments reversed. Init records the grid position that
 * later resets the scroll, so it has to run before the list is first built.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIQuestLog : UIWindow
{
	/// <summary>
	/// Slot names are "button_", a zero-padded three-digit sort index and the quest ID, so index 12
	/// with ID "1004" gives "button_012_1004". OnButtonClick and RemoveNewQuest split the name on
	/// '_' to recognise slots and read the ID.
	/// </summary>
	public const string SlotQuestInfoNameFormat = "button_{0:D3}_{1}";

	/// <summary>
	/// No quest info parent.
	/// </summary>
	public Transform NoQuestInfoParent;

	/// <summary>
	/// The QuestInfo.
	/// </summary>
	public QuestLogInfo QuestInfo;

	public UIGrid GridQuestList;

	public GameObject PrefabSlotQuestInfo;

	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	/// <summary>
	/// Grid position captured in Init. Both list building and closing put the grid back here, so
	/// the list starts unscrolled.
	/// </summary>
	private Vector3 originalGridPosition;
	/// <summary>
	/// Count of new quests from the last list build. RemoveNewQuest uses it as the index for a
	/// renamed slot and bumps it after each rename.
	/// </summary>
	private int myCurLastNewQuestIndex;

	//------------------------------------------------------------------------------------

	public override void Start()
	{
		Init();
		
		base.Start();
	}
	
	//------------------------------------------------------------------------------------
	
	public override void Update()
	{
		base.Update();
		
		// Escape acts as the Android back button and is ignored while the HUD disallows it. It
		// simulates a click on the HUD back button unless the tutorial forbids that, in which case
		// a notice box appears instead.
		if(Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton == true)
		{
			if(MainTutorialManager.IsOkToUseAndroidBackButton == true)
			{
				OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
			}
			else
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
				                               LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}

	//------------------------------------------------------------------------------------
	
	void Init()
	{
		// The null checks hook the delegates only once, however often Init runs, while the grid
		// position is read again on every call.
		if(myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = new UIWindow.OnWindowChangeDelegate(UpdateValues);
		}
		
		if(myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(this.gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
		}
		
		originalGridPosition = GridQuestList.transform.position;
	}
	
	//------------------------------------------------------------------------------------
	
	void UpdateValues(bool isOpening)
	{
		// Called through OnWindowChange with true when the window opens and false when it closes.
		if(isOpening == true)
		{
			UpdateQuesetList();
		}
		else
		{
			// On close the slots are torn down, the grid and scroll view are reset, and the detail
			// panel is cleared and swapped back, so the next opening starts empty.
			RemoveAndCleanupUIComp(GridQuestList.transform);
			
			GridQuestList.transform.position = originalGridPosition;
			GridQuestList.GetComponent<UIScrollView>().ResetPosition();
			
			QuestInfo.Reset();

			UIWindow.SwitchParentObject(QuestInfo.gameObject, NoQuestInfoParent.gameObject);
		}
	}

	//------------------------------------------------------------------------------------

	void UpdateQuesetList()
	{
		// Without the quest table nothing is built and the grid stays empty.
		if(QuestDataTable.Singleton == null) 
			return;

		GridQuestList.transform.position = originalGridPosition;

		GameObject slot = null;

		List<QuestData> openedQuests = QuestDataTable.Singleton.GetOpenedQuests(false);

		List<QuestData> encounterQuests = new List<QuestData>();
		List<QuestData> newQuests = new List<QuestData>();
		List<QuestData> normalQuests = new List<QuestData>();

		// Each opened quest goes to exactly one group. Any quest with an encounter condition
		// counts as an encounter quest even when it is new; otherwise IsNew decides.
		for(int i=0; i<openedQuests.Count; ++i)
		{
			if(string.IsNullOrEmpty(openedQuests[i].EncounterQuestCondition) == false)
			{
				encounterQuests.Add(openedQuests[i]);
			}
			else if(openedQuests[i].IsNew == true)
			{
				newQuests.Add(openedQuests[i]);
			}
			else
			{
				normalQuests.Add(openedQuests[i]);
			}
		}

		// Each group builds its slots the same way: instantiate, name for sorting, parent to the
		// grid with zero local position and unit scale, and fill from the quest. The slot's own
		// button and its first child carrying a UIButton are then registered for clicks.
		for(int i=0; i<encounterQuests.Count; ++i)
		{
			slot = (GameObject)Instantiate(PrefabSlotQuestInfo);
			
			slot.name = string.Format(SlotQuestInfoNameFormat, i, encounterQuests[i].ID);
			
			slot.transform.parent = GridQuestList.transform;
			slot.transform.localPosition = Vector3.zero;
			slot.transform.localScale = Vector3.one;
			
			slot.GetComponent<SlotQuestInfo>().SetInfo(encounterQuests[i]);

			myUIRegister.RegisterUIButton(slot.GetComponent<UIButton>());
			
			UIButton helpButton = null;
			
			// Only the first child with a UIButton is registered; children without one are
			// skipped.
			foreach(Transform child in slot.transform)
			{
				helpButton = child.GetComponent<UIButton>();
				
				if(helpButton == null)
					continue;
				
				myUIRegister.RegisterUIButton(helpButton);
				
				break;
			}
		}

		// The offsets give each group its own numeric band. With 2 encounter and 3 new quests,
		// encounter slots are 000–001, new ones 012–014, and normal ones start at 105, so ordering
		// by name keeps encounter, new, normal.
		int index = encounterQuests.Count + 10;

		for(int i=0; i<newQuests.Count; ++i)
		{
			slot = (GameObject)Instantiate(PrefabSlotQuestInfo);
			
			slot.name = string.Format(SlotQuestInfoNameFormat, index+i, newQuests[i].ID);
			
			slot.transform.parent = GridQuestList.transform;
			slot.transform.localPosition = Vector3.zero;
			slot.transform.localScale = Vector3.one;
			
			slot.GetComponent<SlotQuestInfo>().SetInfo(newQuests[i]);
			
			myUIRegister.RegisterUIButton(slot.GetComponent<UIButton>());
			
			UIButton helpButton = null;
			
			foreach(Transform child in slot.transform)
			{
				helpButton = child.GetComponent<UIButton>();
				
				if(helpButton == null)
					continue;
				
				myUIRegister.RegisterUIButton(helpButton);
				
				break;
			}
		}

		index = encounterQuests.Count + newQuests.Count + 100;

		for(int i=0; i<normalQuests.Count; ++i)
		{
			slot = (GameObject)Instantiate(PrefabSlotQuestInfo);
			
			slot.name = string.Format(SlotQuestInfoNameFormat, index+i, normalQuests[i].ID);
			
			slot.transform.parent = GridQuestList.transform;
			slot.transform.localPosition = Vector3.zero;
			slot.transform.localScale = Vector3.one;
			
			slot.GetComponent<SlotQuestInfo>().SetInfo(normalQuests[i]);
			
			myUIRegister.RegisterUIButton(slot.GetComponent<UIButton>());
			
			UIButton helpButton = null;
			
			foreach(Transform child in slot.transform)
			{
				helpButton = child.GetComponent<UIButton>();
				
				if(helpButton == null)
					continue;
				
				myUIRegister.RegisterUIButton(helpButton);
				
				break;
			}
		}
		
		myCurLastNewQuestIndex = newQuests.Count;

		// Asks the grid to lay out the newly added slots.
		GridQuestList.repositionNow = true;
	}

	//------------------------------------------------------------------------------------

	void RemoveNewQuest(QuestData quest)
	{
		// Returns early for null or for a quest still marked new. Otherwise it finds the slot
		// whose third name part equals the quest ID, renames it with the next index after the
		// new-quest count, and flags the grid for layout.
		if(quest == null || quest.IsNew == true)
			return;

		Transform slotTF = null;
		string[] names = null;

		foreach(Transform tf in GridQuestList.transform)
		{
			names = tf.name.Split('_');
			
			if(names[2] == quest.ID)
			{
				slotTF = tf;
				break;
			}
		}

		slotTF.name = "button_"+myCurLastNewQuestIndex.ToString()+"_"+quest.ID;

		GridQuestList.repositionNow = true;
		myCurLastNewQuestIndex++;
	}

	//------------------------------------------------------------------------------------

	void OnButtonClick(UIButton button)
	{
		// Clicks are ignored while this window is closed or the store is open. When the tutorial
		// manager exists, it can veto any click by returning false.
		if(myWindow.IsOpened == false || UIStore.GetUIStore().IsOpened == true)
			return;

		if(MainTutorialManager.Singleton != null)
		{
			if(MainTutorialManager.Singleton.OnButtonClick(this, button) == false)
				return;
		}
		
		//------------------------------------
		
		if(button.name == "button_help")
		{
			// The help button is a child of a slot, so the quest comes from the SlotQuestInfo on
			// its parent.
			QuestData questHelp = button.transform.parent.GetComponent<SlotQuestInfo>().CurQuestData;
			
			questHelp.Help();
			
			Close();
			
			AnalyticsManager.Singleton.TrackEventForReliance("Quest_Log_Reward_Action", new string[]{questHelp.ID, "GO"}, AnalyticsManager.RGACURRENCY.NONE, null, null);

			// In town, unless the help target is the UIFriends or UIStore window, the HUD buttons
			// are set and the hench and navigation windows open. For those two targets nothing
			// more is done here.
			if (ScreenManager.Singleton.currentScreen == ScreenManager.Screen.Town)
			{
				if(questHelp.DestConditionKind == QuestData.DestCondKind.Window 
				   && (questHelp.DestCondition.Equals("UIFriends") || questHelp.DestCondition.Equals("UIStore")) == true)
				{}
				else
				{
					UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
					UIWindow.GetUIWindowWithName("UIHenchView").Open(false);
					UIWindow.GetUIWindowWithName("UINavigation").Open(false);
				}
			}
		}
		else if(button == UIHUD.GetUI_HUDMain().GetUIButton("button_back"))
		{
			Close();
			
			// The HUD button set after closing depends on whether navigation is open and, if so,
			// whether it is showing the town menu.
			if(UINavigation.Singleton.IsOpened == true)
			{
				if(UINavigation.Singleton.ShowingTownMenu == true)
				{
					UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
				}
				else
				{
					UIHUD.GetUI_HUDMain().ShowButtons(true, false, true);
				}
			}
			else
			{
				UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
			}
		}
		else
		{
			// Slot names split into three parts (prefix, index, ID), while "button_help" gives
			// two, so the length check picks out quest slots.
			string[] names = button.name.Split('_');

			if(names.Length == 3)
			{
				SlotQuestInfo slot = button.GetComponent<SlotQuestInfo>();
				
				if(slot == null)
					return;

				QuestData quest = slot.CurQuestData;

				QuestInfo.SetInfo(myWindow, quest);

				UIWindow.SwitchParentObject(NoQuestInfoParent.gameObject, QuestInfo.gameObject);

				// Viewing a new quest's details clears its new flag, redraws the slot and
				// refreshes the sidebar.
				if(quest.IsNew == true)
				{
					quest.IsNew = false;
					slot.SetInfo(quest);
					
					QuestManager.UpdateSidebar();
				}
			}
		}
	}

	//------------------------------------------------------------------------------------

	public static void OpenUIForQuestLog()
	{
		// Static entry point. It opens the log by window name, picks the HUD button set from the
		// navigation state, and closes the quest arrow window when one exists.
		UIWindow window = UIWindow.GetUIWindowWithName("UIQuestLog");
		window.Open(true);
		
		if(UINavigation.Singleton.IsOpened == true)
		{
			UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
		}
		else
		{
			UIHUD.GetUI_HUDMain().ShowButtons(true, true, false);
		}

		if(UIWindow.GetUIWindowWithName("UIQuestArrow") != null)
		{
			UIWindow.GetUIWindowWithName("UIQuestArrow").Close();
		}
	}

}
