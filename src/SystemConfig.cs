/*
 * Gathers app-wide constants (resource path prefixes, server and store URLs, timeouts, stamina
 * periods) together with static helpers for time, saved settings and screen scaling. Saved values
 * go through PlayerPrefs under keys looked up in ParamName by ParamID ordinal, so the enum and the
 * array must stay in the same order. The time helpers count local seconds from ClientStartTime and
 * add them to ServerStartTime, both public and starting at 0. The rating and Facebook-link prompts
 * use that clock and pipe-joined strings kept in PlayerPrefs. UIRootManualHeight picks a UI height
 * from the screen's aspect ratio and caches it.
 */
using UnityEngine;
using System;

public class SystemConfig {

	#region -- AppInstance --
	public const string AppName = "Mini Monster Mania";
	public const string BUNDLE_IDENTIFIER = "com.samplestudio.monstermania";
	public const string Version	= "1.3.9";
	public const string TEST_USERID = "1";

	public const string DEFAULT_IMAGE_ID = "0000";
	public const string PREFIX_HENCH_THUMBNAIL_ID = "icon_";
	public const string PREFIX_HENCH_IMAGE_ID = "hench_";
	public const string PREFIX_SKILL_THUMBNAIL_ID = "skill_";
	public const string PREFIX_BOMB_THUMBNAIL_ID = "bomb_";

	public const float TAP_TIME_DELAY = 0.9f;

	/// <summary>
	/// Starts empty; the StoredUserID setter copies every non-empty id it saves into this field.
	/// </summary>
	public static string ID_PLAYER = string.Empty;
	#endregion

	#region -- Layer --

	public const string LAYERNAME_PUZZLE_UI = "puzzle_ui";
	public const string LAYERNAME_PUZZLE_3D = "puzzle_3d";
	#endregion

	#region -- Resolution Config --

	// compatable between iPad4, iphone6 plus
	private const float DEFAULT_UIROOT_MANUALWIDTH = 853.333334f;
	/// <summary>
	/// Cache for UIRootManualHeight: 0 means not yet computed, and once set it is never computed
	/// again, so later screen size changes are ignored.
	/// </summary>
	private static float myUIRootManualHeight = 0f;

	#endregion

	#region -- Flag --

	// it could be effected to "AndroidRuntimeManager" too
	// if it's value is true
	// app version is 1.1.6~
	public const bool IsOneFilePerKind = false;

	#endregion

	#region -- Path --
	
	public const string RESOURCE_HENCH_3DMODEL_PATH 			= "Henches/";
	public const string RESOURCE_ICON_PATH						= "Icons/";
	public const string RESOURCE_ZONE_PATH						= "Zones/";
	public const string RESOURCE_EFFECT_PATH					= "Effects/";
	public const string RESOURCE_DATAFILE_PATH					= "Json/";
	#endregion
	
	#region -- Network Cache and Version--

	/// <summary>
	/// Each member's ordinal indexes ParamName, so a new member needs its key string inserted at
	/// the same position there.
	/// </summary>
	public enum ParamID {
		NONE,
		VERSION_CLIENT,
		VERSION_SERVER,
		ID_USER,
		ID_SERVICEPLATFORM,
		NAME_APP,
		NAME_USER,
		NAME_USER_SERVICEPLATFORM,
		KIND_SERVICEPLATFORM,
		URL_SERVER,
		URL_ASSETBUNDLE,
		PATH_RESOURCE_HENCH_3DMODEL,
		PATH_RESOURCE_EFFECT,
		PATH_RESOURCE_DATAFILE,
		DATA_USER,
		DATA_USERHENCH,
		DATA_TEAM,
		DATA_FRIEND,
		DATA_QUEST,
		DATA_EQUEST,
		DATA_SUBZONE,
		DATA_SPECIAL_SUBZONE,
		DATA_MAIL,
		DATA_NOTIFICATION,
		DATA_WORLDBOSS,
		DATA_OPTION,
		DATA_SOCIAL_NONAPPFRIEND_INVITED,
		DATA_AD_COUNTER,
		DATA_RATED,
		DATA_FACEBOOKLINK,
		SETTING_DOWNLOAD,
		SETTING_PUSH,
	};

	public const int DOWNLOAD_OPTION_CHANGE_TIMING		= 2;	// days

	/// <summary>
	/// Looks up by enum ordinal: ParamID.ID_USER (3) gives "iduser", and NONE gives the empty
	/// string.
	/// </summary>
	public static string GetParamName(ParamID paramID) { return ParamName[(int)paramID]; }
	/// <summary>
	/// These strings are the PlayerPrefs keys, so changing one leaves any value saved under the old
	/// key unread.
	/// </summary>
	public static string[] ParamName = {
		string.Empty,
		"clientversion",		// client version
		"serverversion",		// server version
		"iduser",				// user id (guid)
		"idserviceplatform",	// service platform user id
		"nameapp",				// service's name
		"nameuser",				// user name
		"nameuserserviceplatform",
		"kind_serviceplatfrom",
		"urlserver",
		"urlassetbundle",
		"pathresource_hench3dmodel",
		"pathresource_effect",
		"pathresource_datafile",
		"data_user",
		"data_userhench",
		"data_team",
		"data_friend",
		"data_quest",
		"data_equest",
		"data_subzone",
		"data_special_subzone",
		"data_mail",
		"data_notification",
		"data_worldboss",
		"data_option",
		"data_social_nonappfriend_invited",
		"data_ad_counter",
		"data_rated",
		"data_facebooklink",
		"setting_download",
		"setting_push"
	};

	public const string FILE_EXTENSION_ASSETBUNDLE 		= ".nta";

	#region -- Url --
	// Production server; the settings IMAGERESOURCE_URL and ASSETBUNDLE_URL, read by NetworkComm.Start,
	// name other hosts.
	public static string URL_IMAGERESOURCE = "http://cdn.samplestudio.example/samplepublisher/puzzlehench/Image/";
	public static string URL_ASSETBUNDLE = "http://cdn.samplestudio.example/samplepublisher/puzzlehench/AssetBundles_Android1.2.0/";
	/// <summary>
	/// On Android, Application.dataPath is the APK file, so this jar:file URL points inside the
	/// package's assets/Resources folder.
	/// </summary>
	public static string URL_LOCAL_ASSETBUNDLE = "jar:file://" + Application.dataPath + "!/assets/Resources/";

	//dev server
	public const string URL_SERVER	= "http://api.samplestudio.example:8007/m3/";

	public static string URL_TO_DOWNLOAD_APP = "https://play.google.com/store/apps/details?id=com.samplestudio.monstermania";
	/// <summary>
	/// Same jar:file form as URL_LOCAL_ASSETBUNDLE, one folder deeper in Json/.
	/// </summary>
	public static string URL_LOCAL_SERVER = "jar:file://" + Application.dataPath + "!/assets/Resources/Json/";
	public static string URL_IMAGE	= string.Empty;
	public static string URL_TO_LIKE_FACEBOOK	= "https://www.facebook.com/samplestudio";
	public static string URL_TO_LIKE_TWITTER	= "https://twitter.com/SampleStudio";
	public static string URL_TO_LIKE_YOUTUBE	= "https://youtube.com/user/SampleStudio";

	// 페이스북 "좋아요" 시 보상
	public static int SOCIAL_REWARD_COIN			= 5000;
	public static int SOCIAL_REWARD_GEM				= 0;
	public static int SOCIAL_REWARD_SOCIALPOINT		= 0;

	
	#endregion

	#region -- Timeout --
	public const float WWW_TIMEOUT = 60.0f;
	public const float INIT_TIMEOUT = 5.0f;
	#endregion

	#region -- Wait interval --
	public const float TIME_WAIT_INTERVAL = 0.01f;
	#endregion

	#region -- Update Time --
	public const float TIME_UPDATE_STAMINA = 300f;
	public const float TIME_UPDATE_PVPSTAMINA = 1800f;
	#endregion
	#endregion

	#region -- Time --
	/// <summary>
	/// Server clock in seconds at the moment ClientStartTime was taken. While both are still 0,
	/// GetCurServerTime returns the raw local seconds count.
	/// </summary>
	public static long ServerStartTime = 0;
	public static long ClientStartTime = 0;

	#endregion

	#region -- ClientTime & Running Time --
	
	private static long PreviousClientTime = 0;			// unit : seconds
	private static long PreviousDeltaClientTime = 0;	// unit : seconds	
	/// <summary>
	/// Local wall-clock time as whole seconds since 1 January 0001, taken from DateTime.Now ticks
	/// and rounded by Convert.ToInt64. Only differences between calls are useful, and a
	/// daylight-saving change shifts it by an hour.
	/// </summary>
	public static long GetClientTime() 
	{
		return System.Convert.ToInt64( new System.TimeSpan(System.DateTime.Now.Ticks).TotalSeconds);
	}
	
	/// <summary>
	/// Returns the seconds since the previous call and makes now the new baseline; the first call
	/// measures from ClientStartTime. With ClientStartTime 100, calls at 130 and 135 return 30,
	/// then 5.
	/// </summary>
	public static long GetDeltaClientTime()
	{
		if(PreviousClientTime == 0) {
			PreviousClientTime = ClientStartTime;
		}
		
		long current = SystemConfig.GetClientTime();
		if(current == PreviousDeltaClientTime) {
			return PreviousDeltaClientTime;
		}
		
		long previous = PreviousClientTime;
		PreviousClientTime = SystemConfig.GetClientTime();
		PreviousDeltaClientTime = PreviousClientTime - previous;
		
		return PreviousDeltaClientTime;
	}

	/// <summary>
	/// Reads the last delta without moving the baseline, unlike GetDeltaClientTime.
	/// </summary>
	public static long GetPreviousDeltaClientTime() {
		return PreviousDeltaClientTime;
	}

	public static long GetClientRunningTime()
	{
		return SystemConfig.GetClientTime() - SystemConfig.ClientStartTime;
	}
	
	/// <summary>
	/// With ServerStartTime 5000, ClientStartTime 100 and the local clock at 160, this returns 5000
	/// + 60 = 5060.
	/// </summary>
	public static long GetCurServerTime()
	{
		return SystemConfig.ServerStartTime + SystemConfig.GetClientRunningTime();
	}

	#endregion

	#region -- Stamina --
	/// <summary>
	/// Returns 0 until NetworkComm exists and reports IsCompletedToLoad, so callers can't tell "not
	/// loaded" from "due now".
	/// </summary>
	public static float GetRemainTimeToUpdateStamina()
	{
		if(NetworkComm.Singleton == null || !NetworkComm.Singleton.IsCompletedToLoad) {
			return 0;
		}
		
		return NetworkComm.Singleton.RemainTimeToUpdateStamina;
	}

	public static float GetRemainTimeToUpdatePVPStamina()
	{
		if(NetworkComm.Singleton == null || !NetworkComm.Singleton.IsCompletedToLoad) {
			return 0;
		}

		return NetworkComm.Singleton.RemainTimeToUpdatePVPStamina;
	}
	#endregion

	#region -- Last Connected Info --

	#region -- Stored Data --
	public static string StoredUserID {
		get { return PlayerPrefs.GetString(GetParamName(ParamID.ID_USER)); }
		// Saving an empty string clears the stored id but leaves ID_PLAYER unchanged.
		set {
			PlayerPrefs.SetString(GetParamName(ParamID.ID_USER), value);
			if(string.IsNullOrEmpty(value) == false) ID_PLAYER = value; // id_player들은 server에서 받은 id_user로 update해야 한다.
		}
	}
	public static string StoredUserName {
		get { return PlayerPrefs.GetString(GetParamName(ParamID.NAME_USER)); }
		set { PlayerPrefs.SetString(GetParamName(ParamID.NAME_USER), value); }
	}
	public static string StoredUserNameSocialPlatform {
		get { return PlayerPrefs.GetString(GetParamName(ParamID.NAME_USER_SERVICEPLATFORM)); }
		set { PlayerPrefs.SetString(GetParamName(ParamID.NAME_USER_SERVICEPLATFORM), value); }
	}
	/// <summary>
	/// Stored as the enum's int; a missing key reads as 0, which is the ServicePlatform member with
	/// value 0.
	/// </summary>
	public static JaltaTo.ServicePlatform StoredServicePlatform {
		get { return (JaltaTo.ServicePlatform)PlayerPrefs.GetInt(GetParamName(ParamID.KIND_SERVICEPLATFORM)); }
		set { PlayerPrefs.SetInt(GetParamName(ParamID.KIND_SERVICEPLATFORM), (int)value); }
	}
	public static string StoredServicePlatformID {
		get { return PlayerPrefs.GetString(GetParamName(ParamID.ID_SERVICEPLATFORM)); }
		set { PlayerPrefs.SetString(GetParamName(ParamID.ID_SERVICEPLATFORM), value); }
	}
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so 0 here means no version has been saved
	/// yet.
	/// </summary>
	public static int StoredClientVersion {
		get { return PlayerPrefs.GetInt(GetParamName(ParamID.VERSION_CLIENT)); }
		set { PlayerPrefs.SetInt(GetParamName(ParamID.VERSION_CLIENT), value); }
	}
	public static int StoredServerVersion {
		get { return PlayerPrefs.GetInt(GetParamName(ParamID.VERSION_SERVER)); }
		set { PlayerPrefs.SetInt(GetParamName(ParamID.VERSION_SERVER), value); }
	}
	
	public static string StoredDataOption {
		get { return PlayerPrefs.GetString(GetParamName(ParamID.DATA_OPTION)); }
		set { PlayerPrefs.SetString(GetParamName(ParamID.DATA_OPTION), value); }
	}

	public static string StoredInvitedNonAppFriends {
		get { return PlayerPrefs.GetString(GetParamName(ParamID.DATA_SOCIAL_NONAPPFRIEND_INVITED)); }
		set { PlayerPrefs.SetString(GetParamName(ParamID.DATA_SOCIAL_NONAPPFRIEND_INVITED), value); }
	}

	public static string StoredDataADCounter {
		// Unlike the other string getters here, a missing key gives null rather than an empty
		// string.
		get { return PlayerPrefs.GetString(GetParamName(ParamID.DATA_AD_COUNTER), null); }
		set { PlayerPrefs.SetString(GetParamName(ParamID.DATA_AD_COUNTER), value); }
	}

	//_ Rating
	// data : have rated or not(bool) and request time(timer)
	public static string[] StoredDataRated {
		get { 
			string _storedData = PlayerPrefs.GetString(GetParamName(ParamID.DATA_RATED));
			if(string.IsNullOrEmpty(_storedData)) {
				return null;
			}
			
			// Format is "flag|time": element 0 is "1" once the app is rated, and element 1 is the
			// server time when the wait began. A missing or empty entry gives null.
			return _storedData.Split(new char[] {'|'});
		}
		// Writes only the first two elements, so the array must hold at least two.
		set { PlayerPrefs.SetString(GetParamName(ParamID.DATA_RATED), value[0] + "|" + value[1]); }
	}

	public static void SetStoredDataRated(bool rated) {
		ZENTATROLogger.Log("Rated: " + rated + " Time: " + GetCurServerTime());

		// Rated stores "1|0". Not rated stores "0|<current server time>", which restarts the wait
		// checked by NeedToAskRateThisAppForPassingTime.
		StoredDataRated = new string[] { (rated ? 1 : 0).ToString(), (rated ? 0 : GetCurServerTime()).ToString() };
	}

	public static bool HasRatedThisApp {
		get { 
			string[] _stored = StoredDataRated;
			if(_stored == null || _stored.Length < 1) return false;

			// int.Parse throws FormatException if the stored flag is not an integer.
			return int.Parse(_stored[0]) == 1;
		}
	}

	//_ Facebook Connect(Link)
	// have asked or not(bool), date of last ask(int), ask or not today?
	public static string[] StoredDataFacebookLink {
		get { 
			string _storedData = PlayerPrefs.GetString(GetParamName(ParamID.DATA_FACEBOOKLINK));
			if(string.IsNullOrEmpty(_storedData)) {
				return null;
			}
			
			// Format is "date|flag": element 0 is DateTime.Now as text at the last ask, and the
			// setter always writes element 1 as "1".
			return _storedData.Split(new char[] {'|'});
		}
		set { PlayerPrefs.SetString(GetParamName(ParamID.DATA_FACEBOOKLINK), value[0] + "|" + value[1]); }
	}
	
	public static bool NeedToAskFacebookLink {
		get { 
			// This getter also writes: each true result stores now through the setter, so a second
			// read on the same day returns false.
			string[] _stored = StoredDataFacebookLink;
			if(_stored == null) {
				NeedToAskFacebookLink = true;
				return true;
			}

			//return rating to avoid not-doing
			if(System.Convert.ToInt32(_stored[1]) <= 0) { 
				NeedToAskFacebookLink = true;
				return true;
			}

			DateTime _lastUpdate = DateTime.Parse(_stored[0]);
			// TimeSpan.Days counts whole elapsed days. An ask at 23:00 gives Days 0 at 22:59 the
			// next day, so it is repeated only from 23:00.
			int _days = (System.DateTime.Now - _lastUpdate).Days;
			if(_days > 0) {
				NeedToAskFacebookLink = true;
				return true;
			}

			return false;
		}

		set {
			// Setting false does nothing; setting true records the current time with flag 1.
			if(value) StoredDataFacebookLink = new string[] { (System.DateTime.Now).ToString(), (1).ToString() };
		}
	}

	//return true if it's over
	public static bool NeedToAskRateThisAppForPassingTime { 
		get {
			string[] _stored = StoredDataRated;
			// With no record yet, this starts the wait by saving not-rated with the current server
			// time, and it does not prompt.
			if(_stored == null || _stored.Length < 1) {
				SetStoredDataRated(false);
				return false;
			}
			if(int.Parse(_stored[0]) == 1) return false;

			// With a stored time of 1000 and a server time of 6221800 the difference is 6220800,
			// exactly TIME_TOASK_RATE_THISAPP, so this returns true.
			return (GetCurServerTime() - long.Parse(_stored[1])) >= TIME_TOASK_RATE_THISAPP;
		} 
	}

	public static int StoredSettingDownload {
		get { return PlayerPrefs.GetInt(GetParamName(ParamID.SETTING_DOWNLOAD)); }
		set { PlayerPrefs.SetInt(GetParamName(ParamID.SETTING_DOWNLOAD), value); }
	}

	// it reduces url managing for assetbundling
	public static string StoredURLAssetBundle {
		get { return PlayerPrefs.GetString(GetParamName(ParamID.URL_ASSETBUNDLE)); }
		set { PlayerPrefs.SetString(GetParamName(ParamID.URL_ASSETBUNDLE), value); }
	}

	// setting for notification
	public static bool StoredSettingPushNotification {
		// Stored inverted, with 0 meaning enabled, so a missing key (GetInt gives 0) reads as
		// enabled.
		get { return PlayerPrefs.GetInt(GetParamName(ParamID.SETTING_PUSH)) == 0; } // reverse value(because of "SwitchType"?)
		set { PlayerPrefs.SetInt(GetParamName(ParamID.SETTING_PUSH), (value) ? 0 : 1); } // reverse value (because of "SwitchType"?)
	}

	#endregion
	#endregion

	#region -- Numeric Value --

	#region -- Time --
	/// <summary>
	/// Seconds, compared with server-time differences in NeedToAskRateThisAppForPassingTime.
	/// </summary>
	public const long TIME_TOASK_RATE_THISAPP = 6220800;// 3600 * 24 * 72;
	#endregion
	#endregion


	#region -- Util Method --

	/// <summary>
	/// Scale relative to a 720-pixel-wide screen: 1080 pixels wide gives 1.5.
	/// </summary>
	public static float FactorResolution { get { return Screen.width / 720.0f; } }

	public static float UIRootManualHeight { 
		get { 
			if(myUIRootManualHeight > 0) return myUIRootManualHeight;
			
			// Each height equals DEFAULT_UIROOT_MANUALWIDTH divided by the aspect at the centre of
			// its range: 853.33 / 1.6 = 533.33, 853.33 / 1.5 = 568.89, 853.33 / 1.333 = 640.
			// Ratios outside every range, such as 16:9 (1.78) or any portrait screen, get 480, and
			// 853.33 / 1.78 = 480.
			float _aspect = (float)Screen.width / (float)Screen.height;

			if(_aspect >= 1.58f && _aspect <= 1.62f) {		
				myUIRootManualHeight = 533.3333f;
			}
			else if(_aspect >= 1.64 && _aspect <= 1.68) { 	
				myUIRootManualHeight = 512;					// ex. 852 : 512(singular number)
			}
			else if(_aspect >= 1.31f && _aspect <= 1.35f) {
				myUIRootManualHeight = 640;					// ex. 1024 : 768
			}
			else if(_aspect >= 1.48f && _aspect <= 1.52f) {
				myUIRootManualHeight = 568.88889f;
			}
			else {
				myUIRootManualHeight = 480;
			}

			return myUIRootManualHeight;
		} 
	}	

	public static void CallGarbageCollection()
	{
		// Forces a full collection across all generations, which can stall the current frame.
		System.GC.Collect();
	}

	public static void PlayIntro() {
		// When ImmersiveModeEnabler exists, the navigation bar is hidden both before and after the
		// intro movie, which plays without controls and scaled to fill the screen.
		if(ImmersiveModeEnabler.Singleton != null) ImmersiveModeEnabler.Singleton.HideNavigationBar();
		Handheld.PlayFullScreenMovie("intro_movie.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
		if(ImmersiveModeEnabler.Singleton != null) ImmersiveModeEnabler.Singleton.HideNavigationBar();
	}

	public static void SetLocalNotification(string title, string message, int seconds) {
		SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification (title, message, seconds ); 
	}

	public static void CancelAllNotification() {
		// Cancels only when LoadPendingNotifications reports at least one pending entry.
		if(SA_Singleton<AndroidNotificationManager>.instance.LoadPendingNotifications(false).Count > 0) {
			SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
		}
	}


	#endregion
}
