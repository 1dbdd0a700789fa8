/*
 * Shows a queue of announcement and promotion notifications one at a time in a popup that scales
 * in and out. The queue and the HasShown flag are static, so they are shared by every instance:
 * once a notification has been displayed, later instances destroy themselves on Start, and Open
 * does nothing once the queue is empty. Open refills the queue from NotificationDataTable when it
 * is empty, then plays the opening animation; UpdateValues, hooked to OnWindowChange, takes the
 * head item and fills the labels, buttons and optional downloaded image. Button clicks either
 * advance to the next item through CloseThenOpen, send a CONFIRM_NOTIFICATION request, or open the
 * store for a promotion. The opening, closing and network flags block input until each step
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using JaltaTo;

/// <summary>
/// Implements NetworkCaller so CONFIRM_NOTIFICATION results come back through OnSuccessfulCall or
/// OnFailedCall.
/// </summary>
public class UINotification : UIWindow, NetworkCaller {
	// -------------------------------------------------------------------
	// ------------------- INSPECTOR VARIABLES ---------------------------
	// -------------------------------------------------------------------
	/** The image to show when this window fail to load his image. */
	public Texture FailToLoadTexture;
	
	/// <summary>
	/// Given the current notification for promotions and null for announcements.
	/// </summary>
	public UISaleInfoSetter SaleInfoSetter;
	
	// -------------------------------------------------------------------
	// ------------------- OTHER CLASS VARIABLES -------------------------
	// -------------------------------------------------------------------	
	// UIWindow values ---------------------
	UIWindow myWindow = null;
	
	// UICompRegister values ---------------------
	UICompRegister myUIRegiter = null;
	
	// UIWindow values ---------------------
	static bool HasShown = false;
	
	// Stack value --------------------------
	static List<NotificationData> NotificationListToShow = new List<NotificationData>();

	// Current Element values ----------------
	NotificationData myCurNotifData 	= null;
	
	// Closing values ------------------------
	bool myIsClosingNotif					= false;
	/// <summary>
	/// True from the start of the opening tween until it finishes; together with myIsClosingNotif
	/// it blocks button and checkbox input.
	/// </summary>
	bool myIsOpeningNotif					= false;
	
	// Network values ------------------------
	bool myIsWaitingNetwork					= false;
	
	public UINotification() {
	}
	
	// -------------------------------------------------------------------
	// ------------------- PROPERTIES ------------------------------------
	// -------------------------------------------------------------------	
	public static int NumberOfNotificationsToShow {
		// Counts only the items still waiting; the displayed item is removed from the list when it
		// is shown, so 0 can mean the current one is the last.
		get {
			return NotificationListToShow.Count;
		}
	}
	
	// -------------------------------------------------------------------
	// ------------------- UNITY FUNCTIONS -------------------------------
	// -------------------------------------------------------------------		
	public override void Start() {
		// HasShown is static, so after the first display any new instance empties the queue and
		// removes itself.
		if (HasShown) {
			NotificationListToShow.Clear();
			GameObject.Destroy(gameObject);
			return;
		}
			
		base.Start();
	
		Init();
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
			myWindow.OnWindowChange = UpdateValues;
		}
		
		// UI comp register --------------
		if (myUIRegiter == null) {
			myUIRegiter	= UICompRegister.GetUICompRegisterForLayer(this.gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);	
			myUIRegiter.SetOnCheckboxClickDelegate(OnCheckBoxClick);	
		}
	}

	// . Open/Close/Communicate with other UIs ---------------	
	/** Open this window. If there is others window opened, close them.
	 * @param	waitForSetting	if this value is true, this window does not do any open operations
	 * 							and wait for another open function call.
	 * 							This value should be in common between all window's open/close functions.
	 * 							In default, this value is false.
	 */
	public override void Open(bool waitForSetting = false) {
		// After the first display, Open only continues a queue that still holds items.
		if (HasShown && NotificationListToShow.Count == 0)
			return;
		
		// Refills only when the queue is empty, so a queue in progress is kept.
		if (NotificationListToShow.Count == 0) {
			UpdateNotificationList();
		}
		
		if (NotificationListToShow.Count > 0) {
			Init();
			// When a close animation is running, the open waits for it. The coroutine runs on
			// myUIRegiter because Closing waits for this window's GameObject to become inactive,
			// which would stop coroutines started on this component.
			if (myIsClosingNotif) {
				myUIRegiter.StartCoroutine(CloseThenOpen(waitForSetting));
			}
			else {
				base.Open(waitForSetting);
				
				PlayOpeningAnim();
			}
		}
	}
	
	IEnumerator CloseThenOpen(bool waitForSetting = false) {
		// Set here as well so that the wait below also holds when this is called from a button
		// handler; Closing clears it once the window is inactive.
		myIsClosingNotif = true;
		
		PlayClosingAnim();
		
		while (myIsClosingNotif) {
			yield return new WaitForEndOfFrame();
		}
		
		// Opening runs UpdateValues(true) through OnWindowChange, which takes the next queued
		// item.
		base.Open(waitForSetting);
		
		PlayOpeningAnim();
	}

	/** Close this window.
	 * @return
	 */
	public override void Close() {
		// The real base.Close runs in Closing after the shrink tween ends.
		myIsClosingNotif = true;
		
		PlayClosingAnim();
    }
	
	// . Animation functions ---------------
	void PlayOpeningAnim() {
		// The event-block sprite stays off while animating; Opening turns it back on, and the
		// closing path leaves it off.
		GetUISprite("sprite_eventblock").enabled = false;
		myIsOpeningNotif = true;
		// Starts at 0.001 scale and grows to full size over 0.3 seconds.
		transform.localScale = new Vector3(0.001f, 0.001f, 1f);
		
		TweenScale scaleTo = TweenScale.Begin(this.gameObject, 0.3f, Vector3.one);
		myUIRegiter.StartCoroutine(Opening(scaleTo));
	}
	
	IEnumerator Opening(TweenScale scaleTo) {
		// An NGUI tween disables itself when finished, which ends this wait.
		while (scaleTo.enabled == true) {
			yield return new WaitForEndOfFrame();
		}
		
		GetUISprite("sprite_eventblock").enabled = true;
		myIsOpeningNotif = false;
	}
	
	void PlayClosingAnim() {
		GetUISprite("sprite_eventblock").enabled = false;
		transform.localScale = Vector3.one;
		
		TweenScale scaleTo = TweenScale.Begin(this.gameObject, 0.3f, new Vector3(0.001f, 0.001f, 1f));
		myUIRegiter.StartCoroutine(Closing(scaleTo));
	}
	
	IEnumerator Closing(TweenScale scaleTo) {
		while (scaleTo.enabled == true) {
			yield return new WaitForEndOfFrame();
		}
		
		// Waits until the GameObject is actually inactive before clearing the flag, so
		// CloseThenOpen cannot reopen a window that is still closing.
		base.Close();
		while (myWindow.gameObject.activeSelf == true) {
			yield return new WaitForEndOfFrame();
		}
		
		myIsClosingNotif = false;
	}

	// . Load outside texture ---------------
	IEnumerator DownloadImage(string url) {
		url = url.Trim ();
		
		WWW www = new WWW(url);
		
		// passedTime adds the frame delta on each loop and gives up after 60 seconds. At about 60
		// frames per second that is roughly 3600 loops.
		float passedTime = 0f;
		while (www.isDone == false) {
			passedTime += Time.deltaTime;
			yield return new WaitForSeconds(0.01f);
			if (passedTime > 60)
				break;
		}
		// Cleared on success, error and timeout alike, so input unblocks in every case.
		myIsWaitingNetwork = false;
		
		UITexture texture = GetUITexture("Texture_imageFromWWW");
		
		ShowParentObject(texture.gameObject, true);
		// On an error or timeout the texture still shows, using FailToLoadTexture.
		if (string.IsNullOrEmpty(www.error) == false || passedTime > 60) {
			texture.mainTexture = FailToLoadTexture;
			yield break;
		}
		
		texture.mainTexture = www.texture;
		www.Dispose();
		www = null;
		
		// Keeps the loaded texture on the notification data.
		myCurNotifData.DownloadedTexture = texture.mainTexture;
	}

	
	// . UI update functions ---------------
	void UpdateValues(bool isOpening) {
		if (isOpening == true) {
			// Open this window
			
			// update UI
			HasShown = true;
			
			// Takes the head of the queue; the first display also sets HasShown, which later
			// instances check in Start.
			myCurNotifData = NotificationListToShow[0];
			NotificationListToShow.RemoveAt(0);
			
			// The title shows the enum name of the type.
			GetUILabel("Label_title").text = myCurNotifData.Type.ToString();
			
			if (myCurNotifData.Type == NotificationData.NotificationType.Announcement) {
				// DescriptionID serves as the body text here and as the image URL when
				// HasImageInsteadOfDescription is set.
				GetUILabel("Label_description").text = myCurNotifData.DescriptionID;

				// Announcements show OK only, plus a "don't show again" checkbox that starts
				// unchecked.
				ShowParentObject(GetUIButton("Button_close").gameObject, false);
				
				GetUILabel("Label_ok").text = "OK";
				ShowParentObject(GetUIButton("Button_ok").gameObject, true);
								
				GetUILabel("Label_notshow").text = "Don't show this again.";
				GetUICheckbox("Checkbox_notshow").value = false;
				ShowParentObject(GetUICheckbox("Checkbox_notshow").gameObject, true);
				
				SaleInfoSetter.SetInfo(null);
			}
			else if (myCurNotifData.Type == NotificationData.NotificationType.Promotion) {
				GetUILabel("Label_description").text = myCurNotifData.DescriptionID;
			
				// Promotions show both Close and "Go Now", with a "not today" checkbox.
				ShowParentObject(GetUIButton("Button_close").gameObject, true);
				
				GetUILabel("Label_ok").text = "Go Now";
				ShowParentObject(GetUIButton("Button_ok").gameObject, true);
								
				GetUILabel("Label_notshow").text = "Don't show this again today.";
				GetUICheckbox("Checkbox_notshow").value = false;
				ShowParentObject(GetUICheckbox("Checkbox_notshow").gameObject, true);
				
				SaleInfoSetter.SetInfo (myCurNotifData);
			}
			else {
				ZENTATROLogger.Log("Doesn't support the notification type: " + myCurNotifData.Type.ToString(), ZENTATROLogger.LEVEL.WARNING);
				return;
			}
			
			if (myCurNotifData.Type != NotificationData.NotificationType.None && myCurNotifData.HasImageInsteadOfDescription) {
				// Blocks input until DownloadImage finishes or times out.
				myIsWaitingNetwork = true;
				StartCoroutine(DownloadImage(myCurNotifData.DescriptionID));
			}
		}
		else {
			// Close this window
			// update internal values.
			StopAllCoroutines();
			// StopAllCoroutines stops DownloadImage, which runs on this component, while the
			// animation coroutines on myUIRegiter keep running.
			myIsWaitingNetwork = false;
			
			GetUILabel("Label_title").text = string.Empty;
			GetUILabel("Label_description").text = string.Empty;
			
			ShowParentObject(GetUIButton("Button_close").gameObject, false);
			ShowParentObject(GetUIButton("Button_ok").gameObject, false);			
			ShowParentObject(GetUICheckbox("Checkbox_notshow").gameObject, false);
			ShowParentObject(GetUITexture("Texture_imageFromWWW").gameObject, false);
		}
	}
	
	// . Update the NotificationList ------------------------
	/** Update the NotificationList.
	 * @return	the number of notifications to show
	 */
	int UpdateNotificationList() {
		// Announcements keep their table order, and promotions are appended after all of them, but
		// only when no tutorial quest is current. For example, [P1, A1, P2, A2] becomes [A1, A2,
		// P1, P2], or just [A1, A2] during a tutorial.
		NotificationListToShow.Clear();
		
		List<NotificationData> list = NotificationDataTable.Singleton.GetAll();
		List<NotificationData> storeDataList = new List<NotificationData>();
		
		for (int i = 0; i < list.Count; i++) {
			if (list[i].Type != NotificationData.NotificationType.Announcement && list[i].Type != NotificationData.NotificationType.Promotion)
				continue;
			
			// NotShowToday is set from the checkbox in OnCheckBoxClick.
			if (list[i].NotShowToday == true)
				continue;
			
			if (list[i].Type == NotificationData.NotificationType.Promotion) {
				if (string.IsNullOrEmpty(MainTutorialManager.Singleton.CurrentTutorialQuestID)) {
					storeDataList.Add(list[i]);
				}
			}
			else {
				NotificationListToShow.Add(list[i]);
			}
		}
		
		NotificationListToShow.AddRange(storeDataList);
		
		return NotificationListToShow.Count;
	}
	
	// -------------------------------------------------------------------
	// ------------------- EVENT HANDLER FUNCTIONS -----------------------
	// -------------------------------------------------------------------	
	void OnButtonClick(UIButton button) {
		// Input is ignored during either animation, while closed, or while a request or download
		// is pending.
		if (myIsClosingNotif == true || myIsOpeningNotif == true || IsOpened == false || myIsWaitingNetwork == true) {
			return;
		}
		
		if (button == GetUIButton("Button_ok")) {
			if (myCurNotifData.Type == NotificationData.NotificationType.Announcement) {
				// With the box checked, the server is asked to confirm this ID, and moving on
				// happens in OnSuccessfulCall instead of here.
				if (GetUICheckbox("Checkbox_notshow").value == true) {
					// request to check showing notification or not
					myIsWaitingNetwork = true;
					ClientNetwork.CONFIRM_NOTIFICATION(this, new string[] { myCurNotifData.ID }, true);
				}
				else {
					// If more items are queued the popup animates to the next; otherwise it closes
					// and continues to the tutorial or the quests.
					if (NotificationListToShow.Count > 0) {
						myUIRegiter.StartCoroutine(CloseThenOpen());
					}
					else {
						Close();
						if (MainTutorialManager.Singleton != null) {
							MainTutorialManager.Singleton.ProcessTutorial();
							if (MainTutorialManager.Singleton.enabled && QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0) {
								MainTutorialManager.Singleton.OnEndOfChangeScene("main");
								return;
							}
						}
						
						QuestManager.ProcessQuest ();
					}
				}
			}
			else if (myCurNotifData.Type == NotificationData.NotificationType.Promotion) {
				
				// Clearing the queue ensures nothing else pops up; the store then opens on the
				// page matching ProductType, and other product types just close the popup.
				NotificationListToShow.Clear();
				Close();
				UIStore store = (UIStore)UIWindow.GetUIWindowWithName("UIStore");
				if (myCurNotifData.Type == NotificationData.NotificationType.Promotion) {
					UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
					if (myCurNotifData.ProductType == StoreData.ProductType.HENCHBOX) {
						store.OpenToBuyHenchs();
					}
					else if (myCurNotifData.ProductType == StoreData.ProductType.FORMULA) {
						store.OpenToBuyFormulas();
					}
					else if (myCurNotifData.ProductType == StoreData.ProductType.GEM) {
						store.OpenToBuyGems();
					}
					else if (myCurNotifData.ProductType == StoreData.ProductType.COIN) {
						store.OpenToBuyCoins();
					}
				}
			}
		}
		else if (button == GetUIButton("Button_close")) {
			// Only promotions show this button; it advances to the next item or finishes the same
			// way as OK.
			if (NotificationListToShow.Count > 0) {
				myUIRegiter.StartCoroutine(CloseThenOpen());
			}
			else {
				Close();
				if (MainTutorialManager.Singleton != null) {
					MainTutorialManager.Singleton.ProcessTutorial();
					if (MainTutorialManager.Singleton.enabled && QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0) {
						MainTutorialManager.Singleton.OnEndOfChangeScene("main");
						return;
					}
				}
				
				QuestManager.ProcessQuest ();
			}
			
		}
	}
	
	void OnCheckBoxClick(UIToggle checkbox) {
		if (myIsClosingNotif == true || myIsOpeningNotif == true || IsOpened == false || myIsWaitingNetwork == true) {
			return;
		}
		if (GetUICheckbox("Checkbox_notshow") == checkbox) {
			// Writes straight to the data, so a rebuilt queue skips this item.
			myCurNotifData.NotShowToday = checkbox.value;
		}
	}
	
	// -------------------------------------------------------------------
	// ------------------- EVENT HANDLER FUNCTIONS -----------------------
	// -------------------------------------------------------------------
	void OnNotExistedNotification(bool isYes) {
		// Continues as if the confirmation had succeeded.
		OnSuccessfulCall(FUNC_ID.FN_ID_CONFIRM_NOTIFICATION);
	}
	
	// -------------------------------------------------------------------
	// ------------------- INTERFACE FUNCTIONS ---------------------------
	// -------------------------------------------------------------------	
	// . Open/Close/Communicate with other UIs - NetworkCaller ---------------		
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null) {
		switch (funcID) {
			case FUNC_ID.FN_ID_CONFIRM_NOTIFICATION:
			{
				// Only announcements send this request, so only they advance here.
				myIsWaitingNetwork = false;
				
				if (myCurNotifData.Type == NotificationData.NotificationType.Announcement) {
					if (NotificationListToShow.Count > 0) {
						myUIRegiter.StartCoroutine(CloseThenOpen());
					}
					else {
						Close();
						if (MainTutorialManager.Singleton != null) {
							MainTutorialManager.Singleton.ProcessTutorial();
							if (MainTutorialManager.Singleton.enabled && QuestDataTable.Singleton.GetOpenedTutorialQuests(true).Count > 0) {
								MainTutorialManager.Singleton.OnEndOfChangeScene("main");
								return;
							}
						}
						
						QuestManager.ProcessQuest ();
					}
				}
				break;
			}
		}
	}
	
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.SUCCESS) {
		switch (funcID) {
			case FUNC_ID.FN_ID_CONFIRM_NOTIFICATION:
			{
				// For FAIL_NOTEXISTED_ID the reload message also includes the current
				// notification's ID.
				if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID) {
					NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString() + " for CurNotifData ID " + myCurNotifData.ID);
				}
				else {
					NetworkComm.Singleton.ShowReloadMessagebox (funcID, resultCode.ToString());
				}
				break;
			}
		}
	}
}
