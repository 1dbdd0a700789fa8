/*
 * Runs a window that shows another account's nickname and level. The player can either send a
 * conversion request for the current player or switch this device to that account and reload.
 * Start calls Init, which hooks window opening and closing to UpdateValues and button clicks to
 * OnButtonClick. SetInfo also copies the account into the Facebook singleton, and UpdateValues
 * reads it back from there on opening.
 */
using UnityEngine;
using JaltaTo;

public class UINoticeLinkData : UIWindow, NetworkCaller {
#region public method

	public override void Start() {
		base.Start();
		Init();
	}

	public void SetInfo( NetworkComm.OtherAccountInfo accountInfo ) {
		myOtherAccountInfo = accountInfo;
		if( M3FacebookComm.Singleton != null )
		{
			M3FacebookComm.Singleton.fbAccountInfo = accountInfo;
		}

		GetUILabel("label_nickname").text = accountInfo.Name;
		GetUILabel("label_level").text = string.Format("Lv {0}", accountInfo.Level);
	}

	public void ResetInfo() {
		myOtherAccountInfo = null;
		GetUILabel("label_nickname").text = string.Empty;
		GetUILabel("label_level").text = string.Empty;
	}


#endregion



#region private method

	private void Init() {
		// Each hook is attached only once, guarded by these null checks, so a second Init call
		// does not register the handlers again.
		if (myWindow == null) {
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}

		if (myUIRegiter == null) {
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer( gameObject );
			myUIRegiter.SetOnButtonClickDelegate( OnButtonClick );
		}
	}

	private void UpdateValues(bool _isOpening) {
		if( _isOpening ) 
		{
			if( M3FacebookComm.Singleton != null )
			{
				// The account is read from the singleton rather than the field, so the value
				// SetInfo stored there is the one shown each time the window opens.
				myOtherAccountInfo = M3FacebookComm.Singleton.fbAccountInfo;
				// If have no facebook info, Do not update UI.
				if( myOtherAccountInfo == null )
					return;

				GetUILabel("label_nickname").text = myOtherAccountInfo.Name;
				GetUILabel("label_level").text = string.Format("Lv {0}", myOtherAccountInfo.Level);
			}
		}
		else {
			ResetInfo();
		}
	}

	private void OnButtonClick( UIButton _button ) {
		// Clicks are ignored while the window is closed or a conversion request is still waiting
		// for its success or failure callback.
		if (!IsOpened || myIsWaitingNetwork) {
			return;
		}


		// Both buttons copy the app user list into the player's ServicePlatformFriendID before
		// asking for confirmation.
		if (_button == GetUIButton("button_createNew")) {
			UserDataTable.Singleton.Player.ServicePlatformFriendID = M3FacebookComm.Singleton.FacebookAppUserList.ToArray();
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("36_DESCRIPTION", "MESSAGEBOX"), OnConfirmRestore, LocalizeUILabel.Get("36_TITLE", "MESSAGEBOX"), LocalizeUILabel.Get("36_YES", "MESSAGEBOX"), LocalizeUILabel.Get("36_NO", "MESSAGEBOX"));
		}
		else if (_button == GetUIButton("button_linkData")) {
			UserDataTable.Singleton.Player.ServicePlatformFriendID = M3FacebookComm.Singleton.FacebookAppUserList.ToArray();
			UIWindow.ShowMessagebox(LocalizeUILabel.Get("111_DESCRIPTION", "MESSAGEBOX"), OnConfirmOverwrite, LocalizeUILabel.Get("111_TITLE", "MESSAGEBOX"), LocalizeUILabel.Get("111_YES", "MESSAGEBOX"), LocalizeUILabel.Get("111_NO", "MESSAGEBOX"));
		}
	}

	private void OnConfirmRestore( bool isYes ) {
		if (isYes) {
			UIFriends targetWindow = (UIFriends)UIWindow.GetUIWindowWithName("UIFriends");
			// The network block opened here is closed again in both OnSuccessfulCall and
			// OnFailedCall for the conversion request.
			UIWindow.OpenNetworkBlock();

			myIsWaitingNetwork = true;
			ClientNetwork.TRY_CONVERSION( this, SystemConfig.ID_PLAYER, UserDataTable.Singleton.Player.Name, SystemConfig.StoredServicePlatformID, SystemConfig.StoredServicePlatform, M3FacebookComm.Singleton.FacebookAppUserList.ToArray() );
		}
	}

	private void OnConfirmOverwrite( bool isYes ) {
		if (isYes) {
			// The chained assignment sets ID_PLAYER to the linked account's ID first, then
			// StoredUserID to the same value. The player record takes that ID too before the game
			// reloads.
			SystemConfig.StoredUserID = SystemConfig.ID_PLAYER = myOtherAccountInfo.ID;
			SystemConfig.StoredUserName = myOtherAccountInfo.Name;

			UserData user = UserDataTable.Singleton.Player;
			user.ID = SystemConfig.ID_PLAYER;

			GameManager.Singleton.ReloadGame();
			Close();
		}
	}


#endregion

#region NetworkCaller Member

	public void OnSuccessfulCall( FUNC_ID funcID, object param = null) {
		if( funcID == FUNC_ID.FN_ID_TRY_CONVERSION ) {

			// A string result tells the game the player has no default hench.
			if (param != null && param.GetType() == typeof(string))
			{
				GameManager.Singleton.SetHaveDefaultHench( false );
			}
			myIsWaitingNetwork = false;
			UINoticeNicknameInput targetWindow = UIWindow.GetWindowGameObjectWithName("UINoticeNicknameInput").GetComponent<UINoticeNicknameInput>();
			UIWindow.SwitchWindows( myWindow, targetWindow );

			// Other function IDs, such as the result of this notification request, reach these
			// callbacks but match no branch, so they do nothing here.
			ClientNetwork.GET_NOTIFICATION(this);
			UIWindow.CloseNetworkBlock();

		}
	}

	public void OnFailedCall( FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.FAIL ) {
		if( funcID == FUNC_ID.FN_ID_TRY_CONVERSION ) {
			myIsWaitingNetwork = false;

			// An invalid session gets a confirm box whose OK runs NetworkComm's cannot-process
			// handler. Every other failure code shows the reload box with the code's name.
			if (resultCode == RESULT_CODE.FAIL_INVALID_SESSION ) 
			{
				string description = string.Format(LocalizeUILabel.Get("30_DESCRIPTION", "MESSAGEBOX"), UserDataTable.Singleton.Player.Name, funcID);
				UIWindow.ShowConfirmMessagebox( description, NetworkComm.Singleton.OnErrorCantProcess, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			} 
			else
				NetworkComm.Singleton.ShowReloadMessagebox( funcID, resultCode.ToString() );
			
			UIWindow.CloseNetworkBlock();
		}
	}


#endregion

#region MUST-HAVE MEMBER VARIABLES

	private NetworkComm.OtherAccountInfo myOtherAccountInfo = null;
	private UIWindow						myWindow = null;
	private UICompRegister					myUIRegiter = null;
	private bool							myIsWaitingNetwork = false;
#endregion
}
