/*
 * Lets a new player pick an avatar and a starting hench with toggles, then starts the game. Each
 * toggle click updates curAvatar or curHench. The start button looks up the matching sprite names,
 * stores the avatar choice in UIOptions, logs analytics and sends the hench choice to the server
 * with GameManager as the reply handler. Closing the window saves UIOptions locally.
 */
using UnityEngine;

using System;

public class UISelectAvatarHench : UIWindow
{
    public UISprite[] spriteAvatar;
    public UISprite[] spriteHench;

	/// <summary>
	/// Both selections hold their default value of 0 until a toggle is clicked, so the start button
	/// still has something to read if nothing was clicked.
	/// </summary>
	UIOptions.AVATAR curAvatar;

	string AvatarSpriteName = string.Empty;
	HENCH curHench;
	string HenchSpriteName = string.Empty;

	UIWindow   myWindow;
	UICompRegister myUIRegiter;

	private bool       myIsWaitingNetwork = false;

	/// <summary>
	/// The values are used as indexes into spriteHench, so their order must match the array, and
	/// six values need at least six sprites.
	/// </summary>
	enum HENCH
	{
		HENCH1,
		HENCH2,
		HENCH3,
		HENCH4,
		HENCH5,
		HENCH6,
	}
	
	//-------------------------------------------------------------------------------------
	public override void Start()
	{
		base.Start ();
		Init ();
	}
	
	void OnDestroy()
	{
	}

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
			myUIRegiter.SetOnCheckboxClickDelegate( OnCheckboxClick );
		}
	}
	//-------------------------------------------------------------------------------------
	private void UpdateValues( bool _isOpening )
	{
		if( _isOpening )
		{
			myIsWaitingNetwork = false;
		}
		else
		{
			UIOptions.STORE_DATA_LOCALLY();
			myIsWaitingNetwork = false;
		}
	}
	//-------------------------------------------------------------------------------------
	private void OnButtonClick( UIButton _button )
	{
		// Clicks are ignored only while the window is open and waiting for the request.
		if( IsOpened && myIsWaitingNetwork ) return;
		
		if( _button == GetUIButton( "button_gamestart" ) )
		{
			// The integer value of curAvatar indexes spriteAvatar, so the avatar enum order must
			// match the array.
			AvatarSpriteName = spriteAvatar[(int)curAvatar].spriteName;
			HenchSpriteName = spriteHench[(int) curHench].spriteName;

			UIOptions.STATE_AVATAR = (int)curAvatar;
			UIOptions.AVATAR_SPRITENAME = AvatarSpriteName;

			// Splitting on "icon_" keeps the text after the prefix: "icon_abc" gives ["", "abc"],
			// and index 1, "abc", is both logged and sent as the hench id.
			string[] tmpString = HenchSpriteName.Split(new string[] {"icon_"}, StringSplitOptions.None);

			AnalyticsManager.Singleton.TrackEventForReliance("Select_Avatar", new string[] { AvatarSpriteName } );
			AnalyticsManager.Singleton.TrackEventForReliance("Select_Hench", new string[] { tmpString[1] } );
			AnalyticsManager.Singleton.TrackEventForReliance("FTUE", new string[] { "PuzzleTap" } );

			Close();
			
			myIsWaitingNetwork = true;
			JaltaTo.ClientNetwork.SELECT_DEFAULTHENCH( GameManager.Singleton,  tmpString[1] );
		}
	}
	//-------------------------------------------------------------------------------------
	private void OnCheckboxClick( UIToggle _check )
	{	
		// Each toggle is passed to both handlers, and only the handler that recognises it changes
		// state.
		OnClickAvatar( _check );
		OnClickHench( _check );		
	}
	//-------------------------------------------------------------------------------------
	private void OnClickAvatar( UIToggle _check )
	{
		if( _check == GetUICheckbox("checkbox_avatar1" ) )
		{
			curAvatar = UIOptions.AVATAR.NPC_FEMALE1;
		}
		else if( _check == GetUICheckbox("checkbox_avatar2" ) )
		{
			curAvatar = UIOptions.AVATAR.NPC_FEMALE2;
		}
		else if( _check == GetUICheckbox("checkbox_avatar3" ) )
		{
			curAvatar = UIOptions.AVATAR.NPC_MALE1;
		}
		else if( _check == GetUICheckbox("checkbox_avatar4" ) )
		{
			curAvatar = UIOptions.AVATAR.NPC_MALE2;
		}		
	}
	//-------------------------------------------------------------------------------------
	private void OnClickHench( UIToggle _check )
	{
		if( _check == GetUICheckbox( "checkbox_hench1" ) )
		{
			curHench = HENCH.HENCH1;
		}
		else if( _check == GetUICheckbox( "checkbox_hench2" ) )
		{
			curHench = HENCH.HENCH2;
		}
		else if( _check == GetUICheckbox( "checkbox_hench3" ) )
		{
			curHench = HENCH.HENCH3;
		}
		else if( _check == GetUICheckbox( "checkbox_hench4" ) )
		{
			curHench = HENCH.HENCH4;
		}
		else if( _check == GetUICheckbox( "checkbox_hench5" ) )
		{
			curHench = HENCH.HENCH5;
		}
		else if( _check == GetUICheckbox( "checkbox_hench6" ) )
		{
			curHench = HENCH.HENCH6;
		}		
	}
}
