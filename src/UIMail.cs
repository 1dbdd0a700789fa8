/*
 * Runs a two-tab mail window: friend or guild request mails, and notifications. On opening it
 * counts unread items from the data tables and updates the two badges. A coroutine then clears the
 * grid for the active tab and fills it with one prefab per item, naming each `button_requestMailN`
 * or `button_notificationN` and mapping that name to its data. Clicking an item looks it up by
 * that name, fills the detail panel and marks it read. The action buttons send a confirm call and
 * set a waiting flag that blocks input until `OnSuccessfulCall` or `OnFailedCall` clears it; on
 * success the selected item is removed and the grid is rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JaltaTo;
using UnityEngine;

/// <summary>
/// Implements `NetworkCaller` so that `ClientNetwork.CONFIRM_MAIL` and `CONFIRM_NOTIFICATION` can
/// report back to this instance through `OnSuccessfulCall` and `OnFailedCall`.
/// </summary>
public class UIMail : UIWindow, NetworkCaller
{
	/// <summary>
	/// Holds this same instance; `Init` sets it so that every open or close of the window runs
	/// `UpdateValues`.
	/// </summary>
	private UIWindow	myWindow;
	private UICompRegister myUIRegiter;
	
	//unHenchman List Part Grid
	//변경가능성있음 == > 하여 private !!
	private List<MailData> myRequestDataList;
	/// <summary>
	/// The request list is fetched from `MailDataTable` only the first time `NewMailCounting` runs,
	/// and after that it only shrinks through `RemoveMail`. The notification list is fetched again
	/// on every count.
	/// </summary>
	private List<NotificationData> myNotificationDataList;
	
	
	//선택된 ITem data;
	//변경가능성있음 == > 하여 private !!
	private MailData mySelectRequestData;
	/// <summary>
	/// Set by the item click handlers and read by the action buttons and the network callbacks.
	/// Input is ignored while a call is pending, so the selection stays fixed until the reply
	/// arrives.
	/// </summary>
	private NotificationData mySelectNotificationData;
	
	public UIGrid GridRequest;
	public UIGrid GridNotification;
	
	public enum TOGGLEKIND
	{
		NONE,
		REQUESTS,
		NOTIFICATIONS,
		ACHIEVEMENTS,
	}
	/// <summary>
	/// Decides which grid `UpdateListeachGrid` rebuilds and which item handler receives a click
	/// from an unnamed button.
	/// </summary>
	public TOGGLEKIND toggleKind;
	
	//RequestMail_Object
	public GameObject prefabRequestMail;
	public GameObject requestDetails;
	
	//label
	public UILabel labelMessageUserName;
	public UILabel labelMessageUserLevel;
	public UILabel labelMessage;
	public UILabel labelRequestNewCount;
	
	
	//Notification_Ojbect
	public GameObject prefabNotification;
	public GameObject notificationDetails;
	public GameObject notificationReward;
	//label
	public UILabel labelNotificationMessage;
	public UILabel labelNotificationTitle;
	public UILabel labelNotificationNewCount;
	
	public UnityEngine.Texture FailToLoadTexture;
	
	/// <summary>
	/// Captured in `Init`; each rebuild moves the grid back to this position before adding items.
	/// </summary>
	private UnityEngine.Vector3 originalRequestGridPosition;
	private UnityEngine.Vector3 originalNotificationGridPosition;

	public GameObject FriendRequestEmpty;
	public GameObject FriendRequestInfoEmpty;
	public GameObject NotificationEmpty;
	public GameObject NotificationInfoEmpty;
	
	/// <summary>
	/// Keys are the generated button names, for example `button_requestMail3`. The map is rebuilt
	/// on every `GenerateRequests`, and clicks resolve their data through it.
	/// </summary>
	private Dictionary<string, MailData> myRequestDictionary;
	/// <summary>
	/// Unread count shown on the request badge; it drops by one the first time a new item is
	/// opened.
	/// </summary>
	private int NewRequestMailCount;
	
	private Dictionary<string, NotificationData> myNotificationDictionary;
	private int NewNotificationMailCount;

	/// <summary>
	/// Set before each `ClientNetwork` call and cleared in both callbacks. While it is true,
	/// `Update`, `OnButtonClick` and `OnCheckboxClick` ignore input.
	/// </summary>
	private bool myIsWaitingNetwork = false;
	
	public override void Start()
	{
		base.Start();
		Init();
	}
	
	void OnDestroy()
	{
	}
	
	/// <summary>
	/// Returns null when no window named `UIMail` is registered; the cast throws if that window is
	/// of another type.
	/// </summary>
	public static UIMail GetUIMail()
	{
		UIWindow window = GetUIWindowWithName("UIMail");
		if (window != null)
			return (UIMail) window;
		
		return null;
	}
	
	//=======================================================
	// private Methods
	//=======================================================
	private void Init()
	{
		if(myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		if(myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
			myUIRegiter.SetOnCheckboxClickDelegate(OnCheckboxClick);
		}
		
		// These positions are the ones that `GenerateRequests` and `GenerateNotification` reset
		// their grids to.
		originalRequestGridPosition = GridRequest.transform.position;
		originalNotificationGridPosition = GridNotification.transform.position;
	}
	
	public override void Update()
	{
		base.Update();
		if(myIsWaitingNetwork)
			return;

		// Escape acts as the Android back key, and only when the HUD allows it. During a tutorial
		// that forbids back, a notice box appears and the window stays open.
		if(Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			if(MainTutorialManager.IsOkToUseAndroidBackButton)
				OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));
			else
			{
				ShowConfirmMessagebox(LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"), null,
					LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}
	
	
	
	
	/// <summary>
	/// On open, the tab comes from the checkbox states, and Friend Requests wins if both are set;
	/// if neither is set, `toggleKind` keeps its last value. On close, the HUD buttons and the
	/// navigation markers are restored.
	/// </summary>
	private void UpdateValues(bool _isOpening)
	{
		if(_isOpening)
		{
			if(GetUICheckbox("checkbox_01FriendRequests").value)
			{
				toggleKind = TOGGLEKIND.REQUESTS;
			}
			else if(GetUICheckbox("checkbox_02Notifications").value)
			{
				toggleKind = TOGGLEKIND.NOTIFICATIONS;
			}
			
			NewMailCounting();
			StartCoroutine(UpdateListeachGrid(toggleKind));
		}
		else
		{
			UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
			UINavigation.Singleton.UpdateNew();
		}
		
	}
	
	/// <summary>
	/// Lets outside code recount the badges and rebuild the current tab after the data tables
	/// change while the window is open.
	/// </summary>
	public void UpdateNotifications()
	{
		NewMailCounting();
		StartCoroutine(UpdateListeachGrid(toggleKind));
	}
	
	/// <summary>
	/// Clears the chosen grid, waits until the end of the frame, then regenerates it, so the
	/// cleanup and the rebuild are a frame end apart. `NONE` and `ACHIEVEMENTS` fall through and do
	/// nothing.
	/// </summary>
	private IEnumerator UpdateListeachGrid(TOGGLEKIND _kind)
	{
		
		if(_kind == TOGGLEKIND.REQUESTS)
		{
			RemoveAndCleanupUIComp(GridRequest.transform);
			yield return new WaitForEndOfFrame();
			GenerateRequests();
		}
		else if(_kind == TOGGLEKIND.NOTIFICATIONS)
		{
			RemoveAndCleanupUIComp(GridNotification.transform);
			yield return new WaitForEndOfFrame();
			GenerateNotification();
		}
		yield break;
	}
	
	/// <summary>
	/// Requires a registered `UIMail` window, because the result is used without a null check. It
	/// also closes the quest arrow window if one exists.
	/// </summary>
	public static void OpenUIForMail()
	{
		UIMail window = (UIMail) GetUIWindowWithName("UIMail");
		
		window.Open();
		if(UIHUD.GetUI_HUDMain() != null)
		{
			UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
		}
		if(GetUIWindowWithName("UIQuestArrow") != null)
		{
			GetUIWindowWithName("UIQuestArrow").Close();
		}
	}
	
	//현재 Num of New Mail ::::::
	private void NewMailCounting()
	{	
		// Example: three mails with two marked `IsNew` give `NewRequestMailCount` 2, so the badge
		// shows "2"; with none new the badge parent is hidden.
		if(myRequestDataList == null)
			myRequestDataList = MailDataTable.Singleton.GetInvitationMailList(false);
		
		NewRequestMailCount = 0;
		for (int i=0; i<myRequestDataList.Count ;i++) 
		{
			if(myRequestDataList[i].IsNew)
				NewRequestMailCount++;
		}
		
		if(NewRequestMailCount > 0)
		{
			ShowParentObject(labelRequestNewCount.transform.parent.gameObject, true);
			labelRequestNewCount.text = NewRequestMailCount.ToString();
		}
		else
		{
			ShowParentObject(labelRequestNewCount.transform.parent.gameObject, false);	
		}
		
		// Replaces the notification list on every call, so later removals apply to this freshly
		// fetched list.
		myNotificationDataList = NotificationDataTable.Singleton.GetAll();
		NewNotificationMailCount = 0;
		for (int i=0; i<myNotificationDataList.Count ;i++) 
		{
			if(myNotificationDataList[i].IsNew)
				NewNotificationMailCount++;
		}

		if(NewNotificationMailCount > 0)
		{
			ShowParentObject(labelNotificationNewCount.transform.parent.gameObject, true);
			labelNotificationNewCount.text = NewNotificationMailCount.ToString();;
		}
		else
		{
			ShowParentObject(labelNotificationNewCount.transform.parent.gameObject, false);	
		}
	}
	
	//UIGrid에 RequestMails를 새로 생성
	private void GenerateRequests()
	{
		if(myRequestDictionary == null)
		{
			myRequestDictionary = new Dictionary<string, MailData>();
		}
		// Cleared so that names from the previous grid no longer resolve to data.
		myRequestDictionary.Clear();
		
		GridRequest.transform.position = originalRequestGridPosition;
		
		// The empty placeholder is only hidden here, when at least one request exists.
		if(myRequestDataList.Count > 0)		ShowParentObject(FriendRequestEmpty, false);
		
		UISocialRequestMail socialRequestMail = null;
		GameObject tempGameObject = null;
		for(int i = 0; i < myRequestDataList.Count; i++)
		{
			tempGameObject = Instantiate(prefabRequestMail) as GameObject;
			// Names are 1-based, so index 0 becomes `button_requestMail1`. The same name is the
			// dictionary key used by `ClickRequestsItem` and the grid child it searches for.
			tempGameObject.name = string.Format("button_requestMail{0}", (i + 1));
			tempGameObject.transform.parent = GridRequest.transform;
			tempGameObject.transform.localPosition = Vector3.zero;
			tempGameObject.transform.localScale = Vector3.one;
			
			socialRequestMail = tempGameObject.GetComponent<UISocialRequestMail>();
			socialRequestMail.setInfo(myRequestDataList[i]);
			
			// Registering sends clicks on this item to `OnButtonClick`, which passes them on to
			// `ClickRequestsItem` when the Requests tab is active.
			myUIRegiter.RegisterUIButton(tempGameObject.GetComponent<UIButton>());
			
			myRequestDictionary[tempGameObject.name] = myRequestDataList[i];
		}
		
		// All items are placed at the local origin; `Reposition` then lays them out in the grid.
		GridRequest.Reposition();	
	}
	
	//UIGrid에 NotificationMails를 새로 생성
	private void GenerateNotification()
	{
		if(myNotificationDictionary == null)
		{
			myNotificationDictionary = new Dictionary<string, NotificationData>();
		}
		myNotificationDictionary.Clear();
		
		GridNotification.transform.position = originalNotificationGridPosition;

		if(myNotificationDataList.Count > 0)		ShowParentObject(NotificationEmpty, false);
		
		UISocialNotification socialNotifiction = null;
		GameObject tempGameObject = null;
		for(int i = 0; i < myNotificationDataList.Count; i++)
		{
			tempGameObject = Instantiate(prefabNotification) as GameObject;
			// Example: the second notification becomes `button_notification2`, which is its key in
			// `myNotificationDictionary`.
			tempGameObject.name = string.Format("button_notification{0}", (i + 1));
			tempGameObject.transform.parent = GridNotification.transform;
			tempGameObject.transform.localPosition = Vector3.zero;
			tempGameObject.transform.localScale = Vector3.one;
			
			socialNotifiction = tempGameObject.GetComponent<UISocialNotification>();
			socialNotifiction.setInfo(myNotificationDataList[i]);
			
			myUIRegiter.RegisterUIButton(tempGameObject.GetComponent<UIButton>());
			
			myNotificationDictionary[tempGameObject.name] = myNotificationDataList[i];
		}
		
		GridNotification.Reposition();
	}
	
	
	
	private void OnButtonClick(UIButton _button)
	{
		// Clicks are dropped while the window is closed, while a call is pending, or while the
		// store is open on top.
		if(!myWindow.IsOpened || myIsWaitingNetwork || UIStore.GetUIStore().IsOpened)		return;
		// Accept and Reject both hide the details and send `CONFIRM_MAIL` with true or false. The
		// mail is removed only later, in `OnSuccessfulCall`.
		if(GetUIButton("button_Accept") == _button)//Request
		{
			if(mySelectRequestData == null)
				return;
			
			ShowParentObject(requestDetails, false);
			ShowParentObject(FriendRequestInfoEmpty, true);
			
			AnalyticsManager.Singleton.TrackEventForReliance("Mail",
			    new string[] { "Friend_Request", "Yes" });
			
			myIsWaitingNetwork = true;
			OpenNetworkBlock();
			ClientNetwork.CONFIRM_MAIL(this, mySelectRequestData.ID, true);
		}
		else if(GetUIButton("button_RequestDelete") == _button) //Reject
		{
			if(mySelectRequestData == null)
				return;
			
			ShowParentObject(requestDetails, false);
			ShowParentObject(FriendRequestInfoEmpty, true);

			AnalyticsManager.Singleton.TrackEventForReliance("Mail",
			    new string[] { "Friend_Request", "No" });
			
			myIsWaitingNetwork = true;
			OpenNetworkBlock();
			ClientNetwork.CONFIRM_MAIL(this, mySelectRequestData.ID, false);
		}
		else if(GetUIButton("button_CollectOrGo") == _button)  //Confirm
		{	
			if(mySelectNotificationData == null)
					return;
			
			ShowParentObject(notificationDetails, false);
			ShowParentObject(NotificationInfoEmpty, true);
			UIStore window = (UIStore) GetUIWindowWithName("UIStore");

			// A purchase-type notification is removed locally without any server call, and the
			// store opens on the page for its product type. Other product types get the removal
			// only.
			if(mySelectNotificationData.Type == NotificationData.NotificationType.REQUIRESIAP)
			{
				RemoveNotification(mySelectNotificationData);
				//UI 전환 ... Yes
				window.IsOpenedByOtherUI = true;
				if(mySelectNotificationData.ProductType == StoreData.ProductType.HENCHBOX)
					UIStore.GetUIStore().OpenToBuyHenchs();
				else if(mySelectNotificationData.ProductType == StoreData.ProductType.FORMULA)
					UIStore.GetUIStore().OpenToBuyFormulas();
				else if(mySelectNotificationData.ProductType == StoreData.ProductType.GEM)
					UIStore.GetUIStore().OpenToBuyGems();
				else if(mySelectNotificationData.ProductType == StoreData.ProductType.COIN)
					UIStore.GetUIStore().OpenToBuyCoins();

			}
			else
			{
				// A hench box reward, meaning an ID that is neither empty nor "0", also removes
				// the notification locally and opens the store. It returns before any confirm call
				// is sent.
				if((!string.IsNullOrEmpty(mySelectNotificationData.RewardHenchBoxID) && 
					!mySelectNotificationData.RewardHenchBoxID.Equals("0")))
				{
					AnalyticsManager.Singleton.TrackEventForReliance("Mail",
					    new string[] { "Notifications", mySelectNotificationData.RewardKind });
					
					window.IsOpenedByOtherUI = true;
					RemoveNotification(mySelectNotificationData);
					UIStore.GetUIStore().OpenToBuyHenchs();
					return;
				}
				
				// Currency analytics are logged only for rewards that are not "AD". Coin is
				// checked first, so gem is logged only when there is no coin, and each event
				// records the player's current balance.
				if(!mySelectNotificationData.RewardKind.Equals("AD"))
				{
					if(mySelectNotificationData.RewardCoin > 0)
					{
						AnalyticsManager.Singleton.TrackEventForReliance("Mail",
					    new string[] { "Notifications", 
							mySelectNotificationData.RewardKind }, 
							AnalyticsManager.RGACURRENCY.COIN, 
							mySelectNotificationData.RewardCoin.ToString(), 
							UserDataTable.Singleton.Player.Coins.ToString());
					}
					else if(mySelectNotificationData.RewardGem > 0)
					{
						AnalyticsManager.Singleton.TrackEventForReliance("Mail",
					    new string[] { "Notifications", 
							mySelectNotificationData.RewardKind }, 
							AnalyticsManager.RGACURRENCY.DIAMOND, 
							mySelectNotificationData.RewardGem.ToString(), 
							UserDataTable.Singleton.Player.Gems.ToString());
					}
				}
				
				// All remaining notification types are confirmed on the server with accept true;
				// the removal and the notice box follow in `OnSuccessfulCall`.
				myIsWaitingNetwork = true;
				OpenNetworkBlock();
				ClientNetwork.CONFIRM_NOTIFICATION(this, new string[] { mySelectNotificationData.ID }, true);
			}
		}
		else if(GetUIButton("button_NotificationDelete") == _button)  //Dismiss
		{
			if(mySelectNotificationData == null)
					return;
			
			ShowParentObject(notificationDetails, false);
			ShowParentObject(NotificationInfoEmpty, true);

			myIsWaitingNetwork = true;
			OpenNetworkBlock();
			// Dismiss sends the same call with false, and removal again waits for success.
			ClientNetwork.CONFIRM_NOTIFICATION(this, new string[] { mySelectNotificationData.ID }, false);
		}
		else if(_button == UIHUD.GetUI_HUDMain().GetUIButton("button_back"))
		{
			// The window closes first, and then the ad popup is requested.
			myWindow.Close();
			AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.LEVEL_UP);
			
		}
		else
		{
			// Any other registered button is treated as a list item; the handlers ignore names
			// that are not in their dictionary.
			if(toggleKind == TOGGLEKIND.REQUESTS)
			{
				ClickRequestsItem(_button);
			}
			else if(toggleKind == TOGGLEKIND.NOTIFICATIONS)
			{
				ClickNotificationItem(_button);
			}
		}
		
	}
	
	
	
	//선택한 (Grid)MenuListItem을 체크!! 바뀌는 text, image, modelView 처리
	private void OnCheckboxClick(UIToggle _checkbox)
	{
		// Switching tabs hides the detail panel, shows its placeholder and rebuilds the grid.
		// Achievements only sets the kind, and the rebuild does nothing for it.
		if(myWindow.IsOpened && !myIsWaitingNetwork && !UIStore.GetUIStore().IsOpened)
		{
			if(GetUICheckbox("checkbox_01FriendRequests") == _checkbox)
			{	
				toggleKind = TOGGLEKIND.REQUESTS;
				ShowParentObject(requestDetails, false);
				ShowParentObject(FriendRequestInfoEmpty, true);
				
				StartCoroutine(UpdateListeachGrid(toggleKind));
			}
			else if(GetUICheckbox("checkbox_02Notifications") == _checkbox)
			{
				toggleKind = TOGGLEKIND.NOTIFICATIONS;
				ShowParentObject(notificationDetails, false);
				ShowParentObject(NotificationInfoEmpty, true);
				
				StartCoroutine(UpdateListeachGrid(toggleKind));
			}
			else if(GetUICheckbox("checkbox_03Achievements") == _checkbox)
			{
				toggleKind = TOGGLEKIND.ACHIEVEMENTS;
				StartCoroutine(UpdateListeachGrid(toggleKind));
			}
		}
	}
	
	
	private void ClickRequestsItem(UIButton _button)
	{
		// Names that `GenerateRequests` did not create are ignored.
		if(!myRequestDictionary.ContainsKey(_button.name))
			return;
		
		//Current Request Data 지정
		mySelectRequestData = myRequestDictionary[_button.name];
		ShowParentObject(requestDetails, true);
		ShowParentObject(FriendRequestInfoEmpty, false);
		
		labelMessageUserLevel.text = mySelectRequestData.FriendLevel.ToString();
		
		if(mySelectRequestData.Type == MailData.MailType.REQUEST_FRIEND)
		{
			// The label prefix depends on the mail type; other types leave the previous name text
			// in place.
			labelMessageUserName.text = "User-ID : "+ mySelectRequestData.FriendName;
		}
		else if(mySelectRequestData.Type == MailData.MailType.REQUEST_GUILD)
		{
			labelMessageUserName.text = "GUILD : "+ mySelectRequestData.InvitedGuild;
		}
		
		labelMessage.text = "hello , Nice to meet you.";
		
		// The count drops only on the first open of a new item, so opening it again does not count
		// twice. Example: with a count of 1, opening the item makes it 0 and hides the badge.
		if (mySelectRequestData.IsNew)
		{
			mySelectRequestData.IsNew = false;
			
			NewRequestMailCount --;
			if(NewRequestMailCount > 0)
			{
				ShowParentObject(labelRequestNewCount.transform.parent.gameObject, true);
				labelRequestNewCount.text = NewRequestMailCount.ToString();
			}
			else if(NewRequestMailCount <= 0)
			{
				ShowParentObject(labelRequestNewCount.transform.parent.gameObject, false);
			}
		}
		// Finds the grid child whose name matches the clicked button and marks it read on screen.
		for(int i=0 ; i<GridRequest.transform.childCount ; i++)
		{
			if(GridRequest.transform.GetChild(i).gameObject.name == _button.name)
			{
				GridRequest.transform.GetChild(i).GetComponent<UISocialRequestMail>().ReadMail();
				break;
			}
		}
	}
	
	private void ClickNotificationItem(UIButton _button)
	{
		if(!myNotificationDictionary.ContainsKey(_button.name))
			return;
		
		//Current Notification Data 지정
		mySelectNotificationData = myNotificationDictionary[_button.name];
		// Resets the panel to its default layout: message, collect button and reward area shown,
		// image hidden. The branches below then adjust it for the selected item.
		ShowParentObject(notificationDetails, true);
		ShowParentObject(NotificationInfoEmpty, false);
		ShowParentObject(labelNotificationMessage.gameObject, true);
		ShowParentObject(GetUIButton("button_CollectOrGo").gameObject, true);
		ShowParentObject(notificationReward, true);
		ShowParentObject(GetUITexture("Texture_NotificationimageFromWWW").gameObject, false);
		ShowParentObject(GetUISprite("Sprite_textureBG").gameObject, false);
		
		NotificationData.NotificationType type = mySelectNotificationData.Type;
		labelNotificationTitle.text = type.ToString(); // temporary measure as we had decided to use description str for desc as well as title
		labelNotificationMessage.text = mySelectNotificationData.DescriptionID;
		
		UILabel labelRewardCount = GetUILabel("Label_rewardsCount");
		UILabel labelTitleRewards = GetUILabel("Label_TitleRewards");
		UISprite spriteRewards = GetUISprite("sprite_rewardsicon");
		UILabel labelWarning = GetUILabel("Label_Warning");
		
		ShowParentObject(labelTitleRewards.gameObject, true);
		//버튼 라미밍
		if(type == NotificationData.NotificationType.REQUESTCONFIRM)
		{
			GetUILabel("Label_notificationEnter").text = "Go Now";
			ShowParentObject((GetUIButton("button_NotificationDelete")).gameObject, true);
		}
		else if(type == NotificationData.NotificationType.INCIDENTAL)
		{
			GetUILabel("Label_notificationEnter").text = "OK";
			ShowParentObject((GetUIButton("button_NotificationDelete")).gameObject, true);
		}
		else if(type == NotificationData.NotificationType.MULTIPLE_IAP_EVENT)
		{
			GetUILabel("Label_notificationEnter").text = "Collect";
			ShowParentObject((GetUIButton("button_NotificationDelete")).gameObject, false);
		}
		else if(type == NotificationData.NotificationType.DISCRETE_IAP_EVENT)
		{
			GetUILabel("Label_notificationEnter").text = "Collect";
			ShowParentObject((GetUIButton("button_NotificationDelete")).gameObject, false);
		}
		else if(type == NotificationData.NotificationType.WEBENTRY)
		{
			GetUILabel("Label_notificationEnter").text = "Collect";
			ShowParentObject((GetUIButton("button_NotificationDelete")).gameObject, false);
		}
		
		
		
		//이미지 추가
		if(type == NotificationData.NotificationType.REQUESTCONFIRM
			|| type == NotificationData.NotificationType.INCIDENTAL)
		{
			// For these two types, a downloaded image takes the place of the message, the collect
			// button and the reward area.
			if(mySelectNotificationData.HasImageInsteadOfDescription)
			{
				ShowParentObject(labelNotificationMessage.gameObject, false);
				ShowParentObject(GetUIButton("button_CollectOrGo").gameObject, false);
				ShowParentObject(notificationReward, false);

				ShowParentObject(GetUITexture("Texture_NotificationimageFromWWW").gameObject, true);
				ShowParentObject(GetUISprite("Sprite_textureBG").gameObject, true);
				
				GetUITexture("Texture_NotificationimageFromWWW").mainTexture = mySelectNotificationData.DownloadedTexture;
			}
		}
		
		//보상의 타입이 무엇인지(코인, 젬, Henhman 박스) ,아니면 광고이면 카운트다운
		if(mySelectNotificationData.RewardCoin > 0)
		{
			spriteRewards.spriteName = "icon_coin";
			labelRewardCount.text = string.Format("x {0}", mySelectNotificationData.RewardCoin);
			
			ShowParentObject(labelRewardCount.gameObject, true);
			ShowParentObject(labelTitleRewards.gameObject, true);
			ShowParentObject(spriteRewards.gameObject, true);
			ShowParentObject(labelWarning.gameObject, false);
		}
		else if(mySelectNotificationData.RewardGem > 0)
		{
			spriteRewards.spriteName = "icon_gem";
			labelRewardCount.text = string.Format("x {0}", mySelectNotificationData.RewardGem);
			
			ShowParentObject(labelRewardCount.gameObject, true);
			ShowParentObject(labelTitleRewards.gameObject, true);
			ShowParentObject(spriteRewards.gameObject, true);
			ShowParentObject(labelWarning.gameObject, false);
		}
		else if(mySelectNotificationData.RewardHenchBox != null)
		{
			spriteRewards.spriteName = "icon_loot";
			
			ShowParentObject(labelRewardCount.gameObject, false);
			ShowParentObject(labelTitleRewards.gameObject, true);
			ShowParentObject(spriteRewards.gameObject, true);
			ShowParentObject(labelWarning.gameObject, false);
		}
		else //광고일 경우..
		{
			// Remaining seconds are `Period` minus the server time. Example: a `Period` of 1000 at
			// server time 400 passes 600, and the value becomes negative once `Period` has passed.
			long restPeriod = mySelectNotificationData.Period - SystemConfig.GetCurServerTime();
			labelWarning.text = TimeConverter.TimeConverterFromSecond(TimeConverter.FOROPEN.notification, restPeriod);
			
			ShowParentObject(labelRewardCount.gameObject, false);
			ShowParentObject(labelTitleRewards.gameObject, false);
			ShowParentObject(spriteRewards.gameObject, false);
			ShowParentObject(labelWarning.gameObject, true);
		}
		
		// Same first-open rule as for requests: the unread count drops once, and the badge hides
		// at zero.
		if(mySelectNotificationData.IsNew)
		{
			mySelectNotificationData.IsNew = false;
			NewNotificationMailCount --;
			if(NewNotificationMailCount > 0)
			{
				ShowParentObject(labelNotificationNewCount.transform.parent.gameObject, true);
				labelNotificationNewCount.text = NewNotificationMailCount.ToString();
			}
			else if(NewNotificationMailCount <= 0)
			{
				ShowParentObject(labelNotificationNewCount.transform.parent.gameObject, false);	
			}
		}
		for(int i=0 ; i<GridNotification.transform.childCount ; i++)
		{
			if(GridNotification.transform.GetChild(i).gameObject.name == _button.name)
			{
				GridNotification.transform.GetChild(i).GetComponent<UISocialNotification>().ReadMail();
				break;
			}
		}
	}
	
	/// <summary>
	/// The argument is ignored; both handlers remove whichever item is currently selected.
	/// </summary>
	void OnNotExistedMail(bool isYes)
	{
		RemoveMail(mySelectRequestData);
	}
	
	void OnNotExistedNotification(bool isYes)
	{
		RemoveNotification(mySelectNotificationData);
	}
	
	/// <summary>
	/// Removes the mail only if a grid child with the same ID exists. It then rebuilds the grid for
	/// the current `toggleKind`, not always the request grid.
	/// </summary>
	private void RemoveMail(MailData mailToRemove)
	{
		UISocialRequestMail socialRequestMail = null;
		for(int i = 0; i < GridRequest.transform.childCount; i++)
		{
			socialRequestMail = GridRequest.transform.GetChild(i).GetComponent<UISocialRequestMail>();
			if(socialRequestMail == null)
				continue;
			
			if(socialRequestMail.ID.Equals(mailToRemove.ID))
			{
				myRequestDataList.Remove(mailToRemove);
				StartCoroutine(UpdateListeachGrid(toggleKind));
				break;
			}
		}
	}
	
	/// <summary>
	/// The purchase and hench box paths in `OnButtonClick` depend on this to drop a notification
	/// without a server reply.
	/// </summary>
	private void RemoveNotification(NotificationData notitoRemove)
	{
		UISocialNotification newsNotification = null;
		for(int i = 0; i < GridNotification.transform.childCount; i++)
		{
			newsNotification = GridNotification.transform.GetChild(i).GetComponent<UISocialNotification>();
			if(newsNotification == null)
				continue;
			
			if(newsNotification.ID.Equals(notitoRemove.ID))
			{
				myNotificationDataList.Remove(notitoRemove);
				StartCoroutine(UpdateListeachGrid(toggleKind));
				break;
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Clears the waiting flag and the block first, so the window accepts input again whatever the
	/// call was. A confirmed mail is removed; a confirmed notification is removed and a notice is
	/// shown.
	/// </summary>
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
			myIsWaitingNetwork = false;
			//모든 네트워크 블록 해제
			CloseNetworkBlock();
			
			if(funcID == FUNC_ID.FN_ID_CONFIRM_MAIL)
			{
				//성공적으로 메일 확인.. 항목 삭제..
				RemoveMail(mySelectRequestData);
			}
			else if(funcID == FUNC_ID.FN_ID_CONFIRM_NOTIFICATION)
			{
				RemoveNotification(mySelectNotificationData);
				ShowConfirmMessagebox(LocalizeUILabel.Get("93_DESCRIPTION", "MESSAGEBOX"), null,
					LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
	}
	
	/// <summary>
	/// Failures also unblock the window first. An expired mail shows a notice, a missing ID shows a
	/// reload box naming the selected or player ID, and other codes show a generic reload box.
	/// Other call IDs only unblock.
	/// </summary>
	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
			myIsWaitingNetwork = false;
			//모든 네트워크 블록 해제
			CloseNetworkBlock();
			
			if(funcID == FUNC_ID.FN_ID_CONFIRM_MAIL)
			{
				if(resultCode == RESULT_CODE.FAIL_EXPIRED)
				{
					ShowConfirmMessagebox(LocalizeUILabel.Get("87_DESCRIPTION", "MESSAGEBOX"), null,
						LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				}
				else if(resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
				{
					NetworkComm.Singleton.ShowReloadMessagebox(funcID,
				    	resultCode.ToString() + " for SelectedMailData ID " + mySelectRequestData.ID);
				}
				else
				{
					//콜창 생성..
					NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
				}
			}
			else if(funcID == FUNC_ID.FN_ID_CONFIRM_NOTIFICATION)
			{
				if(resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
				{
					NetworkComm.Singleton.ShowReloadMessagebox(funcID,
				    	resultCode.ToString() + " for SelectedNotifData ID " + mySelectNotificationData.ID);
				}
				else
				{
					NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
				}
			
			}
			else if(funcID == FUNC_ID.FN_ID_GET_FRIEND)
			{	
				if(resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
				{
					NetworkComm.Singleton.ShowReloadMessagebox(funcID,
				    	resultCode.ToString() + " for " + SystemConfig.ID_PLAYER);
				}
				else
				{
					NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
				}
			}
	}
}
