/*
 * Keeps a single persistent object that runs the Facebook sign-in and then links that account to
 * the game server. CallFaceBookLogin sets a busy flag and opens a network block. CallbackLogin
 * records the Facebook user id and decides whether a server relogin is needed. CallbackFindAppUser
 * collects friend ids and either calls ClientNetwork.LOGIN, whose outcome comes back through
 * OnSuccessfulCall or OnFailedCall, or finishes directly. The busy flag and block stay set across
 * these callbacks until one of the finishing or failure paths clears them.
 */
using JaltaTo;
using System;

public class M3FacebookComm : FacebookComm, NetworkCaller
{
	/// <summary>
	/// Set in CallbackLogin and read in CallbackFindAppUser to choose between a server LOGIN and a
	/// local finish.
	/// </summary>
	private bool myNeedToLogin;

	/// <summary>
	/// Guards against a second login starting while one is in progress; cleared on the error and
	/// finishing paths.
	/// </summary>
	private bool myIsWaitingNetwork;

	public NetworkComm.OtherAccountInfo fbAccountInfo;

	/// <summary>
	/// Assigned in Start by the first instance to run and reset to null in Destroy.
	/// </summary>
	private static M3FacebookComm mySingleton = null;

	public static new M3FacebookComm Singleton
	{
		get
		{
			return M3FacebookComm.mySingleton;
		}
	}

	protected override void Start()
	{
		// A later duplicate destroys its own GameObject and returns before touching the list or
		// registering itself, so the first instance stays the one held in mySingleton.
		if (M3FacebookComm.Singleton != null && M3FacebookComm.Singleton != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (this.myFacebookAppUserList == null)
		{
			this.myFacebookAppUserList = new System.Collections.Generic.List<string>();
		}
		this.UserName = SystemConfig.StoredUserNameSocialPlatform;
		M3FacebookComm.mySingleton = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public override void CallFaceBookLogin(FacebookComm.myFBCallback callback = null)
	{
		// A repeated tap while waiting is ignored rather than opening a second network block.
		if (this.myIsWaitingNetwork)
		{
			return;
		}
		this.myIsWaitingNetwork = true;
		UIWindow.OpenNetworkBlock();
		base.CallFaceBookLogin(callback);
	}

	protected override void Destroy()
	{
		M3FacebookComm.mySingleton = null;
	}

	public override void CallbackLogin(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			this.myIsWaitingNetwork = false;
			UIWindow.CloseNetworkBlock();
			ZENTATROLogger.Log("Facebook failed login. ErrorCode: " + result.Error, ZENTATROLogger.LEVEL.ERROR);
			UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("21_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			return;
		}
		// The response is expected to carry "is_logged_in" and "user_id" fields.
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject<LitJson.JsonData>(result.Text);
		if (!(bool)jsonData["is_logged_in"])
		{
			this.myIsWaitingNetwork = false;
			UIWindow.CloseNetworkBlock();
			ZENTATROLogger.Log("Facebook failed login", ZENTATROLogger.LEVEL.ERROR);
			UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("21_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			return;
		}
		this.myNeedToLogin = false;
		// Relogin with the game server whenever the stored binding is Google, empty, or a different
		// Facebook user; only an unchanged Facebook user id skips it.
		if (SystemConfig.StoredServicePlatform == ServicePlatform.GOOGLE || string.IsNullOrEmpty(SystemConfig.StoredServicePlatformID))
		{
			this.myNeedToLogin = true;
		}
		else if (SystemConfig.StoredServicePlatform == ServicePlatform.FACEBOOK && !SystemConfig.StoredServicePlatformID.Equals((string)jsonData["user_id"]))
		{
			this.myNeedToLogin = true;
		}
		else if (SystemConfig.StoredServicePlatform != ServicePlatform.FACEBOOK)
		{
			this.myNeedToLogin = true;
		}
		// Runs only after the comparison above, because it overwrites the stored id the comparison
		// reads. For example, a stored Facebook id "A" and a new user_id "A" keep myNeedToLogin
		// false, while "B" sets it true.
		SystemConfig.StoredServicePlatformID = (string)jsonData["user_id"];
		SystemConfig.StoredServicePlatform = ServicePlatform.FACEBOOK;
		// Mirrors the base login state into NetworkComm so other code can see the platform
		// connection.
		NetworkComm.Singleton.IsConnectedToServicePlatform = base.IsLoggedIn;
		this.GetMyInfo();
		this.GetDeppLink();
		if (this.loginCallback != null)
		{
			this.loginCallback();
		}
		ClientNetwork.GET_NOTIFICATION(this);
	}

	public override void CallbackFindAppUser(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			this.myIsWaitingNetwork = false;
			UIWindow.CloseNetworkBlock();
			UnityEngine.Debug.Log("Error Find App user in Facebook" + result.Error);
			return;
		}
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(result.Text);
		// Each id in the "data" array is appended to the existing list, which this method does not
		// clear.
		for (int i = 0; i < jsonData["data"].Count; i++)
		{
			string value = (string)jsonData["data"][i]["id"];
			this.myFacebookAppUserList.Add(value);
		}
		// The server is given the player id, the platform binding just stored by CallbackLogin,
		// and the friend ids; its reply arrives through OnSuccessfulCall or OnFailedCall on this
		// object.
		if (this.myNeedToLogin)
		{
			ClientNetwork.LOGIN(this, UserDataTable.Singleton.Player.ID, SystemConfig.StoredServicePlatformID, SystemConfig.StoredServicePlatform, this.myFacebookAppUserList.ToArray());
		}
		else
		{
			// No relogin is needed, so the flow finishes here and the friend ids are stored
			// locally.
			this.myIsWaitingNetwork = false;
			UIWindow.CloseNetworkBlock();
			UserDataTable.Singleton.Player.ServicePlatformFriendID = this.myFacebookAppUserList.ToArray();
		}
		if (this.findAppUserCallback != null)
		{
			this.findAppUserCallback();
		}
	}

	public override void CallbackNonAppFriendList(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			UnityEngine.Debug.Log("Error NonApp FriendList  : " + result.Error);
			return;
		}
		if (this.myInviteFacebookDataDictionary == null)
		{
			this.myInviteFacebookDataDictionary = new System.Collections.Generic.Dictionary<string, string>();
		}
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(result.Text);
		// Entries are keyed by display name, so two friends with the same name leave only the last
		// picture URL.
		for (int i = 0; i < jsonData["data"].Count; i++)
		{
			string key = (string)jsonData["data"][i]["name"];
			string value = (string)jsonData["data"][i]["picture"]["data"]["url"];
			this.myInviteFacebookDataDictionary[key] = value;
		}
	}

	public override void CallbackRequestFriend(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			UnityEngine.Debug.Log("Error RequestFriend : " + result.Error);
			return;
		}
		// Network failures can appear inside the response text rather than in Error, so the text
		// is checked for these browser error codes.
		if (result.Text.Contains("ERR_NAME_NOT_RESOLVED") || result.Text.Contains("ERR_ADDRESS_UNREACHABLE"))
		{
			UIWindow.ShowConfirmMessagebox("Please check network", null, "Confirmation", "Ok");
			return;
		}
		UnityEngine.Debug.Log("Request Result : " + result.Text);
	}

	public override void CallbackPost(FBResult result)
	{
		base.CallbackPost(result);
	}

	public override void CallbackMyInfo(FBResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject<LitJson.JsonData>(result.Text);
			// Each field is detected by searching the raw response text; a field whose key does
			// not appear anywhere in that text becomes an empty string.
			bool hasName = result.Text.Contains("name");
			bool hasID = result.Text.Contains("id");
			bool hasFirstName = result.Text.Contains("first_name");
			bool hasLastName = result.Text.Contains("last_name");
			bool hasEmail = result.Text.Contains("email");
			this.UserName = ((!hasName) ? string.Empty : ((string)jsonData["name"]));
			SystemConfig.StoredUserNameSocialPlatform = this.UserName;
			AnalyticsManager.Singleton.TrackEventForReliance("Main_Screen", new string[]
			{
				"Start"
			}, AnalyticsManager.RGACURRENCY.NONE, null, null);
			string id = (!hasID) ? string.Empty : ((string)jsonData["id"]);
			string firstName = (!hasFirstName) ? string.Empty : ((string)jsonData["first_name"]);
			string lastName = (!hasLastName) ? string.Empty : ((string)jsonData["last_name"]);
			string email = (!hasEmail) ? string.Empty : ((string)jsonData["email"]);
			AnalyticsManager.Singleton.TrackEventForReliance("FB_Id", new string[]
			{
				id,
				firstName,
				lastName,
				email
			}, AnalyticsManager.RGACURRENCY.NONE, null, null);
		}
	}

	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		UIWindow.CloseNetworkBlock();
		this.myIsWaitingNetwork = false;
		// Only the login call is handled; results for any other function id are ignored apart from
		// closing the block.
		if (funcID == FUNC_ID.FN_ID_LOGIN_USER)
		{
			// A non-null param means the server answered with account info to link, so it is
			// stored in fbAccountInfo and the link-data notice opens. Any other param type is
			// logged and dropped.
			if (param != null)
			{
				ZENTATROLogger.Log("Starting the conversion process", null, ZENTATROLogger.LEVEL.NORMAL, 1);
				if (param.GetType() != typeof(NetworkComm.OtherAccountInfo))
				{
					ZENTATROLogger.Log("Getting other than OtherAccountInfo. Passed param type is " + param.GetType().ToString(), ZENTATROLogger.LEVEL.ERROR);
					return;
				}
				UIWindow uIWindowWithName = UIWindow.GetUIWindowWithName("UINoticeLinkData");
				this.fbAccountInfo = (NetworkComm.OtherAccountInfo)param;
				uIWindowWithName.Open(false);
			}
			else
			{
				ZENTATROLogger.Log("Starting the name setting process", null, ZENTATROLogger.LEVEL.NORMAL, 1);
				// The nickname window opens only when no user name has been stored yet.
				if (string.IsNullOrEmpty(SystemConfig.StoredUserName))
				{
					UIWindow.GetUIWindowWithName("UINoticeNicknameInput").Open(true);
				}
				UserDataTable.Singleton.Player.ServicePlatformFriendID = M3FacebookComm.Singleton.FacebookAppUserList.ToArray();
			}
		}
	}

	public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		if (funcID == FUNC_ID.FN_ID_LOGIN_USER)
		{
			this.myIsWaitingNetwork = false;
			UIWindow.CloseNetworkBlock();
			// A FAIL_NOTEXISTED_ID result shows a message filled with the player id and the
			// numeric function id. Other login failure codes only close the block and clear the
			// flag.
			if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
			{
				string text = string.Format(LocalizeUILabel.Get("23_DESCRIPTION", "MESSAGEBOX"), UserDataTable.Singleton.Player.ID, (int)funcID);
				UIWindow.ShowConfirmMessagebox(text, new UIMessagebox.OnMessageboxButtonClicked(NetworkComm.Singleton.OnErrorCantProcess), LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}
}
