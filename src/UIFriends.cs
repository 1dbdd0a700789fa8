using System.Collections.Generic;
using UnityEngine;
using JaltaTo;

/// <summary>
/// The social window: the player's friends, and the random users found to invite. Opening it fills
/// both lists; a friend's slot opens that friend's hench info ("UIFriendHenchInfo"), his favourite
/// switch asks the server to turn his favourite flag over, the invite button of a found user sends
/// the invitation, and the HUD's back button closes the window. Clicks go to the main tutorial
/// first, which may take them.
/// </summary>
public class UIFriends : UIWindow, NetworkCaller
{
	public UIGrid GridFriendList;
	public UIGrid GridSearchUserList;
	public GameObject PrefabSlotFriend;
	public GameObject PrefabSlotSearchUser;

	/// <summary>
	/// True while a friend's hench info is open over this window; clicks here wait until it
	/// closes.
	/// </summary>
	public bool IsFriendHenchInfoOpen = false;

	private UIWindow myWindow;
	private UICompRegister myUIRegister;
	private bool myIsWaitingNetwork = false;

	/// <summary>
	/// The users the search list shows, in slot order.
	/// </summary>
	private List<FriendData> mySearchedFriends = new List<FriendData>();

	public static void OpenUIForFriends()
	{
		UIWindow friendsWindow = UIWindow.GetUIWindowWithName("UIFriends");
		if (friendsWindow == null)
		{
			ZENTATROLogger.Log("UIFriends doesn't exist", ZENTATROLogger.LEVEL.WARNING);
			return;
		}

		friendsWindow.Open(false);
	}

	public override void Start()
	{
		base.Start();
		Init();
	}

	public override void Open(bool waitForSetting = false)
	{
		Init();
		base.Open(waitForSetting);
	}

	private void Init()
	{
		if (myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}

		if (myUIRegister == null)
		{
			myUIRegister = UICompRegister.GetUICompRegisterForLayer(gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
			myUIRegister.SetOnCheckboxClickDelegate(OnCheckboxClick);
		}
	}

	private void UpdateValues(bool isOpening)
	{
		if (isOpening)
		{
			UpdateFriendList();
			UpdateSearchUserList();
		}
		else
		{
			RemoveAndCleanupUIComp(GridFriendList.transform);
			RemoveAndCleanupUIComp(GridSearchUserList.transform);
			mySearchedFriends.Clear();

			IsFriendHenchInfoOpen = false;
			myIsWaitingNetwork = false;
		}
	}

	private void UpdateFriendList()
	{
		RemoveAndCleanupUIComp(GridFriendList.transform);

		List<FriendData> friends = FriendDataTable.Singleton.GetFriendList(FriendDataTable.SortFor.NONE, false);
		for (int i = 0; i < friends.Count; i++)
		{
			GameObject curSlot = (GameObject)Instantiate(PrefabSlotFriend);
			// The "button" prefix lets the register send the slot's clicks here.
			curSlot.name = string.Format("button_friend{0:D2}", i + 1);
			curSlot.transform.parent = GridFriendList.transform;
			curSlot.transform.localPosition = Vector3.zero;
			curSlot.transform.localScale = Vector3.one;

			curSlot.GetComponent<UISocialSlotFriend>().setItem(friends[i]);
			myUIRegister.RegisterUIButton(curSlot.GetComponent<UIButton>());
			// The favourite switch is named as the stamina gifts name it, checkbox_fav<n>.
			GameObject favorite = curSlot.GetComponent<UISocialSlotFriend>().objFavFriend;
			favorite.name = string.Format("checkbox_fav{0}", i + 1);
			myUIRegister.RegisterUICheckbox(favorite.GetComponent<UIToggle>());
		}

		GridFriendList.repositionNow = true;
	}

	/// <summary>
	/// The invite button of the n-th found user is named button_searchUserInvite&lt;n&gt;, counting
	/// from 1.
	/// </summary>
	private void UpdateSearchUserList()
	{
		RemoveAndCleanupUIComp(GridSearchUserList.transform);

		mySearchedFriends = FriendDataTable.Singleton.GetRentableRandomUserList();
		for (int i = 0; i < mySearchedFriends.Count; i++)
		{
			GameObject curSlot = (GameObject)Instantiate(PrefabSlotSearchUser);
			curSlot.name = string.Format("slot_{0:D2}", i + 1);
			curSlot.transform.parent = GridSearchUserList.transform;
			curSlot.transform.localPosition = Vector3.zero;
			curSlot.transform.localScale = Vector3.one;

			UISocialSearchUser searchUser = curSlot.GetComponent<UISocialSearchUser>();
			searchUser.setItem(mySearchedFriends[i]);
			searchUser.objInviteBtn.name = "button_searchUserInvite" + (i + 1);
			myUIRegister.RegisterUIButton(searchUser.objInviteBtn.GetComponent<UIButton>());
		}

		GridSearchUserList.repositionNow = true;
	}

	/// <summary>
	/// The found user whose invite button has that name, or null.
	/// </summary>
	public FriendData GetSearchedFriendFromButtonName(string buttonName)
	{
		UISocialSearchUser[] searchUsers = GridSearchUserList.GetComponentsInChildren<UISocialSearchUser>(true);
		for (int i = 0; i < searchUsers.Length; i++)
		{
			if (searchUsers[i].objInviteBtn != null && searchUsers[i].objInviteBtn.name == buttonName)
			{
				return mySearchedFriends.Find(friend => friend.ID == searchUsers[i].ID);
			}
		}
		return null;
	}

	/// <summary>
	/// Takes the friends' slots out of the list, after the friends are gone from the table, and
	/// closes the hench info the removal came from.
	/// </summary>
	public void RemoveFriendFromFriendList(FriendData[] friends, UIWindow fromWindow)
	{
		UISocialSlotFriend[] slots = GridFriendList.GetComponentsInChildren<UISocialSlotFriend>(true);
		for (int f = 0; f < friends.Length; f++)
		{
			if (friends[f] == null)
			{
				continue;
			}

			FriendDataTable.Singleton.Remove(friends[f].ID);
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] != null && slots[i].ID == friends[f].ID)
				{
					// Taken off the grid first, so the reposition no longer counts it.
					slots[i].transform.parent = null;
					Destroy(slots[i].gameObject);
					slots[i] = null;
				}
			}
		}
		GridFriendList.repositionNow = true;

		if (fromWindow != null && fromWindow.IsOpened)
		{
			fromWindow.Close();
		}
		IsFriendHenchInfoOpen = false;
	}

	private void OnButtonClick(UIButton button)
	{
		if (!myWindow.IsOpened || myIsWaitingNetwork || IsFriendHenchInfoOpen)
		{
			return;
		}

		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnButtonClick(this, button))
		{
			return;
		}

		// The HUD leaves its back button to this window while it is open with the navigation.
		if (button == UIHUD.GetUI_HUDMain().GetUIButton("button_back"))
		{
			myWindow.Close();
			return;
		}

		UISocialSlotFriend friendSlot = button.GetComponent<UISocialSlotFriend>();
		if (friendSlot != null)
		{
			FriendData friend = FriendDataTable.Singleton.Find(friendSlot.ID);
			UISocialFriendHenchInfo henchInfo = UIWindow.GetUIWindowWithName("UIFriendHenchInfo") as UISocialFriendHenchInfo;
			if (friend != null && henchInfo != null)
			{
				henchInfo.setInfo(friend);
				henchInfo.Open(false);
				IsFriendHenchInfoOpen = true;
			}
			return;
		}

		// Nothing is sent when no invitation is left.
		FriendData friendToInvite = GetSearchedFriendFromButtonName(button.name);
		if (friendToInvite != null && UserDataTable.Singleton.Player.InvitableFriendNumber > 0)
		{
			myIsWaitingNetwork = true;
			ClientNetwork.INVITE_FRIEND(this, friendToInvite);
		}
	}

	private void OnCheckboxClick(UIToggle checkbox)
	{
		if (!myWindow.IsOpened)
		{
			return;
		}

		if (MainTutorialManager.Singleton != null && !MainTutorialManager.Singleton.OnCheckboxClick(this, checkbox))
		{
			return;
		}

		UISocialSlotFriend friendSlot = NGUITools.FindInParents<UISocialSlotFriend>(checkbox.gameObject);
		if (friendSlot != null && friendSlot.objFavFriend == checkbox.gameObject && !myIsWaitingNetwork)
		{
			FriendData friend = FriendDataTable.Singleton.Find(friendSlot.ID);
			if (friend != null)
			{
				myIsWaitingNetwork = true;
				ClientNetwork.SET_FAVORITE_FRIEND(this, friend);
			}
		}
	}

	// NetworkCaller
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		if (funcID == FUNC_ID.FN_ID_INVITE_FRIEND)
		{
			myIsWaitingNetwork = false;

			// The invited user leaves the search list, and the quests and daily missions count
			// the invitation, as a rented friend's invitation does.
			FriendData friend = param as FriendData;
			if (friend != null)
			{
				UISocialSearchUser[] searchUsers = GridSearchUserList.GetComponentsInChildren<UISocialSearchUser>(true);
				for (int i = 0; i < searchUsers.Length; i++)
				{
					if (searchUsers[i].ID == friend.ID)
					{
						UIWindow.ShowParentObject(searchUsers[i].objInviteBtn, false);
					}
				}
				mySearchedFriends.Remove(friend);

				QuestManager.CheckQuests(FUNC_ID.FN_ID_INVITE_FRIEND.ToString(), friend, false);
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.INVITE_USER, friend);
			}

			if (MainTutorialManager.Singleton != null)
			{
				MainTutorialManager.Singleton.OnNetworkEventSuccess(funcID, param);
			}
		}
		else if (funcID == FUNC_ID.FN_ID_SET_FAVORITEFRIEND)
		{
			myIsWaitingNetwork = false;

			// The switch shows the flag as the answer left it.
			FriendData friend = param as FriendData;
			UISocialSlotFriend[] slots = GridFriendList.GetComponentsInChildren<UISocialSlotFriend>(true);
			for (int i = 0; friend != null && i < slots.Length; i++)
			{
				if (slots[i].ID == friend.ID)
				{
					slots[i].objFavFriend.GetComponent<UIToggle>().value = friend.IsFavorite;
				}
			}
		}
	}

	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		if (funcID == FUNC_ID.FN_ID_INVITE_FRIEND || funcID == FUNC_ID.FN_ID_SET_FAVORITEFRIEND)
		{
			myIsWaitingNetwork = false;

			if (MainTutorialManager.Singleton != null)
			{
				MainTutorialManager.Singleton.OnNetworkEventFail(funcID, resultCode);
			}

			NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
		}
	}
}
