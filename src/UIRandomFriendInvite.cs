/*
 * Shows an invite popup for one rented friend and sends the invite request to the server.
 * setRentHench must supply the friend before the window opens, because opening triggers
 * SetFriendInfo through the OnWindowChange callback registered in Init. Pressing Invite calls
 * ClientNetwork.INVITE_FRIEND and sets myIsWaitingNetwork, which blocks clicks and the Escape key
 * until OnSuccessfulCall or OnFailedCall clears it. Cancel and a confirmed success both set
 * isClose and send an analytics event tagged with the current subzone ID.
 */
using UnityEngine;
using JaltaTo;

public class UIRandomFriendInvite : UIWindow, NetworkCaller {
	private UIWindow 		myWindow;
	private UICompRegister	myUIRegister;
	
	private FriendData		RentedFriend;

	private bool 			myIsWaitingNetwork = false;
	/// <summary>
	/// Read through IsWindowClose. It is true until the window opens, and becomes true again on
	/// close, on Cancel or after a confirmed invite.
	/// </summary>
	private bool			isClose = true;

	public bool IsWindowClose
	{
		get {return isClose; }
	}

	public override void Start () {
		base.Start ();
		
		Init ();
	}
	
	void OnDestroy()
	{
		
	}
	
	public override void Close()
	{
		base.Close ();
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
			myUIRegister = UICompRegister.GetUICompRegisterForLayer (gameObject);
			myUIRegister.SetOnButtonClickDelegate(OnButtonClick);
		}	
	}
	
	public override void Update()
	{
		base.Update ();
		
		if (myIsWaitingNetwork) return;

		// Escape acts as the Cancel button only while the UIMessagebox window is not open.
		if(Input.GetKeyDown(KeyCode.Escape) && UIWindow.GetUIWindowWithName("UIMessagebox").IsOpened == false) {
			OnButtonClick (GetUIButton ("button_Cancel"));
		}
	}
	
	private void UpdateValues(bool isOpening)
	{
		if (isOpening)
		{
			isClose = false;
			SetFriendInfo();
		}
		else
		{
			isClose = true;
		}
	}

	private void SetFriendInfo()
	{
		// With no friend set, the labels are left as they were and an error is logged.
		if(RentedFriend == null)
		{
			ZENTATROLogger.Log("Don't have friend hench", ZENTATROLogger.LEVEL.ERROR);
			return;
		}

		// Every stat and icon comes from the friend's first hench, so HenchList needs at least one
		// entry that has at least one skill.
		GetUISprite("Sprite_Avatar").atlas = AssetBundleManager.Singleton.GetUIAtlas(RentedFriend.HenchList[0].GetThumbnailID());
		GetUISprite("Sprite_Avatar").spriteName = RentedFriend.HenchList[0].GetThumbnailID();
		
		GetUILabel("Label_Username").text = RentedFriend.Name;
		GetUILabel("Label_Lvl").text = RentedFriend.Level.ToString();
		
		GetUILabel("Label_HPCount").text = RentedFriend.HenchList[0].HP.ToString();
		GetUILabel("Label_ATKCount").text = RentedFriend.HenchList[0].Attack.ToString();
		GetUILabel("Label_SPCCount").text = RentedFriend.HenchList[0].Special.ToString();
		GetUILabel("Label_SPDCount").text = RentedFriend.HenchList[0].Speed.ToString();

		GetUISprite("sprite_Bomb").atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_");
		GetUISprite ("sprite_Bomb").spriteName = PuzzleEffectManager.getBombSpriteName(new BombData(RentedFriend.HenchList[0])); 
		GetUISprite("sprite_RuneType").spriteName = PuzzleEffectManager.getRuneSpriteName (RentedFriend.HenchList[0].RaceToRuneType);
		GetUILabel ("Label_RuneCount").text = RentedFriend.HenchList[0].BombCondition.ToString();

		GetUISprite ("sprite_Skill").atlas =AssetBundleManager.Singleton.GetUIAtlas(RentedFriend.HenchList[0].Skill[0].GetThumbnailID());
		GetUISprite ("sprite_Skill").spriteName = RentedFriend.HenchList[0].Skill[0].GetThumbnailID();
		
		// NGUI color tag: black normally, red when no invites are left.
		string color = "[000000]";

		if (UserDataTable.Singleton.Player.InvitableFriendNumber <= 0) 
			color = "[ff0000]";

		// Shows current in-game friends over total capacity. With 3 friends and 2 invites left it
		// reads [000000]3 / 5, and with none left it reads [ff0000]3 / 3.
		GetUILabel ("Label_InvitableFriend").text = string.Format ("{0}{1} / {2}", color, UserDataTable.Singleton.Player.IngameFriendNumber, UserDataTable.Singleton.Player.InvitableFriendNumber + UserDataTable.Singleton.Player.IngameFriendNumber);
	}

	public void setRentHench(FriendData friend)
	{
		RentedFriend = friend;
	}

	
	void OnButtonClick(UIButton button)
	{
		if(myWindow.IsOpened == false || myIsWaitingNetwork == true) return;
		
		// With no invites left, the Invite button does nothing. The waiting flag keeps the server
		// call to one at a time.
		if(myWindow.GetUIButton ("button_Invite") == button && UserDataTable.Singleton.Player.InvitableFriendNumber > 0)
		{
			myIsWaitingNetwork = true;
			
			ClientNetwork.INVITE_FRIEND(this as NetworkCaller, RentedFriend);
		}
		else if(myWindow.GetUIButton ("button_Cancel") == button)
		{
			isClose = true;
			// Only the PVE and SPECIAL play modes record the event, each with the ID of the
			// subzone being played.
			if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Invite_Users", new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID, "Cancel"}, default(AnalyticsManager.RGACURRENCY), null, null);
			}
			else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Invite_Users", new string[]{SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID, "Cancel"}, default(AnalyticsManager.RGACURRENCY), null, null);
			}
		}
	}
	
	void OnInviteMessageboxButtonClick(bool IsYes)
	{
		if(IsYes)
		{
			// Only a Yes answer records the Invite event; the quest and daily mission checks
			// already ran in OnSuccessfulCall.
			isClose = true;
			if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Invite_Users", new string[]{EncounterDataTable.Singleton.SubzoneToPlay.ID, "Invite"}, default(AnalyticsManager.RGACURRENCY), null, null);
			}
			else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Invite_Users", new string[]{SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID, "Invite"}, default(AnalyticsManager.RGACURRENCY), null, null);
			}
		}
	}

	void OnCantInviteFriend(bool isYes)
	{
		// Reached from the refusal message boxes in OnFailedCall; the window closes whichever
		// answer is given.
		myWindow.Close ();
	}
	
	// NetworkCaller
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		// Cleared first so the window accepts input again whatever the result.
		myIsWaitingNetwork = false;
		
		if (funcID == FUNC_ID.FN_ID_INVITE_FRIEND)
		{
			FriendData friend = (FriendData)param;
			// Quest and daily mission progress is counted only when the call returns a friend
			// object.
			if (friend != null)
			{
				QuestManager.CheckQuests(FUNC_ID.FN_ID_INVITE_FRIEND.ToString(), friend, false);
				DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.INVITE_USER, friend);
			}

			UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("37_DESCRIPTION", "MESSAGEBOX"), 
                new UIMessagebox.OnMessageboxButtonClicked(OnInviteMessageboxButtonClick), 
                LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
                LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
		}
	}

	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		myIsWaitingNetwork = false;
		
		if (funcID == FUNC_ID.FN_ID_INVITE_FRIEND)
		{
			// An unknown ID or an unlisted code shows the reload message box. Already-handled and
			// friend-limit results show a notice whose button closes this window.
			if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString() + " for RentedFriend ID " + RentedFriend.UserID);
			}
			else if (resultCode == RESULT_CODE.FAIL_ALREADY_HANDLED)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("83_DESCRIPTION", "MESSAGEBOX"), 
                    new UIMessagebox.OnMessageboxButtonClicked(OnCantInviteFriend), 
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
                    LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else if (resultCode == RESULT_CODE.FAIL_FRIEND_LIMIT)
			{
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("84_DESCRIPTION", "MESSAGEBOX"), 
                    new UIMessagebox.OnMessageboxButtonClicked(OnCantInviteFriend), 
                    LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
                    LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
			}
		}
	}
}
