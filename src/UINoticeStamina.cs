/*
 * Shows the friends who sent stamina, one row per received-stamina mail, and lets the player send
 * stamina back to one friend or to all of them. Opening the window triggers UpdateValues through
 * OnWindowChange, which starts a coroutine that clears the grid, builds the rows in
 * GenerateFriendList and repositions them. Button clicks reach OnButtonClick through the layer's
 * UICompRegister, and each send goes out through ClientNetwork.REQUEST_TO_FRIEND. The
 * myIsWaitngNetwork flag blocks further clicks until OnSuccessfulCall or OnFailedCall clears it.
 * Closing deletes the received-stamina mails and hands control to UINotification, then to the
 * tutorial or the quests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JaltaTo;

/// <summary>
/// Implements NetworkCaller so the result of each give-stamina request comes back through
/// OnSuccessfulCall or OnFailedCall.
/// </summary>
public class UINoticeStamina : UIWindow, NetworkCaller {
	// -------------------------------------------------------------------
	// ------------------- OTHER CLASS VARIABLES -------------------------
	// -------------------------------------------------------------------	
	// UIWindow values ---------------------
	UIWindow myWindow = null;
	
	// UI comp register ---------------------
	UICompRegister myUIRegiter = null;	
	
	// Grid values ---------------------
	public UIGrid GridFriendsList	= null;
	
	/// <summary>
	/// Copy of the received-stamina mails taken at the last rebuild; mail i backs the row numbered
	/// i + 1.
	/// </summary>
	List<MailData> myMailDataList = null;
	
	/// <summary>
	/// Instantiated once at the head of every rebuild as the "send to all" row.
	/// </summary>
	public GameObject prefabSendtoAllItem = null;
	/// <summary>
	/// Instantiated once per received-stamina mail.
	/// </summary>
	public GameObject prefabFriendsItem   = null;
	
	// Mail values ---------------------
	int myNewStaminaCount = 0;

	// Friend data list ----------------
	Dictionary<string, FriendData> myFriendSendStaminaDictionary = null;
	
	// Send stamina values -------------
	bool myIsWaitngNetwork = false;
	
	
	public UINoticeStamina() {
	}

	// -------------------------------------------------------------------
	// ------------------- UNITY FUNCTIONS -------------------------------
	// -------------------------------------------------------------------		
	public override void Start() {
		base.Start();
		
		Init();
	}
	
	// . Unity's virtual methods -------------------------------
	void OnDestroy() {
	}
	
	// -------------------------------------------------------------------
	// ------------------- PRIVATE FUNCTIONS -----------------------------
	// -------------------------------------------------------------------	
	// . Initialization ------------------------------
	/** Initialize UI window, button action for this window.
	 * @return
	 */
	void Init() {
		// UI windows --------------
		if (myWindow == null) {
			myWindow = this;
			// The null guard means a repeated Init does not reassign the open/close handler.
			myWindow.OnWindowChange = UpdateValues;
		}
		
		// UI comp register --------------
		if (myUIRegiter == null) {
			// Buttons registered with this register later in GenerateFriendList report their
			// clicks to OnButtonClick.
			myUIRegiter	= UICompRegister.GetUICompRegisterForLayer(this.gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);			
		}
	}

	/** Update this window UI, and internal values when open-close this window
	 * @param	isOpening	if this value is true, this window will be opening soon.
	 * 						if this value is false, this window will be closed soon.
	 * @return
	 */		
	void UpdateValues(bool _isOpening) {
		if (_isOpening == true) {
			// Open this window
			
			// update UI
			StartCoroutine(UpdateListeachGrid());
		}
		else if (_isOpening == false) {
			// Close this window
			// update internal values.
			
			// Delete the "receive stamina" mail data in mail data table
			List<MailData> data = MailDataTable.Singleton.GetMailListWithType (MailData.MailType.ReceivedStamina);
			// Every ReceivedStamina mail is removed on close, so the next opening lists only mails
			// that arrived after this one.
			for (int i = 0; i < data.Count; i++) {
				MailDataTable.Singleton.Remove (data [i].ID);
            }
        }		
    }

	// . UI list by using UIGrid --------------------------------
	/** Update the UI list of friends who sent stamina.
	 * @return	A IEnumerator to yield
	 */
	IEnumerator UpdateListeachGrid() {
		// Waits a frame between clearing and rebuilding, and again before Reposition, so each step
		// works on the result of the previous frame.
		RemoveAndCleanupUIComp(GridFriendsList.transform);
		
		yield return new WaitForEndOfFrame();
		GenerateFriendList();
		
		yield return new WaitForEndOfFrame();
		GridFriendsList.Reposition();
		
		// The scroll view is optional; when present it is reset to its start after the new rows
		// are laid out.
		if (GridFriendsList.GetComponent<UIScrollView>() != null) {
			GridFriendsList.GetComponent<UIScrollView>().ResetPosition();
		}		
	}
	
	// . In-window functions -------------------------------
	/** Work when certain button in this window is clicked.
	 * @return
	 */
	void OnButtonClick(UIButton _button) {
		
		// Clicks are ignored while the window is closed or a request is pending, so only one
		// REQUEST_TO_FRIEND is outstanding at a time.
		if (IsOpened == false || myIsWaitngNetwork == true) {
			return;
		}
		
		if (GetUIButton("button_close") == _button)
		{
			// After closing, UINotification is opened; if it has notifications queued it takes
			// over and the rest is skipped. Otherwise the tutorial continues, or the quests are
			// processed.
			Close();
			UIWindow notification = GetUIWindowWithName("UINotification");
			notification.Open(true);
			
			if (UINotification.NumberOfNotificationsToShow > 0)
				return;
			
			if (MainTutorialManager.Singleton != null) {
				MainTutorialManager.Singleton.ProcessTutorial();
				// The tutorial ends the flow only when it is enabled and open tutorial quests
				// exist; otherwise the code falls through to ProcessQuest.
				if (MainTutorialManager.Singleton.enabled && QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0) {
					MainTutorialManager.Singleton.OnEndOfChangeScene("main");
					return;
				}
			}
			
			QuestManager.ProcessQuest ();
		}
		else if (GetUIButton("button_sendToAll") == _button) {
			if (myFriendSendStaminaDictionary.Count == 0) {
				Debug.LogWarning ("TODO: 140619: Block button_AllSendStamina because no friends to send");
				return;
			}
			
			// Only friends whose IsOkToGiveStamina is true are put in the bulk request.
			List<FriendData> list = new List<FriendData> ();
			foreach (KeyValuePair<string, FriendData> pair in myFriendSendStaminaDictionary) {
				FriendData data = pair.Value;
				if (data.IsOkToGiveStamina == false)
					continue;
				list.Add (data);
			}
			
			// Set before the request; it is cleared in both OnSuccessfulCall and OnFailedCall.
			myIsWaitngNetwork = true;
			ClientNetwork.REQUEST_TO_FRIEND (this, list.ToArray (), FriendData.FriendRequestType.GIVE_STAMINA);
        }
        else {
			// Any other registered button is treated as a row's send button; ClickSendStamina
			// ignores names that have no dictionary entry.
			ClickSendStamina (_button);
        }
    }
	
	void ClickSendStamina(UIButton _button) {
		// Keys are the per-row button names set in GenerateFriendList; for example, the third
		// row's key is "button_SendStamina3". A row whose friend was not found has no key, so its
		// button does nothing.
		if (myFriendSendStaminaDictionary.ContainsKey (_button.name) == false) {
			return;
		}
		
		FriendData data = myFriendSendStaminaDictionary [_button.name];
		myIsWaitngNetwork = true;
		ClientNetwork.REQUEST_TO_FRIEND (this, new FriendData[] { data }, FriendData.FriendRequestType.GIVE_STAMINA);
	}
	
	// . friend list ---------------------------------------
	/** Generate the list of friends who sent stamina.
	 * @return	void
	 */
	void GenerateFriendList() {
		// The mail count shown in Label_StaminaCount is the number of rows built below.
		myMailDataList = new List<MailData>(MailDataTable.Singleton.GetMailListWithType(MailData.MailType.ReceivedStamina));
		myNewStaminaCount = myMailDataList.Count;
		
		GetUILabel ("Label_StaminaCount").text = myNewStaminaCount.ToString ();
		
		GameObject obj;
		obj	= Instantiate (prefabSendtoAllItem) as GameObject;
		NGUITools.SetLayer(obj, this.gameObject.layer);
		// The 00 index keeps this row ahead of the friend rows, which are numbered from 01.
		obj.name 						= string.Format ("slot_00_sendStaminaToAll");
		// Parenting the row to the grid and resetting its local position and scale leaves
		// placement to the grid's Reposition.
		obj.transform.parent 			= GridFriendsList.transform;
		obj.transform.localPosition 	= Vector3.zero;
		obj.transform.localScale 		= Vector3.one;
		
		myUIRegiter.RegisterUIButton(obj.GetComponentInChildren<UIButton>());
		
		if (myFriendSendStaminaDictionary == null) {
			myFriendSendStaminaDictionary = new Dictionary<string, FriendData> ();
		}
		// Cleared on every rebuild so that names from an earlier opening cannot map to stale
		// friends.
		myFriendSendStaminaDictionary.Clear ();
		
		UISocialSlotFriend	daily	= null;
		GameObject			item	= null;
		FriendData			friend	= null;
		for (int i = 0; i < myMailDataList.Count; i++) {
			MailData mailData = myMailDataList [i];
			
			item = Instantiate (prefabFriendsItem) as GameObject;
			NGUITools.SetLayer(item, this.gameObject.layer);
			// D2 formatting gives two-digit indices; for example, i = 0 becomes
			// "slot_01_staminaSentFriend".
			item.name 						= string.Format ("slot_{0:D2}_staminaSentFriend", i + 1);
			item.transform.parent 			= GridFriendsList.transform;
			item.transform.localPosition 	= Vector3.zero;
			item.transform.localScale 		= Vector3.one;
			
			daily 	= item.GetComponent< UISocialSlotFriend >();
			daily.setItem (mailData);
			// The unique button name doubles as the key into myFriendSendStaminaDictionary.
			daily.objSendStamina.name = string.Format ("button_SendStamina{0}", (i + 1));
			
			daily.objFavFriend.name = string.Format ("checkbox_fav{0}", (i + 1));
			// The row is shown even when FriendID is missing from the friend table, but then its
			// favourite toggle is left as it is and its send button gets no dictionary entry.
			friend = FriendDataTable.Singleton.FindFriend(myMailDataList[i].FriendID);
			if (friend != null) {
				UIToggle favorite 		= daily.objFavFriend.GetComponent< UIToggle >();
				// The favourite toggle is display-only: its collider is disabled and its value
				// mirrors IsFavorite.
				favorite.collider.enabled = false;
				favorite.value = friend.IsFavorite;
				myFriendSendStaminaDictionary [daily.objSendStamina.name] = friend;
			}
			
			myUIRegiter.RegisterUIButton(daily.objSendStamina.GetComponent< UIButton >());
		}
		GridFriendsList.Reposition();
		
	}
	
	// -------------------------------------------------------------------
	// ------------------- INTERFACE FUNCTIONS ---------------------------
	// -------------------------------------------------------------------	
	// . Open/Close/Communicate with other UIs - NetworkCaller ---------------		
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null) {
		switch (funcID) {
			case FUNC_ID.FN_ID_REQUEST_TOFRIEND:
			{
				// param carries the friends the request was made for.
				FriendData[] friendDataList = param as FriendData[];
				if (friendDataList != null && friendDataList.Length > 0) {
					QuestManager.CheckQuests (FUNC_ID.FN_ID_REQUEST_TOFRIEND.ToString(), friendDataList, true);
					DailyMissionManager.CheckDailyMissions (DailyMissionData.CountCondKind.SENDSTAMINA, friendDataList);
				}
				
				// Marks every row whose UISocialSlotFriend.ID matches a sent friend by calling
				// SendItem; children without that component are skipped.
				for (int i = 0; i < GridFriendsList.transform.childCount; i++) {
					for (int j = 0; j < friendDataList.Length; j++)
					{
						if (GridFriendsList.transform.GetChild(i).GetComponent<UISocialSlotFriend>() == null)
							continue;
						
						if (GridFriendsList.transform.GetChild(i).GetComponent<UISocialSlotFriend>().ID == friendDataList[j].ID) {
							GridFriendsList.transform.GetChild(i).GetComponent<UISocialSlotFriend>().SendItem();
						}
					}
				}
				
				// hasSentAll stays true unless some remaining mail's friend exists and can still
				// receive stamina. For example, with three mails where two friends were sent to
				// and the third is missing from the friend table, the result is true and the
				// window closes.
				bool hasSentAll = true;
				List<MailData> list = MailDataTable.Singleton.GetMailListWithType (MailData.MailType.ReceivedStamina);
				for (int i = 0; i < list.Count; i++) {
					FriendData friend = FriendDataTable.Singleton.FindFriend (list [i].FriendID);
					if (friend == null || friend.IsOkToGiveStamina == false)
						continue;
					
					hasSentAll = false;
					break;
				}
				
				// Cleared before any close so input is unlocked whatever happens next.
				myIsWaitngNetwork = false;
				if (hasSentAll == true) {
					Close();
					UIWindow notification = GetUIWindowWithName("UINotification");
					notification.Open(true);
					
					if (UINotification.NumberOfNotificationsToShow > 0)
						return;
					
					if (MainTutorialManager.Singleton != null) {
						MainTutorialManager.Singleton.ProcessTutorial();
						if (MainTutorialManager.Singleton.enabled && QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0) {
							MainTutorialManager.Singleton.OnEndOfChangeScene("main");
							return;
						}
					}
					
					QuestManager.ProcessQuest();
				}
				break;
			}
			default:
				break;
		}
	}

	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.SUCCESS) {
		switch (funcID) {
			case FUNC_ID.FN_ID_REQUEST_TOFRIEND:
			{
				// On any failure the lock is released; only FAIL_CANNOT_STAMINA also shows a
				// localized notice.
				myIsWaitngNetwork = false;
				if (resultCode == RESULT_CODE.FAIL_CANNOT_STAMINA) {
					ShowConfirmMessagebox (LocalizeUILabel.Get ("86_DESCRIPTION", "MESSAGEBOX")
					, null
					, LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX")
					, LocalizeUILabel.Get ("0_OK", "MESSAGEBOX")
					);
				}
				break;
			}
			default:
				break;
		}
	}

}
