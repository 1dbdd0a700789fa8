/*
 * Runs the options window. Sound, avatar, notification, language and download settings live mostly
 * in static fields, so other windows can read them and they outlast this component. Init hooks
 * UpdateValues to the window's open/close change and routes button and checkbox clicks here.
 * Opening copies the state into the checkboxes. Checkbox clicks change the state and apply it at
 * once. Closing serializes sound, notification and avatar state into SystemConfig.StoredDataOption
 * as JSON, which LOAD_DATA_LOCALLY parses back. The same window also drives Facebook login and
 * logout and swaps its buttons to match.
 */
using UnityEngine;
using System;

using System.Text;
using JaltaTo;

public class UIOptions : UIWindow, NetworkCaller {

	#region Variables
	public enum AVATAR { NPC_FEMALE1, NPC_FEMALE2, NPC_MALE1, NPC_MALE2 };
	public UISprite[] spriteAvatar;
	private UIWindow myWindow;
	private UICompRegister myUIRegiter;
	public UIScrollView helpContentScrollView;
	public UIScrollView aboutContentScrollView;
	/// <summary>
	/// -1 means not read yet. UpdateValues copies SystemConfig.StoredSettingDownload here on the
	/// first opening, and the field is static, so later toggles in the same run do not change it.
	/// OnCheckboxClick compares it with 1 to pick which message box to show.
	/// </summary>
	private static int IsFullDownLoadCompelete = -1;
	private static bool myStateSFX = true;
	private static bool myStateBGM = true;
	/// <summary>
	/// Stored as an int: 1 reads as true and any other value as false. Writing stores 1 or 2, so
	/// the getter returns false for 0 as well as for 2.
	/// </summary>
	private bool STATE_DOWNLOAD { get { return SystemConfig.StoredSettingDownload==1;} set { SystemConfig.StoredSettingDownload = value?1:2; }}
	private static bool STATE_NOTIFICATION = true;
	public static int STATE_AVATAR;
	/// <summary>
	/// Static so other windows can read the chosen avatar's sprite name; UIPause sends it with its
	/// analytics event.
	/// </summary>
	public static string AVATAR_SPRITENAME = "npc_Female1";
	/// <summary>
	/// Snapshot taken in StateCheck when the window opens; UpdateValues compares it on close to
	/// decide whether to report an avatar change.
	/// </summary>
	private string LastAvatarSpriteName;
	private static LanguageCode STATE_LANGUAGE = LanguageCode.EN;
	public const string DEFAULT_AVATARIMAGE = "npc_Female1";
	#endregion

	#region Properties
	/// <summary>
	/// Every assignment also pushes the mute state to SoundManager, so assigning the current value
	/// to itself re-applies it.
	/// </summary>
	public static bool STATE_SFX
	{
		get{
			return myStateSFX;
		}

		set{
			myStateSFX = value;
			SoundManager.singleton.MuteSFX(!myStateSFX);
		}
	}
	/// <summary>
	/// The setter mutes or unmutes BGM only when TurnManager.Singleton is null; otherwise it just
	/// records the value. OnCheckboxClick calls MuteBGM itself either way.
	/// </summary>
	public static bool STATE_BGM
	{
		get{
			return myStateBGM;
		}

		set{
			myStateBGM = value;
			if(TurnManager.Singleton == null) // if null this gui is call from option so that its not in game scene
			SoundManager.singleton.MuteBGM(!myStateBGM);
		}
	}
	#endregion


	#region Public methods
	public override void Start() 
	{
		base.Start();
		Init();

	}

	private void OnDestroy()
	{

	}
	
	/// <summary>
	/// Initialize the class
	/// </summary>
	private void Init()
	{
		// Both null checks make Init run its wiring once, even if it is called again.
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

		// When nothing has been stored yet, the current static defaults are written out, so a
		// later LOAD_DATA_LOCALLY finds JSON instead of an empty string.
		if(string.IsNullOrEmpty(SystemConfig.StoredDataOption)){
			UIOptions.STORE_DATA_LOCALLY ();
		}

	}
	
	public override void Update() {

		base.Update();

		// Escape counts only while the HUD allows it. If the tutorial permits, it acts like a
		// click on the HUD back button; otherwise it shows a notice box.
		if(Input.GetKeyDown(KeyCode.Escape) && UIHUD.GetUI_HUDMain().IsOkToAndroidPushBackButton)
		{
			if(MainTutorialManager.IsOkToUseAndroidBackButton) //handle the android back button
			{OnButtonClick(UIHUD.GetUI_HUDMain().GetUIButton("button_back"));  }
			else
			{

				UIWindow.ShowConfirmMessagebox( LocalizeUILabel.Get("13_DESCRIPTION", "MESSAGEBOX"),
				                               null,
				                               LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), 
				                               LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}
	#endregion

	#region Private methods
	/// <summary>
	/// On opening: syncs the language from GameManager, fills the checkboxes and captures the
	/// download flag once. On closing: saves the settings and reports the avatar if its sprite name
	/// differs from the one seen at opening.
	/// </summary>
	private void UpdateValues(bool _isOpening)
	{
		
		if(_isOpening) 
		{			
			STATE_LANGUAGE = GameManager.Singleton.CurLanguage;
			
			StateCheck();
			
			if(IsFullDownLoadCompelete < 0 ) {		
				IsFullDownLoadCompelete = SystemConfig.StoredSettingDownload;
			}						

		}
		else { 
			STORE_DATA_LOCALLY();

			if(LastAvatarSpriteName != AVATAR_SPRITENAME)
			{
				AnalyticsManager.Singleton.TrackEventForReliance("Select_Avatar",new string[]{UIOptions.AVATAR_SPRITENAME});
			}
		}
	}

	private void StateCheck()
	{

		if( STATE_DOWNLOAD )	
			GetUICheckbox( "checkbox_download" ).value = true;
		else GetUICheckbox( "checkbox_download" ).value = false; 

		if( STATE_SFX )	
			GetUICheckbox( "checkbox_sfx" ).value = true;
		else if(!STATE_SFX)
			GetUICheckbox( "checkbox_sfx" ).value = false;
		else GetUICheckbox( "checkbox_sfx" ).value = true; 

		if( STATE_BGM )	
			GetUICheckbox( "checkbox_bgm" ).value = true;
		else if(!STATE_BGM)
			GetUICheckbox( "checkbox_bgm" ).value = false;
		else GetUICheckbox( "checkbox_bgm" ).value = true; 

		// Exactly one of the four avatar checkboxes ends up on. Any value outside 0 to 3 turns on
		// the first checkbox, but STATE_AVATAR itself is not changed.
		if (STATE_AVATAR == 0) {
			GetUICheckbox( "checkbox_Avatar01" ).value = true; 
			GetUICheckbox( "checkbox_Avatar02" ).value = false; 
			GetUICheckbox( "checkbox_Avatar03" ).value = false; 
			GetUICheckbox( "checkbox_Avatar04" ).value = false; 
		}else if (STATE_AVATAR == 1) {
			GetUICheckbox( "checkbox_Avatar01" ).value = false; 
			GetUICheckbox( "checkbox_Avatar02" ).value = true; 
			GetUICheckbox( "checkbox_Avatar03" ).value = false; 
			GetUICheckbox( "checkbox_Avatar04" ).value = false; 
		}else if (STATE_AVATAR == 2) {
			GetUICheckbox( "checkbox_Avatar01" ).value = false; 
			GetUICheckbox( "checkbox_Avatar02" ).value = false; 
			GetUICheckbox( "checkbox_Avatar03" ).value = true; 
			GetUICheckbox( "checkbox_Avatar04" ).value = false; 
		}else if (STATE_AVATAR == 3) {
			GetUICheckbox( "checkbox_Avatar01" ).value = false; 
			GetUICheckbox( "checkbox_Avatar02" ).value = false; 
			GetUICheckbox( "checkbox_Avatar03" ).value = false; 
			GetUICheckbox( "checkbox_Avatar04" ).value = true; }
		else {GetUICheckbox( "checkbox_Avatar01" ).value = true; 
			GetUICheckbox( "checkbox_Avatar02" ).value = false; 
			GetUICheckbox( "checkbox_Avatar03" ).value = false; 
			GetUICheckbox( "checkbox_Avatar04" ).value = false; }

		// Indexes spriteAvatar with STATE_AVATAR as it stands, so it needs an entry there.
		// Re-reading the name from the array, then taking the snapshot, makes the close-time
		// comparison start from the name shown now.
		AVATAR_SPRITENAME = spriteAvatar[STATE_AVATAR].spriteName;
		LastAvatarSpriteName = AVATAR_SPRITENAME;

		// Only KO and EN map to checkboxes; any other language leaves both unchanged and logs a
		// warning.
		if( STATE_LANGUAGE == LanguageCode.KO )	
		{
			GetUICheckbox( "checkbox_Korean" ).value = true;
			GetUICheckbox( "checkbox_English" ).value = false;  
		
		}
		else if( STATE_LANGUAGE == LanguageCode.EN )
		{
			GetUICheckbox( "checkbox_Korean" ).value = false;
			GetUICheckbox( "checkbox_English" ).value = true; 
		}
		else 
		{
			Debug.LogWarning("TODO: 140620: Add more languages");
		}


		// This checkbox reads SystemConfig.StoredSettingPushNotification, not STATE_NOTIFICATION.
		GetUICheckbox( "checkbox_notification" ).value = SystemConfig.StoredSettingPushNotification;


		if(M3FacebookComm.Singleton.IsLoggedIn)
		{
			ShowParentObject(GetUIButton("button_LogIn").gameObject,false);
			ShowParentObject(GetUIButton("button_LogOut").gameObject,true);
			GetUILabel("Label_account").text = M3FacebookComm.Singleton.GetUserName;

		}
		else{
			ShowParentObject(GetUIButton("button_LogIn").gameObject,true);
			ShowParentObject(GetUIButton("button_LogOut").gameObject,false);
		}
	}

	public string getAvatarSpriteName {
		get {
			return AVATAR_SPRITENAME;
		}
	}

	/// <summary>
	/// Looks the window up by name and casts it to UIOptions, then opens it, sets the HUD buttons
	/// and closes the quest arrow if that window exists.
	/// </summary>
	public static void OpenUIForOptions()
	{
		UIOptions ui_options = (UIOptions) UIWindow.GetUIWindowWithName("UIOptions"); 
		ui_options.Open();

		if(UIHUD.GetUI_HUDMain( )!= null)
			UIHUD.GetUI_HUDMain().ShowButtons(true, false, false);
						
		if(UIWindow.GetUIWindowWithName( "UIQuestArrow" ) != null)
			UIWindow.GetUIWindowWithName( "UIQuestArrow" ).Close();
	}

	/// <summary>
	/// The self-assignments run the property setters, which push the current mute states to
	/// SoundManager.
	/// </summary>
	public static void APPLY_OPTION_DATA()
	{
		STATE_SFX = STATE_SFX;
		STATE_BGM = STATE_BGM;

	}
	public static void LOAD_DATA_LOCALLY()
	{		

		string storedData = SystemConfig.StoredDataOption;

		ZENTATROLogger.Log("Loading option data with value: " + storedData);
		

		// Calls Equals on storedData, so a null string would throw; an empty one only re-applies
		// the current sound states.
		if(storedData.Equals(string.Empty))
		{
			STATE_SFX = STATE_SFX;
			STATE_BGM = STATE_BGM;
			return;
		}
		
		// Expects the shape STORE_DATA_LOCALLY writes, e.g.
		// [{"SFX":true,"BGM":false,"Notification":true,"Avatar":2,"AvatarName":"npc_Female1"}].
		// Element 0 is read, and each cast needs that key's bool, int or string type. Language and
		// download are not part of this data.
		LitJson.JsonData jsonData= LitJson.JsonMapper.ToObject(storedData);
		STATE_SFX = (bool)jsonData [0]["SFX"];		
		STATE_BGM = (bool)jsonData [0]["BGM"]; 
		STATE_NOTIFICATION = (bool)jsonData [0]["Notification"]; 
		STATE_AVATAR = (int)jsonData [0]["Avatar"];
		AVATAR_SPRITENAME = (string)jsonData [0]["AvatarName"];
		
	}
	public static void STORE_DATA_LOCALLY()
	{
		StringBuilder jsonString = new StringBuilder();
		LitJson.JsonWriter writer = new LitJson.JsonWriter(jsonString);
		// The array and object start/end calls must pair up in this order to form valid JSON: one
		// array holding one object with five properties.
		writer.WriteArrayStart();
		writer.WriteObjectStart();

		writer.WritePropertyName("SFX");
		writer.Write(STATE_SFX);

		writer.WritePropertyName("BGM");
		writer.Write(STATE_BGM);
		
		writer.WritePropertyName("Notification");
		writer.Write(STATE_NOTIFICATION);

		writer.WritePropertyName("Avatar");
		writer.Write(STATE_AVATAR);

		writer.WritePropertyName("AvatarName");
		writer.Write(AVATAR_SPRITENAME);

		writer.WriteObjectEnd();
		writer.WriteArrayEnd();

		ZENTATROLogger.Log("Store the option data with value: " + jsonString.ToString());

		
		SystemConfig.StoredDataOption = jsonString.ToString();
	}
	#endregion

	#region Events
	
	/// <summary>
	/// Button clicked event
	/// </summary>
	/// <param name="_button">_button object</param>
	private void OnButtonClick(UIButton _button)
	{		
		// Clicks are ignored while this window is closed or the store window is open;
		// OnCheckboxClick uses the same guard.
		if(!myWindow.IsOpened || UIStore.GetUIStore().IsOpened) return;

		// The back button belongs to the HUD, not this layer, so it is looked up there. After
		// closing, the HUD button set depends on whether navigation is open and showing the town
		// menu.
		if(_button == UIHUD.GetUI_HUDMain().GetUIButton("button_back"))//button_back
		{
			myWindow.Close();
			if(UINavigation.Singleton.IsOpened)
			{
				if(UINavigation.Singleton.ShowingTownMenu)
				UIHUD.GetUI_HUDMain().ShowButtons(false, false, true);
				else
				UIHUD.GetUI_HUDMain().ShowButtons(true, false, true);
			}
			else
			{
				UIHUD.GetUI_HUDMain().ShowButtons(true,true,false);
			}
			AdManager.Singleton.ShowContentForPlayHaven(AdManager.AD_POPUP_KIND.MAIN_MENU);

		}
		else if(_button == GetUIButton("button_changeNicName"))
		{
			// The flag is cleared before the nickname window opens, so that window runs outside
			// the conversion flow.
			UINoticeNicknameInput.IsForConversionProcess = false;
			UIWindow.GetUIWindowWithName("UINoticeNicknameInput").Open();
		}
		else if(_button == GetUIButton("button_LogIn"))
		{
			// Login is asynchronous; FacebookLoginCallback updates the buttons and the account
			// label when it finishes.
			M3FacebookComm.Singleton.CallFaceBookLogin(FacebookLoginCallback);
		}
		else if(_button == GetUIButton("button_LogOut"))
		{
			//cannot be change to yesno because restore backed will be affected

			UIWindow.ShowMessagebox(LocalizeUILabel.Get("127_DESCRIPTION", "MESSAGEBOX"),
			                        OnFacebookLogoutMessageBox,
			                        LocalizeUILabel.Get("127_TITLE", "MESSAGEBOX"),
			                        LocalizeUILabel.Get("127_YES", "MESSAGEBOX"),
			                        LocalizeUILabel.Get("127_NO", "MESSAGEBOX"),
			                        true);
		}
	}

	// Checkboxclicked event
	private void OnCheckboxClick(UIToggle _checkbox)
	{
		if(!myWindow.IsOpened || UIStore.GetUIStore().IsOpened) return;

		if(GetUICheckbox( "checkbox_download" ) == _checkbox)
		{
			// The stored setting changes at once. Only switching it on shows a box: a plain notice
			// when the flag read at first opening was 1, otherwise a yes/no box whose answer goes
			// to OnQuitDecision.
			STATE_DOWNLOAD = GetUICheckbox( "checkbox_download" ).value;
			
			if(STATE_DOWNLOAD) 
			{
				if( IsFullDownLoadCompelete == 1 ) 
				{
					UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("112_DESCRIPTION", "MESSAGEBOX"), 
					                               null, 
					                               LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"),
					                               LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				}
				else 
				{
					UIWindow.ShowMessagebox(LocalizeUILabel.Get("105_DESCRIPTION", "MESSAGEBOX"), OnQuitDecision, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("105_YES", "MESSAGEBOX"), LocalizeUILabel.Get("105_NO", "MESSAGEBOX") ,true);
				}
			}
		}
		else if(GetUICheckbox( "checkbox_sfx" ) == _checkbox)
		{
			STATE_SFX = GetUICheckbox( "checkbox_sfx" ).value;
			SoundManager.singleton.MuteSFX(!STATE_SFX);
		}
		else if(GetUICheckbox( "checkbox_bgm" ) == _checkbox)
		{
			STATE_BGM = GetUICheckbox( "checkbox_bgm" ).value;
			SoundManager.singleton.MuteBGM(!STATE_BGM);
		}
		else if(GetUICheckbox( "checkbox_notification" ) == _checkbox)
		{			
			// Stored locally and sent to the server through ClientNetwork with this window as
			// caller; the NetworkCaller callbacks below are empty, so the reply is not used.
			SystemConfig.StoredSettingPushNotification = GetUICheckbox( "checkbox_notification" ).value;
			//Only Send To Server When Value Changed!
			JaltaTo.ClientNetwork.SET_SYSTEM_INFO(this,GetUICheckbox( "checkbox_notification" ).value);
		}
		
		else if(GetUICheckbox( "checkbox_Avatar01" ) == _checkbox)
		{			
			// The enum value doubles as the index into spriteAvatar, so the array must list
			// sprites in AVATAR order: FEMALE1, FEMALE2, MALE1, MALE2.
			STATE_AVATAR = (int)AVATAR.NPC_FEMALE1;
			AVATAR_SPRITENAME = spriteAvatar[STATE_AVATAR].spriteName;						
		}
		else if(GetUICheckbox( "checkbox_Avatar02" ) == _checkbox)
		{			
			STATE_AVATAR = (int)AVATAR.NPC_FEMALE2;	
			AVATAR_SPRITENAME = spriteAvatar[STATE_AVATAR].spriteName;						
		}
		else if(GetUICheckbox( "checkbox_Avatar03" ) == _checkbox)
		{			
			STATE_AVATAR = (int)AVATAR.NPC_MALE1;	
			AVATAR_SPRITENAME = spriteAvatar[STATE_AVATAR].spriteName;						
		}
		else if(GetUICheckbox( "checkbox_Avatar04" ) == _checkbox)
		{			
			STATE_AVATAR = (int)AVATAR.NPC_MALE2;	
			AVATAR_SPRITENAME = spriteAvatar[STATE_AVATAR].spriteName;						
		}		
		else if(GetUICheckbox( "checkbox_English" ) == _checkbox)
		{
			STATE_LANGUAGE = LanguageCode.EN;
			
			// ChangeLanguage runs only when the chosen language differs from the current one, so
			// clicking the active language does nothing more.
			if(GameManager.Singleton.CurLanguage != STATE_LANGUAGE) {				
				GameManager.Singleton.ChangeLanguage(STATE_LANGUAGE);
			}
			
		}	
		else if(GetUICheckbox( "checkbox_Korean" ) == _checkbox)
		{
			STATE_LANGUAGE = LanguageCode.KO;
			
			if(GameManager.Singleton.CurLanguage != STATE_LANGUAGE) {				
				GameManager.Singleton.ChangeLanguage(STATE_LANGUAGE);
			}			
		}
		else if(GetUICheckbox("checkbox_02Help") == _checkbox || GetUICheckbox("checkbox_StrengthChart") == _checkbox 
			|| GetUICheckbox("checkbox_CombatTips") == _checkbox|| GetUICheckbox("checkbox_MixTips") == _checkbox
			|| GetUICheckbox("checkbox_PVPTips") == _checkbox)
		{
			// Switching any help tab scrolls the shared help view back to its start; the about
			// tabs do the same for their view.
			helpContentScrollView.ResetPosition();
		}
		else if(GetUICheckbox("checkbox_03About") == _checkbox || GetUICheckbox("checkbox_01Credits") == _checkbox
			|| GetUICheckbox("checkbox_05Support") == _checkbox)
		{
			aboutContentScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Called from the download message box; yes hands off to NetworkComm.OnErrorCantProcess(true),
	/// no does nothing.
	/// </summary>
	public void OnQuitDecision( bool yesToQuit  )
    {
        if(yesToQuit) NetworkComm.Singleton.OnErrorCantProcess(true);
    }

        
        
		#region NetworkCallaer

		/// <summary>
		/// Required by NetworkCaller; success and failure of the notification call are both
		/// ignored.
		/// </summary>
		public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
		{
			
		}
		
		public void OnFailedCall (JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.INVALID)
		{
			
		}

		/// <summary>
		/// Clears the event and network blocks, shows Logout instead of Login, asks for friends who
		/// use the app and puts the user name on the account label.
		/// </summary>
		private void FacebookLoginCallback()
		{
			CloseEventBlock();
			CloseNetworkBlock();
			ShowParentObject(GetUIButton("button_LogIn").gameObject,false);
			ShowParentObject(GetUIButton("button_LogOut").gameObject,true);
			M3FacebookComm.Singleton.CallFacebookFindFriendAppUser();
			GetUILabel("Label_account").text = M3FacebookComm.Singleton.GetUserName;
		}

		/// <summary>
		/// After logout the Login button is shown again and GameManager.LogoutGame runs.
		/// </summary>
		private void FacebookLogoutCallback()
		{
			ShowParentObject(GetUIButton("button_LogIn").gameObject,true);
			ShowParentObject(GetUIButton("button_LogOut").gameObject,false);
			GameManager.Singleton.LogoutGame();
		}
		/// <summary>
		/// Logout starts only on yes; no leaves the session as it is.
		/// </summary>
		private void OnFacebookLogoutMessageBox(bool isYes)
		{
			if(isYes)
			{
				M3FacebookComm.Singleton.CallFacebookLogout(FacebookLogoutCallback);
			}
		}
		#endregion

	#endregion
}
