/*
 * Keeps the player's Google Play Games sign-in state, forwards achievement and leaderboard calls,
 * shows a rate prompt and handles push-notification registration for one persistent instance.
 * Start wires the Google Play and cloud-message listeners. If the last saved state was signed in,
 * it then waits for the game server connection before reconnecting. Login and logout move
 * gameServiceState through a small state machine, and the connection and disconnect events read it
 * to decide which stored callback to run. IsLoggedIn is mirrored to PlayerPrefs on most changes
 * and gates the achievement and leaderboard calls, while device tokens from GCM or Apple push are
 * kept here and reported to the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using JaltaTo;
using ClientNetworkRequests = JaltaTo.ClientNetwork;

using UnionAssets.FLE;

using GooglePush = GooglePurchaseTemplate;

/// <summary>
/// Implements NetworkCaller so it can be passed as the caller of server requests; OnSuccessfulCall
/// and OnFailedCall receive their results.
/// </summary>
public class GameServiceManager : MonoBehaviour, NetworkCaller
{
	public  bool IsLoggedIn; 	// 게임센터, 구글플레이의 로그인 상태 (false = 로그아웃, true = 로그인)
	
	/// <summary>
	/// Reset to false at the end of ActionConnectionResultReceived and of OnUserLogout.
	/// </summary>
	public  bool isPauseState;
	
	/// <summary>
	/// IsLoggedIn is saved under this key as the bool's string form and read back in Start with
	/// Convert.ToBoolean, so a stored "True" or "False" round-trips.
	/// </summary>
	private const string NAME_GAMESERVICE = "GameService";
	
	/// <summary>
	/// Login progress: GameServiceLogin sets CLICK_LOGIN, each player_disconnected event then
	/// advances CLICK_LOGIN to FIRST_DISCONNECT and FIRST_DISCONNECT to LOGIN_DISCONNECT, and only
	/// LOGIN_DISCONNECT lets a failed connection result call LoginFailed. LOGINED is set by the
	/// default success callback, CLICK_LOGOUT by GameServiceLogout.
	/// </summary>
	public  enum STATE
	{
		NONE = 0,
		LOGINED = 1,
		LOGING = 2,
		LOGOUT = 3,
		CLICK_LOGIN = 4,
		FIRST_DISCONNECT = 5,
		CLICK_LOGOUT = 6,
		LOGIN_CONNECT = 7,
		LOGIN_DISCONNECT = 8
	}
	
	public STATE gameServiceState = STATE.NONE;
	
	/// <summary>
	/// The array size fixes the count at 75 entries; readonly protects only the reference, so
	/// elements can still be replaced. The achievement methods below take the ID as a string
	/// argument and pass it on unchanged.
	/// </summary>
	public readonly string[] Achievements = new string[75]{
			 "CgkIkK2mh9wOEAIQAA", 
			 "CgkIkK2mh9wOEAIQAQ",
			 "CgkIkK2mh9wOEAIQAg",		
			 "CgkIkK2mh9wOEAIQAw",
			 "CgkIkK2mh9wOEAIQBA",
			 "CgkIkK2mh9wOEAIQBQ",
			 "CgkIkK2mh9wOEAIQBg",
			 "CgkIkK2mh9wOEAIQBw",
			 "CgkIkK2mh9wOEAIQCA",
			 "CgkIkK2mh9wOEAIQCQ",
			 "CgkIkK2mh9wOEAIQCg",
			 "CgkIkK2mh9wOEAIQCw",
			 "CgkIkK2mh9wOEAIQDA",
			 "CgkIkK2mh9wOEAIQDQ",
			 "CgkIkK2mh9wOEAIQDg",
			 "CgkIkK2mh9wOEAIQDw",
			 "CgkIkK2mh9wOEAIQEA",
			 "CgkIkK2mh9wOEAIQEQ",
			 "CgkIkK2mh9wOEAIQEg",
			 "CgkIkK2mh9wOEAIQEw",
			 "CgkIkK2mh9wOEAIQFA",
			 "CgkIkK2mh9wOEAIQFQ",
			 "CgkIkK2mh9wOEAIQFg",
			 "CgkIkK2mh9wOEAIQFw",
			 "CgkIkK2mh9wOEAIQGA",
			 "CgkIkK2mh9wOEAIQGQ",
			 "CgkIkK2mh9wOEAIQGg",
			 "CgkIkK2mh9wOEAIQGw",
			 "CgkIkK2mh9wOEAIQHA",
			 "CgkIkK2mh9wOEAIQHQ",
			 "CgkIkK2mh9wOEAIQHg",
			 "CgkIkK2mh9wOEAIQHw",
			 "CgkIkK2mh9wOEAIQIA",
			 "CgkIkK2mh9wOEAIQIQ",
			 "CgkIkK2mh9wOEAIQIg",
			 "CgkIkK2mh9wOEAIQIw",
			 "CgkIkK2mh9wOEAIQJA",
			 "CgkIkK2mh9wOEAIQJQ",
			 "CgkIkK2mh9wOEAIQJg",
			 "CgkIkK2mh9wOEAIQJw",
			 "CgkIkK2mh9wOEAIQKA",
			 "CgkIkK2mh9wOEAIQKQ",
			 "CgkIkK2mh9wOEAIQKg",
			 "CgkIkK2mh9wOEAIQKw",
			 "CgkIkK2mh9wOEAIQLA",
			 "CgkIkK2mh9wOEAIQLQ",
			 "CgkIkK2mh9wOEAIQLg",
			 "CgkIkK2mh9wOEAIQLw",
			 "CgkIkK2mh9wOEAIQMA",
			 "CgkIkK2mh9wOEAIQMQ",
			 "CgkIkK2mh9wOEAIQMg",
			 "CgkIkK2mh9wOEAIQMw",
			 "CgkIkK2mh9wOEAIQNA",
			 "CgkIkK2mh9wOEAIQNQ",
			 "CgkIkK2mh9wOEAIQNg",
			 "CgkIkK2mh9wOEAIQNw",
			 "CgkIkK2mh9wOEAIQOA",
			 "CgkIkK2mh9wOEAIQOQ",
			 "CgkIkK2mh9wOEAIQOg",
			 "CgkIkK2mh9wOEAIQOw",
			 "CgkIkK2mh9wOEAIQPA",
			 "CgkIkK2mh9wOEAIQPQ",
			 "CgkIkK2mh9wOEAIQPg",
			 "CgkIkK2mh9wOEAIQPw",
			 "CgkIkK2mh9wOEAIQQA",
			 "CgkIkK2mh9wOEAIQQQ",
			 "CgkIkK2mh9wOEAIQQg",
			 "CgkIkK2mh9wOEAIQQw",
			 "CgkIkK2mh9wOEAIQRA",
			 "CgkIkK2mh9wOEAIQRQ",
			 "CgkIkK2mh9wOEAIQRg",
			 "CgkIkK2mh9wOEAIQRw",
			 "CgkIkK2mh9wOEAIQSA",
			 "CgkIkK2mh9wOEAIQSQ",
			 "CgkIkK2mh9wOEAIQSg" };

	/// <summary>
	/// Checked for emptiness before every score submit.
	/// </summary>
	public readonly string LeaderBoardID = "CgkIkK2mh9wOEAIQSw";
	
	/// <summary>싱글톤</summary>
	private static GameServiceManager mySingleton = null;
	/// <summary>
	/// Null until an instance finishes Start; the login callbacks read it, so they rely on Start
	/// having assigned it before a connection result arrives.
	/// </summary>
	public static GameServiceManager Singleton {
		get
		{
			return mySingleton;
		}
	}

	/// <summary>
	/// Set by GameServiceLogin (and LogOut by GameServiceLogout) and invoked from the connection
	/// handlers; each new call replaces the stored callback.
	/// </summary>
	private UnionAssets.FLE.EventHandlerFunction LoginSuccess;
	private UnionAssets.FLE.EventHandlerFunction LoginFailed;
    private UnionAssets.FLE.EventHandlerFunction LogOut;

	public string GCMID = string.Empty;

	// Use this for initialization
	void Start ()
	{
		// A second instance destroys its own GameObject and stops before touching listeners or
		// PlayerPrefs, so only the first instance stays wired up.
		if (GameServiceManager.Singleton != null && GameServiceManager.Singleton != this)
		{
			Destroy(this.gameObject);
			return;
		}
		// Defaults to "false" when nothing is stored, so a fresh install starts signed out and
		// does not auto-connect.
		this.IsLoggedIn = Convert.ToBoolean(PlayerPrefs.GetString(NAME_GAMESERVICE, "false"));
		
		GoogleInit();

		// Auto-login only when the previous session ended signed in. If the server is already
		// connected, the coroutine reaches GameServiceLogin before mySingleton is assigned below,
		// which works because that method does not read Singleton.
		if(IsLoggedIn)
			StartCoroutine(WaitAndLoginGooglePlay());


		// Assigned only after the duplicate check, then kept across scene loads.
		mySingleton = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Polls once per frame with no time limit, first for NetworkComm to exist and then for its
	/// server connection, and only then starts sign-in with the default callbacks.
	/// </summary>
	IEnumerator WaitAndLoginGooglePlay()
	{
		while (NetworkComm.Singleton == null)
			yield return new WaitForEndOfFrame();

		while (!NetworkComm.Singleton.IsConnectedToServer)
			yield return new WaitForEndOfFrame();

		GameServiceLogin(GameServiceCallbackLoginSuccess, GameServiceCallbackLoginFail);
	}

	void Destroy()
	{
		mySingleton = null;
	}
	
	// global: GooglePlayManager
	void GoogleInit()
	{
		// Every listener is removed before being added, so calling GoogleInit again does not
		// register a handler twice.
		GooglePlayManager.instance.removeEventListener("score_submited", OnScoreSubmitOnleaderboard);
		GooglePlayManager.instance.removeEventListener("achievement_updated", OnAchievement);
		
		GooglePlayConnection.instance.removeEventListener("player_connected", OnUserConnect);      // 첫 로그인에만 불린다.
		GooglePlayConnection.instance.removeEventListener("player_disconnected", OnUserDisConnect);
		GooglePlayConnection.instance.removeEventListener("player_disconnected", OnUserLogout);  

		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

		GooglePlayManager.instance.addEventListener("score_submited", OnScoreSubmitOnleaderboard);
		GooglePlayManager.instance.addEventListener("achievement_updated", OnAchievement);
		
		GooglePlayConnection.instance.addEventListener("player_connected", OnUserConnect);       // 첫 로그인에만 불린다.
		GooglePlayConnection.instance.addEventListener("player_disconnected", OnUserDisConnect); 
		// player_disconnected has two handlers: OnUserDisConnect advances the login state and
		// OnUserLogout completes a logout, so both react to the same event.
		GooglePlayConnection.instance.addEventListener("player_disconnected", OnUserLogout);   
		
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;


		// Same remove-then-add pattern for cloud messaging; a successful registration later
		// reaches OnGCMRecived, which reports the token to the server.
		GoogleCloudMessageService.instance.removeEventListener("cloud_message_service_registration_recived", OnGCMRecived);
		GoogleCloudMessageService.instance.removeEventListener("cloud_message_service_registration_failed", OnGCMFailed);
		GoogleCloudMessageService.instance.removeEventListener("cloud_message_loaded", OnGCMMessageLoaded);

		GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_recived", OnGCMRecived);
		GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_failed", OnGCMFailed);
		GoogleCloudMessageService.instance.addEventListener("cloud_message_loaded", OnGCMMessageLoaded);

		// Registration is requested on each Start of the kept instance, whatever the game-service
		// login state.
		GoogleCloudMessageService.instance.InitPushNotifications ();
		GoogleCloudMessageService.instance.RgisterDevice();


	}
	
	// global: GameCenterManager
	void GameCenterInit()
	{
	}
	
    #region GAME_SERVICE

	#region callable_methods
	// Global , callable OK
    public void GameServiceLogin(UnionAssets.FLE.EventHandlerFunction loginSuccessCallback, UnionAssets.FLE.EventHandlerFunction loginFailCallback)
	{
		// CLICK_LOGIN is set before connecting so that OnUserDisConnect can count the disconnect
		// events that follow.
		this.gameServiceState = STATE.CLICK_LOGIN;
		this.LoginSuccess = loginSuccessCallback;
		this.LoginFailed = loginFailCallback;

		// The result arrives later in ActionConnectionResultReceived.
		GooglePlayConnection.instance.connect();
    }
	public void GameServiceLogin()
	{
		// Uses the class's own success and failure handlers, the same pair the auto-login
		// coroutine passes.
		this.GameServiceLogin(new UnionAssets.FLE.EventHandlerFunction(this.GameServiceCallbackLoginSuccess), new UnionAssets.FLE.EventHandlerFunction(this.GameServiceCallbackLoginFail));
	}

	public void GameServiceLogout(UnionAssets.FLE.EventHandlerFunction logoutCallback)
	{
        // Ignored while signed out, leaving the state and the stored callback untouched.
        if (this.IsLoggedIn == false)
        {
            return;
        }
        this.gameServiceState = STATE.CLICK_LOGOUT;
        this.LogOut = logoutCallback;
		
		// Only starts the sign-out; OnUserLogout completes it on player_disconnected while the
		// state is CLICK_LOGOUT, calling LogOut and saving the signed-out flag.
		GooglePlusAPI.instance.ClearDefaultAccount();
    }

	// Global , callable OK
	public void GameServiceShowAchievementsUI()
	{
        // Both UI calls do nothing while signed out.
        if (this.IsLoggedIn == false)
        {
            return;
        }
		
		GooglePlayManager.instance.ShowAchievementsUI();
	}

	// Global , callable OK
	public void GameServiceShowLeaderBoardsUI()
	{
		if (this.IsLoggedIn == false)
        {
            return;
        }
		
        GooglePlayManager.instance.ShowLeaderBoardsUI();
	}

	// Android Only
	public void GameServiceShowRatePopupUI()
	{
		// 레잇 확인.
		if(SystemConfig.HasRatedThisApp == true)
			return;
		
		// Returns early once a rating was recorded; both texts are localized templates whose
		// placeholder receives the app name, and the popup is given the download URL.
		AndroidRateUsPopUp ratePopup = AndroidRateUsPopUp.Create(string.Format(LocalizeUILabel.Get("LABEL_RATEUS_TITLE", "UI_LABEL"), "Mini Monster Mania"), string.Format(LocalizeUILabel.Get("LABEL_RATEUS_MESSAGE", "UI_LABEL"), "Mini Monster Mania"), SystemConfig.URL_TO_DOWNLOAD_APP);
		ratePopup.OnComplete = OnRate;
	}
	
	void OnRate (AndroidDialogResult result)
	{
		// RATED stores true, REMIND and DECLINED store false, and any other result leaves the
		// stored value unchanged.
		if(result == AndroidDialogResult.RATED)
		{
			SystemConfig.SetStoredDataRated(true);
		}
		
		else if(result == AndroidDialogResult.REMIND || result == AndroidDialogResult.DECLINED)
		{
			SystemConfig.SetStoredDataRated(false);
		}
	}

	// Global , callable OK
	public void GameServiceSubmitScoreOnLeaderboard(int score)
	{
        // Silently dropped when signed out or when no leaderboard ID is set.
        if(this.IsLoggedIn == false)
        {
            return;
        }
        if(string.IsNullOrEmpty(this.LeaderBoardID))
        {
			return;
        }
		GooglePlayManager.instance.SubmitScoreById(this.LeaderBoardID, score);
    }
	
	// Global , callable OK
	public void GameServiceIncrementAchievement(string achievementID, float score)
	{
        if(this.IsLoggedIn == false)
        {
            return;
        }

		// The int cast truncates toward zero, so a score of 2.9 increments by 2 and 0.5 by 0.
		GooglePlayManager.instance.IncrementAchievementById(achievementID, (int)score);
	}

	public void GameServiceReportAchievement(string achievementID)
	{
		// Unlock and reveal follow the same rule: nothing is sent while signed out.
		if (this.IsLoggedIn == false)
        {
            return;
        }

		GooglePlayManager.instance.UnlockAchievementById(achievementID);
	}

	public void GameServiceRevealAchievement(string achievementID)
	{
		if (this.IsLoggedIn == false)
        {
            return;
        }
		
		GooglePlayManager.instance.RevealAchievementById(achievementID);
	}

	#endregion

	#region callbacks
    /// <summary>
    /// 구글용 로그인 결과 수신
    /// </summary>
    /// <param name="result"></param>
    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        // Every result overwrites IsLoggedIn and its saved copy, even one that arrives without a
        // login having been requested.
        this.IsLoggedIn = result.IsSuccess;

		PlayerPrefs.SetString(NAME_GAMESERVICE, IsLoggedIn.ToString());

		// Success calls LoginSuccess whatever the state; the state is not changed here, and with
		// the default callback it becomes LOGINED in GameServiceCallbackLoginSuccess.
		if (result.IsSuccess)
        {
			if(LoginSuccess != null)
				LoginSuccess();
		}
		else
		{
			// A failure calls LoginFailed only after two disconnect events have moved the state
			// from CLICK_LOGIN to LOGIN_DISCONNECT. With zero or one such event, the failure is
			// recorded only in IsLoggedIn.
			if(this.gameServiceState == STATE.LOGIN_DISCONNECT)
			{
				// 로그인 실패시
				if(LoginFailed != null)
					LoginFailed();
			}
		}

        this.isPauseState = false;
    }
    /// <summary>
    /// 초기 로그인에만 적용됨.
    /// </summary>
    /// <param name="e"></param>
    private void OnUserConnect(CEvent e)
    {
        // LOGIN_CONNECT is what OnUserConnectReceive checks before calling LoginSuccess.
        this.gameServiceState = STATE.LOGIN_CONNECT;
    }

    /// <summary>
    /// 로그인, 로그아웃시에 불림.
    /// </summary>
    /// <param name="e"></param>
    private void OnUserDisConnect(CEvent e)
    {
        // Other states are left as they are, so this counting only happens during a login attempt.
        if (this.gameServiceState == STATE.CLICK_LOGIN)
        {
            this.gameServiceState = STATE.FIRST_DISCONNECT;
        }
        else if (this.gameServiceState == STATE.FIRST_DISCONNECT)
        {
            this.gameServiceState = STATE.LOGIN_DISCONNECT;
        }
    }

    /// <summary>
    /// 로그아웃 처리
    /// </summary>
    /// <param name="e"></param>
    private void OnUserLogout(CEvent e)
    {
        // A user-requested logout runs the stored LogOut callback and saves the signed-out flag. A
        // disconnect while LOGINED goes through GameServiceCallbackLogOut, which also refreshes
        // the buttons, and any other state only clears isPauseState.
        if (this.gameServiceState == STATE.CLICK_LOGOUT)
        {
            if(LogOut != null)
                LogOut();

            this.IsLoggedIn = false;
			PlayerPrefs.SetString(NAME_GAMESERVICE, IsLoggedIn.ToString());
        }
        else if(this.gameServiceState == GameServiceManager.STATE.LOGINED)
        {
            GameServiceCallbackLogOut();
        }

        this.isPauseState = false;
    }

	private void OnScoreSubmitOnleaderboard(CEvent e)
	{
	}

	private void OnAchievement(CEvent e)
	{
		// Expects the event data to be a GooglePlayResult; only failures are logged.
		GooglePlayResult res = e.data as GooglePlayResult;

		if(res.isFailure) {
			ZENTATROLogger.Log("Achievement error : " + res.message, ZENTATROLogger.LEVEL.ERROR);
		}
	}
    #endregion
					
    private void OnUserConnectReceive(CEvent e)
    {
        // Expects the event data to be a GooglePlayConnectionResult.
        GooglePlayConnectionResult aRes = e.data as GooglePlayConnectionResult;
        IsLoggedIn = aRes.IsSuccess;
        ZENTATROLogger.Log("Result to connect GooglePlay. Succeed ? " + IsLoggedIn + "\nResultCode: " + aRes.code, ZENTATROLogger.LEVEL.WARNING);

        // Only the signed-out value is saved here; a success is saved by
        // GameServiceCallbackLoginSuccess.
        if (IsLoggedIn == false)
        {
            PlayerPrefs.SetString(GameServiceManager.NAME_GAMESERVICE, IsLoggedIn.ToString());
        }

		if(this.gameServiceState == STATE.LOGIN_CONNECT)
		{
			// 로그인 성공시
			if(LoginSuccess != null)
				LoginSuccess();
		}
		else if(this.gameServiceState == STATE.LOGIN_DISCONNECT)
		{
			// 로그인 실패시
			if(LoginFailed != null)
				LoginFailed();
		}

        // Whichever branch ran, the state ends at LOGING.
        this.gameServiceState = STATE.LOGING;
    }

    private void GameServiceCallbackLoginSuccess()
    {
        // Works through Singleton rather than this, so Start must have assigned it by the time the
        // connection result arrives.
        Singleton.gameServiceState = STATE.LOGINED;

		// Writes only a true flag; after a failed result, ActionConnectionResultReceived has
		// already saved false.
		if(Singleton.IsLoggedIn == true)
			PlayerPrefs.SetString(GameServiceManager.NAME_GAMESERVICE, Singleton.IsLoggedIn.ToString());
		
        UpdateGameServbiceButtons();
    }
    
    private void GameServiceCallbackLoginFail()
    {
		// Shows a localized notice, then forces the signed-out state and saves it before
		// refreshing the buttons.
		UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("96_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK","MESSAGEBOX"));

        IsLoggedIn = false;
		PlayerPrefs.SetString(GameServiceManager.NAME_GAMESERVICE, Singleton.IsLoggedIn.ToString());
        UpdateGameServbiceButtons();
    }
    private void GameServiceCallbackLogOut()
    {
        this.gameServiceState = STATE.LOGOUT;
        IsLoggedIn = false;
		PlayerPrefs.SetString(GameServiceManager.NAME_GAMESERVICE, Singleton.IsLoggedIn.ToString());
        UpdateGameServbiceButtons();
    }

    private void UpdateGameServbiceButtons()
    {
        // Requires UILoadingScreen.Singleton to exist whenever a login or logout callback runs.
        UILoadingScreen.Singleton.SetGameServiceButtons(Singleton.IsLoggedIn);
    }

	void OnGCMFailed() 
	{
		ZENTATROLogger.Log("GCM Registeration Failed :(", ZENTATROLogger.LEVEL.WARNING);
	}
	
	void OnGCMRecived() 
	{
		// The registration ID becomes the device token shared with the Apple push path and exposed
		// by DeviceTokenForPushNotification.
		this.myDeviceToken = GoogleCloudMessageService.instance.registrationId;
		ZENTATROLogger.Log("GCM Registration Succeeded", ZENTATROLogger.LEVEL.WARNING);
        // Sending waits in SendingGCMid until the network layer has finished loading.
        StartCoroutine(SendingGCMid());
	}
    
	void  OnGCMMessageLoaded() 
	{
        // Keeps only the most recent message, replacing any earlier one.
        this.LastMessage = GoogleCloudMessageService.instance.lastMessage;
	}
	#endregion
	

#region Push Notification
	#region attributes 'member variable'
	/// <summary>Push Notification용</summary>
	private string myDeviceToken = string.Empty;
	private string LastMessage = string.Empty;
	
	public string DeviceTokenForPushNotification 
	{
		get
		{
			return this.myDeviceToken;
		}
	}

	public string GetGcmLastMessage
	{
        get
        {
		    return this.LastMessage;
        }
	}

	void OnAPNTokenReived(CEvent e)
	{
		IOSNotificationDeviceToken res = e.data as IOSNotificationDeviceToken;
		// Overwrites any GCM token, since both push paths share myDeviceToken.
		this.myDeviceToken = res.tokenString;
        ZENTATROLogger.Log("Apple Push Notification toke received - TokenString: " + myDeviceToken, null, ZENTATROLogger.LEVEL.NORMAL, 1);

        // The listener removes itself, so only the first token received is handled.
        ISN_Singleton<IOSNotificationController>.instance.removeEventListener ("device_token_received", OnAPNTokenReived);

        // Sent right away only if the network layer has finished loading; this path does not try
        // again later.
        if (NetworkComm.Singleton.IsCompletedToLoad == true)
            ClientNetworkRequests.SET_SYSTEM_INFO(this, SystemConfig.StoredSettingPushNotification);
	}
    #endregion

    #region public_methods
    // 성공했을 때 응답.
    public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
    {
        // Result handlers for requests issued with this as the caller, such as SET_SYSTEM_INFO;
        // both only log the outcome.
        ZENTATROLogger.Log("Succeeded for " + funcID.ToString(), null, ZENTATROLogger.LEVEL.NORMAL, 1);
    }

    // 실패했을 때 응답.
    public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
    {
        ZENTATROLogger.Log("Failed for " + funcID.ToString() + " ResultCode: " + resultCode.ToString(), null, ZENTATROLogger.LEVEL.NORMAL, 1);
    }


    private IEnumerator SendingGCMid()
    {
        // Polls every 0.1 seconds with no limit until NetworkComm exists and reports loading
        // complete.
        while (NetworkComm.Singleton == null || NetworkComm.Singleton.IsCompletedToLoad == false)
            yield return new WaitForSeconds(0.1f);
			
		// Passes the stored push-notification setting; the reply comes back through
		// OnSuccessfulCall or OnFailedCall.
		ClientNetworkRequests.SET_SYSTEM_INFO(this, SystemConfig.StoredSettingPushNotification);
    }

    #endregion
	
	public static void ClearLocalNotificationMessages()
	{
		// Calls a static Java method by class and method name through the native plugin, so both
		// strings must match the Android side exactly.
		AN_ProxyPool.CallStatic ("com.androidnative.features.notifications.LocalNotificationReceiver", "ClearNotificationMessage");
	}
	
	public static void ClearPushNotificationMessages()
	{
		AN_ProxyPool.CallStatic ("com.androidnative.gcm.GcmIntentService", "ClearNoticationMessage");
	}

#endregion
}
