/*
 * Lets the player pick up to six fusion materials from a grid of owned henches, filtered by race
 * and sorted by a chosen stat. Opening the window copies the fusion screen's current materials
 * into the selection list. A coroutine chain then fetches and sorts the hench list, prunes
 * selections that are no longer listed, redraws the six slot buttons, and builds the grid rows a
 * few per frame. Checkbox and slot-button clicks add or remove entries in the shared selection
 * list, which the slot buttons mirror, and IsHenchLoading blocks these edits while rows are still
 * being created. Confirming writes the selection into the fusion screen in order and switches to
 * it, while back or town map discards it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMultipleHenchSelector : UIWindow
{
		/// <summary>
		/// Grid rows are built in batches: the builder waits a frame whenever the list index is a
		/// multiple of this value, so it pauses after indices 0, 10, 20 and so on.
		/// </summary>
		private const int CREATE_ITEM_NUM = 10;

		/// <summary>
		/// Upper bound on the selection list and on the slot buttons the selector indexes;
		/// btnHenchSlot must hold at least this many entries, because slots 0 to 5 are indexed
		/// directly.
		/// </summary>
		private const int MAX_FUSE_MATERIALS_COUNT = 6;

		/// <summary>
		/// Hench left out of the grid, matched by ID; set through SetInfo and cleared when the
		/// window closes.
		/// </summary>
		private HenchUserData myBaseHenchData;

		/// <summary>
		/// Maps each registered row checkbox's GameObject name to its hench, so click handlers can
		/// find the data from the toggle; only filled and favorite rows are added.
		/// </summary>
		private Dictionary<string, HenchUserData> DictionaryHenchData;

		/// <summary>
		/// Ordered selection: entry i is shown in slot button i and becomes material slot i on
		/// confirm.
		/// </summary>
		private List<HenchUserData> SelectHenchData;

		/// <summary>
		/// Mode that decides what the grid builds and what confirm and back do; only FUSE has
		/// behaviour here.
		/// </summary>
		public UISelectorFor WindowFor;
		public GameObject objSortOptions;
		public UIGrid GridHenchList;

		/// <summary>
		/// The grid's starting y position and clip region, captured once in Init and restored
		/// before each rebuild.
		/// </summary>
		private Vector3 originalGridPosition;

		private Vector4 originalGridClipping;

		public GameObject PrefabCheckboxHench;

		private UIWindow myWindow;
		private UICompRegister myUIRegiter;
		/// <summary>
		/// Selection slot buttons; index i mirrors SelectHenchData[i] after every
		/// UpdateSelectHenchSlot.
		/// </summary>
		public UIButtonHenchSlot[] btnHenchSlot;

		public enum UISelectorFor
		{
				NONE,
				FUSE
		}

		/// <summary>
		/// Race filter passed to the table queries; set from category box clicks or, on open, from
		/// RaceToBeShown.
		/// </summary>
		private HenchData.HenchRace SelectHenchRace;

		/// <summary>
		/// Current race-filtered, sorted list from the data table; replaced by SortHench and used
		/// both to build rows and to prune the selection.
		/// </summary>
		private List<HenchUserData> henchList;

		/// <summary>
		/// SortHench fetches an unsorted list for NONE; the image buttons switch this between the
		/// ascending and descending kinds of one stat.
		/// </summary>
		private UIStable.SortKind mySortFor;

		/// <summary>
		/// Starts true so clicks are ignored until the first grid build finishes; set at each build
		/// start and cleared two frames after the last row. An empty list exits the build before
		/// touching it, so it keeps its previous value.
		/// </summary>
		private bool IsHenchLoading = true;

		#region Accessors
		public HenchUserData BaseHenchData {
				get {
						return this.myBaseHenchData;
				}
		}

		public HenchData.HenchRace CurrentlySelectedHenchRace {
				get {
						return this.SelectHenchRace;
				}
		}

		public UIStable.SortKind CurrentlySortingFor {
				get {
						return this.mySortFor;
				}
		}
		#endregion

		#region Monobehavior Functions
		public override void Start ()
		{
				base.Start ();
				// Standard window initialization instructions
				this.Init ();
		}

		void OnDestroy ()
		{

		}
		#endregion

		/// <summary>
		/// Wires the window-change callback and the click delegates once, guarded by null checks,
		/// then records the grid layout for later restores. It runs from Start, so OnWindowChange
		/// is hooked only after Start has run.
		/// </summary>
		private void Init ()
		{
				// Get window component
				if (this.myWindow == null) {
						this.myWindow = this;
						// Assignment replaces any earlier handler, so UpdateValues becomes the
						// only window-change callback.
						this.myWindow.OnWindowChange = new OnWindowChangeDelegate (this.UpdateValues);
				}

				if (this.myUIRegiter == null) {
						this.myUIRegiter = UICompRegister.GetUICompRegisterForLayer (this.gameObject);
						this.myUIRegiter.SetOnButtonClickDelegate (this.OnButtonClick);
						this.myUIRegiter.SetOnCheckboxClickDelegate (this.OnCheckboxClick);
						this.myUIRegiter.SetOnImageButtonClickDelegate (this.OnImageButtonClick);
				}

				// Only y is kept; x and z are taken from the live transform when restoring.
				this.originalGridPosition = new Vector3 (0.0f, this.GridHenchList.transform.localPosition.y, 0.0f);
				this.originalGridClipping = this.GridHenchList.GetComponent<UIPanel> ().baseClipRegion;
		}

		public override void Update ()
		{
				base.Update ();

				// When the HUD allows the back key, this either runs the HUD back button through
				// OnButtonClick or, while the tutorial forbids the back button, shows a notice
				// message box instead.
				if (Input.GetKeyDown (KeyCode.Escape) && UIHUD.GetUI_HUDMain ().IsOkToAndroidPushBackButton) {
						if (MainTutorialManager.IsOkToUseAndroidBackButton) {
								this.OnButtonClick (UIHUD.GetUI_HUDMain ().GetUIButton ("button_back"));
						} else {
								UIWindow.ShowConfirmMessagebox (LocalizeUILabel.Get ("13_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get ("0_OK", "MESSAGEBOX"));
						}
				}
		}

		/// <summary>
		/// Returns null when no window object with that name exists.
		/// </summary>
		public static UIMultipleHenchSelector GetUI_MultipleHenchSelector ()
		{
				GameObject go = GetWindowGameObjectWithName ("UIMultipleHenchSelector");
				if (go != null)
						return go.GetComponent<UIMultipleHenchSelector> ();
				else
						return null;
		}

		public UIWindow GetUIWindow ()
		{
				return this.myWindow;
		}


		/// <summary>
		/// What race is toggled
		/// </summary>
		/// <value>The of race to be shown.</value>
		public HenchData.HenchRace RaceToBeShown {
				get {
						// Checked in a fixed order; the first ticked category wins, and INVALID is
						// returned when none is ticked.
						if (this.GetUICheckbox ("checkbox_category_dragon").value == true) {
								return HenchData.HenchRace.DRAGON;
						} else if (this.GetUICheckbox ("checkbox_category_devil").value == true) {
								return HenchData.HenchRace.DEVIL;
						} else if (this.GetUICheckbox ("checkbox_category_nature").value == true) {
								return HenchData.HenchRace.NATURE;
						} else if (this.GetUICheckbox ("checkbox_category_aqua").value == true) {
								return HenchData.HenchRace.AQUA;
						} else if (this.GetUICheckbox ("checkbox_category_elemental").value == true) {
								return HenchData.HenchRace.ELEMENTAL;
						} else if (this.GetUICheckbox ("checkbox_category_machine").value == true) {
								return HenchData.HenchRace.MACHINE;
						} else if (this.GetUICheckbox ("checkbox_category_all").value == true) {
								return HenchData.HenchRace.ALL;
						} else
								return HenchData.HenchRace.INVALID;
				}
		}

		/// <summary>
		/// Called through OnWindowChange. On open it seeds the selection with the fusion screen's
		/// materials, reads the race from the ticked category box, forces FUSE mode and starts the
		/// refresh chain. On close it stops any pending build, destroys the rows and forgets the
		/// base hench; the selection list is left as it is.
		/// </summary>
		private void UpdateValues (bool isOpening)
		{
				if (isOpening) {
						UIFusion selector = UIWindow.GetWindowGameObjectWithName ("UIFusion").GetComponent<UIFusion> ();
						HenchUserData[] materials = selector.GetAllMaterials ();
						if (this.SelectHenchData == null) {
								this.SelectHenchData = new List<HenchUserData> ();
						}
						// Clear followed by AddRange replaces any earlier selection with the
						// fusion screen's materials, in their order.
						this.SelectHenchData.Clear ();
						this.SelectHenchData.AddRange (materials);
						this.SelectHenchRace = this.RaceToBeShown;
						this.WindowFor = UISelectorFor.FUSE;
						// Started with the default false, so selected henches missing from the
						// newly fetched list are pruned.
						this.StartCoroutine (UpdateingHenchUserList ());
						UIHUD.GetUI_HUDMain ().ShowButtons (true, true, false);
				} else {
						this.StopAllCoroutines ();
						RemoveAndCleanupUIComp (this.GridHenchList.transform);
						this.myBaseHenchData = null;
				}
		}

		/// <summary>
		/// Refresh chain with one step per frame: clear rows, refetch and sort, prune the
		/// selection, redraw the slots, then build rows. When _isChangetoggle is true (a race
		/// change), pruning is skipped, so materials of other races stay selected though their rows
		/// are not shown.
		/// </summary>
		private IEnumerator UpdateingHenchUserList (bool _isChangetoggle = false)
		{
				RemoveAndCleanupUIComp (this.GridHenchList.transform);

				yield return new WaitForEndOfFrame ();
				this.SortHench ();

				if (_isChangetoggle == false && this.SelectHenchData != null) {
						// Example: selection [A, B] and a new list holding only A gives selection
						// [A], and the second slot shows empty on the next step.
						this.SelectHenchData.RemoveAll (
								delegate(HenchUserData child) {
										return !henchList.Contains (child);
								});
				}


				yield return new WaitForEndOfFrame ();
				this.UpdateSelectHenchSlot ();

				yield return new WaitForEndOfFrame ();
				this.UpdateHenchUserList ();
		}

		/// <summary>
		/// Picks the table query from the sort kind; both kinds of a stat share one query, whose
		/// bool is true for ascending. A sort kind matching no branch leaves henchList unchanged.
		/// </summary>
		private void SortHench ()
		{
				if (UIStable.SortKind.NONE == this.mySortFor) {
						henchList = HenchUserDataTable.Singleton.GetAllHenchWithRace (this.SelectHenchRace);
				} else if (UIStable.SortKind.SORT_BY_LEVEL_IN_ASCENDING == this.mySortFor || UIStable.SortKind.SORT_BY_LEVEL_IN_DESCENDING == this.mySortFor) {
						henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortByLevel (this.SelectHenchRace, UIStable.SortKind.SORT_BY_LEVEL_IN_ASCENDING == this.mySortFor);
				} else if (UIStable.SortKind.SORT_BY_HP_IN_ASCENDING == this.mySortFor || UIStable.SortKind.SORT_BY_HP_IN_DESCENDING == this.mySortFor) {
						henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortByHP (this.SelectHenchRace, UIStable.SortKind.SORT_BY_HP_IN_ASCENDING == this.mySortFor);
				} else if (UIStable.SortKind.SORT_BY_ATTACK_IN_ASCENDING == this.mySortFor || UIStable.SortKind.SORT_BY_ATTACK_IN_DESCENDING == this.mySortFor) {
						henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortByAttack (this.SelectHenchRace, UIStable.SortKind.SORT_BY_ATTACK_IN_ASCENDING == this.mySortFor);
				} else if (UIStable.SortKind.SORT_BY_SPEED_IN_ASCENDING == this.mySortFor || UIStable.SortKind.SORT_BY_SPEED_IN_DESCENDING == this.mySortFor) {
						henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortBySpeed (this.SelectHenchRace, UIStable.SortKind.SORT_BY_SPEED_IN_ASCENDING == this.mySortFor);
				} else if (UIStable.SortKind.SORT_BY_SPECIAL_IN_ASCENDING == this.mySortFor || UIStable.SortKind.SORT_BY_SPECIAL_IN_DESCENDING == this.mySortFor) {
						henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortBySpecial (this.SelectHenchRace, UIStable.SortKind.SORT_BY_SPECIAL_IN_ASCENDING == this.mySortFor);
				} else if (UIStable.SortKind.SORT_BY_RARITY_IN_ASCENDING == this.mySortFor || UIStable.SortKind.SORT_BY_RARITY_IN_DESCENDING == this.mySortFor) {
						henchList = HenchUserDataTable.Singleton.GetAllHenchWithRaceSortByRarity (this.SelectHenchRace, UIStable.SortKind.SORT_BY_RARITY_IN_ASCENDING == this.mySortFor);
				}
		}

		/// <summary>
		/// Build the Grid Item to display
		/// </summary>
		private void UpdateHenchUserList ()
		{
				// Restores the saved y and clip region before rows are rebuilt.
				this.GridHenchList.transform.localPosition = new Vector3 (this.GridHenchList.transform.localPosition.x, this.originalGridPosition.y, this.GridHenchList.transform.localPosition.z);
				this.GridHenchList.GetComponent<UIPanel> ().baseClipRegion = this.originalGridClipping;

				if (this.DictionaryHenchData == null) {
						this.DictionaryHenchData = new Dictionary<string, HenchUserData> ();
				}

				if (this.SelectHenchData == null) {
						this.SelectHenchData = new List<HenchUserData> ();
				}
				
				this.DictionaryHenchData.Clear ();


				// Only FUSE builds rows; in other modes the grid stays empty after the earlier
				// clear.
				switch (this.WindowFor) {
				case UISelectorFor.FUSE:
						// StartCoroutine runs the builder only up to its first yield here, so most
						// rows appear after the Reposition below; the builder calls Reposition
						// itself after each row.
						StartCoroutine (IEnumGenerateFusionHenchList (henchList));
						break;
				default:
						break;
				}

				this.GridHenchList.Reposition ();
		}

		/// <summary>
		/// Ignored while this window is closed or the store is open, and whenever the tutorial
		/// manager refuses the click. Buttons not owned by this window are compared with the HUD
		/// buttons, and anything else goes to the slot-button handler.
		/// </summary>
		private void OnButtonClick (UIButton button)
		{
				
				if (this.myWindow.IsOpened == false || UIStore.GetUIStore ().IsOpened == true) {
						return;
				}

				if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick (this, button)) {
						return;
				}


				if (button == this.myWindow.GetUIButton ("button_category_sort")) {
						UIWindow.ShowParentObject (this.objSortOptions, true);
				} else if (button == this.myWindow.GetUIButton ("button_hideSort")) {
						UIWindow.ShowParentObject (this.objSortOptions, false);
				} else if (button == this.myWindow.GetUIButton ("button_processHench")) {
						this.SelectHenchesToUse ();
				} else {
						UIWindow hud = UIHUD.GetUI_HUDMain ().GetUIWindow ();

						if (button == hud.GetUIButton ("button_back")) {
								switch (this.WindowFor) {
								case UISelectorFor.FUSE:
										// The selection is discarded, so reopening starts again
										// from the fusion screen's own materials.
										this.ClearSelectedHenchs ();
										this.myWindow.Close ();
										UIFusion.GetUI_Fuse ().GetUIWindow ().Open (false);
										break;
								default:
										break;
								}
								return;
						} else if (button == hud.GetUIButton ("button_townMap")) {
								this.ClearSelectedHenchs ();
								this.myWindow.Close ();
								// Each target is null-checked, so a missing sidebar, navigation or
								// hench view is skipped.
								if (UIWindow.GetUIWindowWithName ("UISidebar") != null) {
										UIWindow.GetUIWindowWithName ("UISidebar").Open (false);
								}
								if (UINavigation.Singleton != null) {
										UINavigation.Singleton.Open (false);
								}
								if (UIHenchView.Singleton != null) {
										UIHenchView.Singleton.ViewKind = UIHenchView.HenchViewKind.TOWN_VIEW;
								}
						} else {
								ClickBtnHenchSlot(button);
						}
				}

		}

		/// <summary>
		/// Tapping a slot removes its hench from the selection and unticks the matching grid row,
		/// found by comparing data in the lookup. Slot button names map to indices 0 to 5; any
		/// other button gives -1 and does nothing.
		/// </summary>
		private void ClickBtnHenchSlot(UIButton _button)
		{
				if (IsHenchLoading) 
				{
						return;
				}
				int _index = -1;
				if (GetUIButton ("button_henchSlot_Hench1") == _button) {
						_index = 0;
				}
				else if (GetUIButton ("button_henchSlot_Hench2") == _button) {
						_index = 1;
				}
				else if (GetUIButton ("button_henchSlot_Hench3") == _button) {
						_index = 2;
				}
				else if (GetUIButton ("button_henchSlot_Hench4") == _button) {
						_index = 3;
				}
				else if (GetUIButton ("button_henchSlot_Hench5") == _button) {
						_index = 4;
				}
				else if (GetUIButton ("button_henchSlot_Hench6") == _button) {
						_index = 5;
				}
				else {
						_index = -1;
				}

				if (_index != -1) 
				{
						foreach (var item in DictionaryHenchData) {
								// Only the first matching row is unticked.
								if (item.Value.Equals(this.btnHenchSlot [_index].henchUserData) && null != GetUICheckbox(item.Key)) {
										this.GetUICheckbox (item.Key).value = false;
										break;
								}
						}
						// Removal shifts later entries down. Example: selection [A, B, C] and a
						// tap on the second slot leaves [A, C], and the redraw shows A, C, then
						// four empty slots.
						SelectHenchData.Remove(this.btnHenchSlot [_index].henchUserData);
						this.UpdateSelectHenchSlot ();
				}
		}

		/// <summary>
		/// Category boxes set the race and restart the refresh chain with pruning skipped; the sort
		/// box returns without refreshing; any other box is treated as a hench row.
		/// </summary>
		public void OnCheckboxClick (UIToggle checkbox)
		{

				if (this.myWindow.IsOpened == false || UIStore.GetUIStore ().IsOpened == true)
						return;

				if (MainTutorialManager.Singleton != null &&
						!MainTutorialManager.Singleton.OnCheckboxClick(this, checkbox)) {
						return;
				}

				if (this.GetUICheckbox ("checkbox_category_all") == checkbox) {
						this.SelectHenchRace = HenchData.HenchRace.ALL;
				} else if (this.GetUICheckbox ("checkbox_category_aqua") == checkbox) {
						this.SelectHenchRace = HenchData.HenchRace.AQUA;
				} else if (this.GetUICheckbox ("checkbox_category_devil") == checkbox) {
						this.SelectHenchRace = HenchData.HenchRace.DEVIL;
				} else if (this.GetUICheckbox ("checkbox_category_dragon") == checkbox) {
						this.SelectHenchRace = HenchData.HenchRace.DRAGON;
				} else if (this.GetUICheckbox ("checkbox_category_elemental") == checkbox) {
						this.SelectHenchRace = HenchData.HenchRace.ELEMENTAL;
				} else if (this.GetUICheckbox ("checkbox_category_machine") == checkbox) {
						this.SelectHenchRace = HenchData.HenchRace.MACHINE;
				} else if (this.GetUICheckbox ("checkbox_category_nature") == checkbox) {
						this.SelectHenchRace = HenchData.HenchRace.NATURE;

				} else {
						if (this.GetUICheckbox ("checkbox_category_sort") == checkbox) {
								// Toggled, so just return. We don't want to refresh the data.
								return;
						}
						
						// If the checkbox is a Henchman, we should register that thing!!!
						ClickHench(checkbox);
						return;

				}

				// An INVALID race skips the refresh, leaving the current list in place.
				if (this.SelectHenchRace != HenchData.HenchRace.INVALID) {
						// Stopping first keeps an older build from adding rows to the grid being
						// rebuilt.
						this.StopAllCoroutines ();
						this.StartCoroutine (this.UpdateingHenchUserList (true));
				}

		}

		/// <summary>
		/// Toggles a row's hench in or out of the selection. The box is forced off when rows are
		/// still loading, the row is not in the lookup, the hench is a favorite, or six are already
		/// chosen. Example: with six selected, ticking a seventh row leaves the count at six and
		/// unticks that box.
		/// </summary>
		private void ClickHench(UIToggle _check)
		{
				if (IsHenchLoading) 
				{
						_check.value = false;
						return;
				}
				if (false == this.DictionaryHenchData.ContainsKey(_check.name))
				{
						_check.value = false;
						return;
				}
				
				HenchUserData _henchData = this.DictionaryHenchData [_check.name];
				// Favorite rows are registered and shown but can never be selected.
				if (_henchData.IsFavorite) {
						_check.value = false;
						return;
				}
				if (this.SelectHenchData.Contains(_henchData)) {
						this.SelectHenchData.Remove(_henchData);
				} else if (this.SelectHenchData.Count < MAX_FUSE_MATERIALS_COUNT) {
						this.SelectHenchData.Add(_henchData);
				} else {
						_check.value = false;
				}

				UpdateSelectHenchSlot ();
		}

		/// <summary>
		/// Redraws the six slot buttons from the selection: slot i shows entry i when it exists and
		/// is not null, otherwise it shows empty. Example: a count of 2 fills slots 0 and 1 and
		/// empties 2 to 5.
		/// </summary>
		private void UpdateSelectHenchSlot ()
		{
				if (null == this.SelectHenchData) {
						return;
				}
				for (int i = 0; i < MAX_FUSE_MATERIALS_COUNT; ++i) {
						// Same as i >= Count; with an empty list, Count - 1 is -1, so every slot
						// becomes empty.
						if (i > this.SelectHenchData.Count - 1) {
								btnHenchSlot [i].SetType (UIButtonHenchSlot.Type.IsEmpty);
						} else if(null != this.SelectHenchData [i]){
								btnHenchSlot [i].SetType (UIButtonHenchSlot.Type.IsFilled, this.SelectHenchData [i]);
						} else {
								btnHenchSlot [i].SetType (UIButtonHenchSlot.Type.IsEmpty);
						}
				}
		}



		//================================================== ImageButton Section ====================================================//
		private void OnImageButtonClick (UIImageButton button)
		{

				// Each stat image button hides the sort panel and flips between that stat's
				// descending and ascending orders, and choosing a new stat starts with descending.
				// The refresh restarts with pruning on, so selected henches missing from the
				// re-sorted list are dropped.
				if (this.myWindow.IsOpened == false || UIStore.GetUIStore ().IsOpened == true)
						return;

				if (button == this.myWindow.GetUIImageButton ("imagebutton_atk")) {
						UIWindow.ShowParentObject (this.objSortOptions, false);
						if (this.mySortFor == UIStable.SortKind.SORT_BY_ATTACK_IN_ASCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_ATTACK_IN_DESCENDING;
						} else if (this.mySortFor == UIStable.SortKind.SORT_BY_ATTACK_IN_DESCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_ATTACK_IN_ASCENDING;
						} else {
								this.mySortFor = UIStable.SortKind.SORT_BY_ATTACK_IN_DESCENDING;
						}
						this.StopAllCoroutines ();
						this.StartCoroutine (UpdateingHenchUserList (false));
				} else if (button == this.myWindow.GetUIImageButton ("imagebutton_hp")) {
						UIWindow.ShowParentObject (this.objSortOptions, false);
						if (this.mySortFor == UIStable.SortKind.SORT_BY_HP_IN_ASCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_HP_IN_DESCENDING;
						} else if (this.mySortFor == UIStable.SortKind.SORT_BY_HP_IN_DESCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_HP_IN_ASCENDING;
						} else {
								this.mySortFor = UIStable.SortKind.SORT_BY_HP_IN_DESCENDING;
						}
						this.StopAllCoroutines ();
						this.StartCoroutine (UpdateingHenchUserList (false));
				} else if (button == this.myWindow.GetUIImageButton ("imagebutton_level")) {
						UIWindow.ShowParentObject (this.objSortOptions, false);
						if (this.mySortFor == UIStable.SortKind.SORT_BY_LEVEL_IN_ASCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_LEVEL_IN_DESCENDING;
						} else if (this.mySortFor == UIStable.SortKind.SORT_BY_LEVEL_IN_DESCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_LEVEL_IN_ASCENDING;
						} else {
								this.mySortFor = UIStable.SortKind.SORT_BY_LEVEL_IN_DESCENDING;
						}
						this.StopAllCoroutines ();
						this.StartCoroutine (UpdateingHenchUserList (false));
				} else if (button == this.myWindow.GetUIImageButton ("imagebutton_spc")) {
						UIWindow.ShowParentObject (this.objSortOptions, false);
						if (this.mySortFor == UIStable.SortKind.SORT_BY_SPECIAL_IN_ASCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_SPECIAL_IN_DESCENDING;
						} else if (this.mySortFor == UIStable.SortKind.SORT_BY_SPECIAL_IN_DESCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_SPECIAL_IN_ASCENDING;
						} else {
								this.mySortFor = UIStable.SortKind.SORT_BY_SPECIAL_IN_DESCENDING;
						}
						this.StopAllCoroutines ();
						this.StartCoroutine (UpdateingHenchUserList (false));
				} else if (button == this.myWindow.GetUIImageButton ("imagebutton_spd")) {
						UIWindow.ShowParentObject (this.objSortOptions, false);
						if (this.mySortFor == UIStable.SortKind.SORT_BY_SPEED_IN_ASCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_SPEED_IN_DESCENDING;
						} else if (this.mySortFor == UIStable.SortKind.SORT_BY_SPEED_IN_DESCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_SPEED_IN_ASCENDING;
						} else {
								this.mySortFor = UIStable.SortKind.SORT_BY_SPEED_IN_DESCENDING;
						}
						this.StopAllCoroutines ();
						this.StartCoroutine (UpdateingHenchUserList (false));
				} else if (button == this.myWindow.GetUIImageButton ("imagebutton_rarity")) {
						UIWindow.ShowParentObject (this.objSortOptions, false);
						if (this.mySortFor == UIStable.SortKind.SORT_BY_RARITY_IN_ASCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_RARITY_IN_DESCENDING;
						} else if (this.mySortFor == UIStable.SortKind.SORT_BY_RARITY_IN_DESCENDING) {
								this.mySortFor = UIStable.SortKind.SORT_BY_RARITY_IN_ASCENDING;
						} else {
								this.mySortFor = UIStable.SortKind.SORT_BY_RARITY_IN_DESCENDING;
						}
						this.StopAllCoroutines ();
						this.StartCoroutine (UpdateingHenchUserList (false));
				}
		}

		//================================================== Functionality Section ==================================================//
		public void SetInfo (HenchUserData baseHenchData, UISelectorFor openFor = UISelectorFor.NONE)
		{
				// Sets the mode and the hench to leave out of the grid. Opening through
				// UpdateValues still forces FUSE, and closing clears the base hench.
				this.WindowFor = openFor;
				this.myBaseHenchData = baseHenchData;
		}

		/// <summary>
		/// Creates one row per listed hench except the base hench. Rows of henches in a saved team
		/// are hidden and not registered, while filled and favorite rows are registered and added
		/// to the lookup. After each row, and once more at the end, rows whose hench sits in a slot
		/// button are ticked so the grid matches the selection.
		/// </summary>
		private IEnumerator IEnumGenerateFusionHenchList (List<HenchUserData> henchList)
		{
				if (henchList.Count == 0) {
						yield break;
				}

				GameObject checkbox = null;
				UIButtonHenchSlot buttonHench = null;
				IsHenchLoading = true;
				int index = 0;

		
				for (int i = 0; i < henchList.Count; ++i) {
						if (myBaseHenchData != null) {
								if (henchList[i].ID.Equals(myBaseHenchData.ID)) {
										continue;
								}
						}

						// One and only one prefab is used to replicate!
			
						// Add Row of Character Profiles
			
						checkbox = (GameObject)Instantiate (PrefabCheckboxHench);

						// The name joins a zero-padded running index and the hench ID, so index 3
						// and an ID of 57 give checkbox_03_57, and this name is the lookup key.
						// The index counts only created rows, so skipping the base hench leaves no
						// gap.
						checkbox.name = string.Format ("checkbox_{0:D2}_{1}", index++, henchList [i].ID);

						checkbox.transform.parent = GridHenchList.transform;
						checkbox.transform.localPosition = Vector3.zero;
						checkbox.transform.localScale = Vector3.one * 0.9f;
						buttonHench = checkbox.transform.Find ("button_henchSlot").GetComponent <UIButtonHenchSlot> ();
			
						// The row type decides how the row can be used: favorites are shown but
						// not selectable, henches in a saved team are hidden, and all others are
						// selectable.
						if (henchList [i].IsFavorite) {
								// Disable this row
								buttonHench.SetType (UIButtonHenchSlot.Type.IsFavorite, henchList [i]);
						} else if (!UITeam.Singleton.HenchExistInSavedTeams (henchList [i])) {
								buttonHench.SetType (UIButtonHenchSlot.Type.IsFilled, henchList [i]);
						} else {
								// Disable this row
								buttonHench.SetType (UIButtonHenchSlot.Type.InParty, henchList [i]);
						}
			
			
						// Register the row!!
						if (buttonHench.slotType == UIButtonHenchSlot.Type.IsFilled || buttonHench.slotType == UIButtonHenchSlot.Type.IsFavorite) {
								myUIRegiter.RegisterUICheckbox (checkbox.GetComponent<UIToggle> ());
								DictionaryHenchData [checkbox.name] = henchList [i];
						} else {
								checkbox.SetActive (false);
						}
			
						// Ticks every registered row whose hench equals the data shown in a slot
						// button.
						foreach (var item in DictionaryHenchData) {
								for (int j = 0; j < MAX_FUSE_MATERIALS_COUNT; ++j) {
										if (btnHenchSlot [j] == null) {
												continue;
										}
										if (item.Value.Equals (this.btnHenchSlot [j].henchUserData) && null != GetUICheckbox (item.Key)) {
												this.GetUICheckbox (item.Key).value = true;
										}
								}
						}

						GridHenchList.Reposition ();

						// The check uses the list index, and continue bypasses it, so skipping the
						// base hench at a multiple of ten also skips that frame's pause.
						if (i % CREATE_ITEM_NUM == 0) {
								yield return new WaitForEndOfFrame ();
						}
						
				} // for..
			
				foreach (var item in DictionaryHenchData) {
						for (int j = 0; j < MAX_FUSE_MATERIALS_COUNT; ++j) {
								if (btnHenchSlot [j] == null) {
										continue;
								}
								if (item.Value.Equals (this.btnHenchSlot [j].henchUserData) && null != GetUICheckbox (item.Key)) {
										this.GetUICheckbox (item.Key).value = true;
								}
						}
				}
			
				// Two frames pass before clicks on rows and slots are accepted again.
				yield return new WaitForEndOfFrame ();
				yield return new WaitForEndOfFrame ();
				IsHenchLoading = false;
		}

		/// <summary>
		/// Confirm: clears the fusion screen's materials, writes selection entry i into material
		/// slot i while skipping null entries, then switches to the fusion window. The selection
		/// list is not cleared here.
		/// </summary>
		private void SelectHenchesToUse ()
		{
				switch (this.WindowFor) {
				case UISelectorFor.FUSE:
						UIWindow windowFusion = UIWindow.GetUIWindowWithName ("UIFusion");
						UIFusion.GetUI_Fuse().ResetAllMaterials();
						for (int i = 0; i < SelectHenchData.Count; ++i)
						{
							HenchUserData materialHench = SelectHenchData[i];
							if (null != materialHench) 
							{
								UIFusion.GetUI_Fuse().SetMaterialHenchSlot(i, materialHench);
							} 
							else 
							{
								ZENTATROLogger.Log ("Cannot find HenchuserData for ID : " + SelectHenchData[i], ZENTATROLogger.LEVEL.DISPLAY);
							}
						}
						UIWindow.SwitchWindows (this, windowFusion);
						break;
				default:
						break;
				}
		}

		/// <summary>
		/// Empties the selection and resets every slot button, using the array's own length rather
		/// than six. When the list was never created it returns early, so the slot buttons are left
		/// unchanged.
		/// </summary>
		public void ClearSelectedHenchs ()
		{
				if(null == this.SelectHenchData){
					return;
				}
				this.SelectHenchData.Clear();
				for (int i = 0; i < btnHenchSlot.Length; i++) {
					btnHenchSlot[i].SetType(UIButtonHenchSlot.Type.IsEmpty);
				}
		}
}
