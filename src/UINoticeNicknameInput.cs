/*
 * Runs the nickname prompt: the player types a name, Check sends it to the server as a name
 * change, and a successful reply swaps the Check button for OK. Update polls the input field about
 * every 0.1 s and drops the confirmation as soon as the text differs from the confirmed name.
 * Cancel either closes the window or, once a name has been confirmed, sends the previous name back
 * to the server; the window closes when that revert succeeds. myIsWaitingNetwork blocks the
 * buttons and the back key while a request is in flight.
 */
using UnityEngine;


using JaltaTo;

public class UINoticeNicknameInput : UIWindow, NetworkCaller
{
	/// <summary>
	/// When true, the Cancel button is hidden on open. Closing resets it to true, so a caller that
	/// wants Cancel must set it to false before each open.
	/// </summary>
	public static bool IsForConversionProcess = true;

	public string      StartingInputValue;
	public string      StartingInputValueSheet;

	private string     myPreviousNickName;
	/// <summary>
	/// Set only by a successful name-change reply, and cleared by an edit, a name-in-use failure or
	/// closing; while it is set, OK is shown instead of Check.
	/// </summary>
	private bool       myIsConfirmedNickName = false;
	private string     myConfirmedNickName;
	
	private UIWindow   myWindow;
	private UICompRegister myUIRegiter;

	private float      myPassedTime;

	private bool       myIsWaitingNetwork = false;

	public override void Start()
	{
		base.Start ();		
		Init ();
	}
	
	public override void Update()
	{
		base.Update();
		
		if( !IsOpened || myIsWaitingNetwork ) return;
		
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			// While the loading screen is open, the back key only shows a toast.
			if( UILoadingScreen.Singleton.GetUIWindow().IsOpened )				
			{
				ShowToast( LocalizeUILabel.Get( "LABEL_POPUP_BACKKEY", "UI_LABEL" ) );
				return;				
			}
			
			if( MainTutorialManager.IsOkToUseAndroidBackButton )
			{
				// Clearing the confirmed name makes Cancel close the window directly instead of
				// sending the revert request.
				myConfirmedNickName = string.Empty;
				OnButtonClick( GetUIButton( "button_Cancel" ) );
			}
			else
			{
				ShowConfirmMessagebox( 
					LocalizeUILabel.Get( "13_DESCRIPTION", "MESSAGEBOX" ), 
					null,  LocalizeUILabel.Get( "0_NOTICE", "MESSAGEBOX" ), 
					LocalizeUILabel.Get( "0_OK", "MESSAGEBOX" ) );								
			}
			
			return;
		}
		
		if( !myIsConfirmedNickName ) return;
		
		myPassedTime += Time.deltaTime;
		
		// The check runs at most about ten times a second; any edit after confirming brings the
		// Check button back, so the new text must be checked again.
		if( myPassedTime > 0.1f )
		{
			if( !myConfirmedNickName.Equals( GetUIInput( "input_nameField" ).value ) )
			{
				myIsConfirmedNickName = false;
				myConfirmedNickName = string.Empty;
				
				ShowParentObject( GetUIButton( "button_Check" ).gameObject, true );
				ShowParentObject( GetUIButton( "button_OK" ).gameObject, false );
			}
			
			myPassedTime = 0.0f;
		}
	}
	//-------------------------------------------------------------------------------------
	private void Init()
	{
		if( myWindow == null )
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if( myUIRegiter == null )
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer (this.gameObject );
			myUIRegiter.SetOnButtonClickDelegate( OnButtonClick );
		}
	}
	//-------------------------------------------------------------------------------------
	private void UpdateValues( bool _isOpening )
	{
		myPassedTime = 0.0f;
		
		myPreviousNickName = myConfirmedNickName = string.Empty;
		myIsConfirmedNickName = false;
		
		if( _isOpening )
		{
			myPreviousNickName = UserDataTable.Singleton.Player.Name;
			
			// When a sheet is set, StartingInputValue is treated as a localization key; otherwise
			// it is used as the literal starting text.
			if( !string.IsNullOrEmpty( StartingInputValueSheet ) )
				GetUIInput( "input_nameField" ).value = 
					LocalizeUILabel.Get( StartingInputValue, StartingInputValueSheet );
			else 
				GetUIInput( "input_nameField" ).value = StartingInputValue;
				
			GetUILabel( "label_result" ).text = string.Empty;
			
			ShowParentObject( GetUIButton( "button_Cancel" ).gameObject, !IsForConversionProcess );
		}
		else
		{
			GetUIInput( "input_nameField" ).value = string.Empty;
		
			ShowParentObject( GetUIButton( "button_Check" ).gameObject, true );
			ShowParentObject( GetUIButton( "button_OK" ).gameObject, false );
			
			ShowParentObject( GetUIButton( "button_Cancel" ).gameObject, false );
			
			IsForConversionProcess = true;
			
			myIsWaitingNetwork = false;

			if (ImmersiveModeEnabler.Singleton != null) {
				ImmersiveModeEnabler.Singleton.HideNavigationBar();
			}
		}
	}
	//-------------------------------------------------------------------------------------
	private void OnButtonClick( UIButton _button )
	{
		if( !IsOpened || myIsWaitingNetwork ) return;
		
		if( _button == GetUIButton( "button_Check" ) )
		{
			if (ImmersiveModeEnabler.Singleton != null) {
				ImmersiveModeEnabler.Singleton.HideNavigationBar();
			}
			TryToChangeUserName();
		}
		else if( _button == GetUIButton( "button_OK" ) )
		{
			Close();
			GameManager.Singleton.OnSuccessfulCall( FUNC_ID.FN_ID_CHANGE_NAME, null );
		}
		else if( _button == GetUIButton( "button_Cancel" ) )
		{
			TryToRevertUserName();
		}
	}
	//-------------------------------------------------------------------------------------
	private void TryToChangeUserName()
	{
		string userString = GetUIInput( "input_nameField" ).value;
		
		// Empty input is rejected locally: no request is sent and no network block is opened.
		if( string.IsNullOrEmpty( userString ) )
		{
			GetUILabel( "label_result" ).text = "Please enter valid nick name";
			GetUILabel( "label_result" ).color = Color.red;
			
			return;
		}
		
		OpenNetworkBlock();
		myIsWaitingNetwork = true;
		
		ClientNetwork.CHANGE_USERNAME( this, SystemConfig.ID_PLAYER, userString );
	}
	//-------------------------------------------------------------------------------------
	private void TryToRevertUserName()
	{
		// With no confirmed name, the window just closes. Otherwise the previous name is sent
		// back, and OnSuccessfulCall closes the window when the server returns it.
		if( string.IsNullOrEmpty( myConfirmedNickName ) )
		{
			Close();
		}
		else
		{
			OpenNetworkBlock();
			myIsWaitingNetwork = true;
		
			ClientNetwork.CHANGE_USERNAME( this, SystemConfig.ID_PLAYER, myPreviousNickName );
		}
	}
	//-------------------------------------------------------------------------------------
	public void OnUnknownFail( bool isYes )
	{
		Close();
	}
	//-------------------------------------------------------------------------------------
	public void OnSuccessfulCall( FUNC_ID funcID, object param = null )
	{
		if( funcID == FUNC_ID.FN_ID_CHANGE_NAME )
		{
			myConfirmedNickName = (string) param;
			
			// A reply equal to the name held at open closes the window; this completes a revert
			// and also covers checking the player's unchanged current name.
			if( !string.IsNullOrEmpty( myPreviousNickName ) 
				&& myConfirmedNickName.Equals( myPreviousNickName ) ) Close();
			else
			{
				myIsConfirmedNickName = true;
				myIsWaitingNetwork = false;
				
				ShowParentObject( GetUIButton( "button_Check" ).gameObject, false );
				ShowParentObject( GetUIButton( "button_OK" ).gameObject, true );
				
				GetUILabel( "label_result" ).text = "This nick name is available";
				GetUILabel( "label_result" ).color = Color.green;
			}
			
			CloseNetworkBlock();
		}
	}
	//-------------------------------------------------------------------------------------
	public void OnFailedCall( FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID )
	{
		if( funcID == FUNC_ID.FN_ID_CHANGE_NAME )
		{
			myIsWaitingNetwork = false;
			
			// FAIL offers a reload. Name-in-use marks the result red and clears any confirmation.
			// Any other code shows a message with the numeric function id and closes the window
			// when that message is dismissed.
			if( resultCode == RESULT_CODE.FAIL )
				NetworkComm.Singleton.ShowReloadMessagebox( funcID, resultCode.ToString() );
			else if( resultCode == RESULT_CODE.FAIL_NAME_IN_USE )
			{
				GetUILabel( "label_result" ).text = "This nick name is invalid";
				GetUILabel( "label_result" ).color = Color.red;
				
				myConfirmedNickName = string.Empty;
				myIsConfirmedNickName = false;
			}
			else
			{
				string strDescription = 
					string.Format( LocalizeUILabel.Get( "24_DESCRIPTION", "MESSAGEBOX" ), (int) funcID );
					
				ShowConfirmMessagebox( strDescription, 
					new UIMessagebox.OnMessageboxButtonClicked( OnUnknownFail ), 
					LocalizeUILabel.Get( "0_NOTICE", "MESSAGEBOX" ), LocalizeUILabel.Get( "0_OK", "MESSAGEBOX" ) );
			}
			
			CloseNetworkBlock();
		}
	}
}
