/*
 * Wraps the legacy Facebook SDK's static FB calls for a Unity component: init, login with a fixed
 * permission set, logout, friend queries, app requests, feed posts, Open Graph style actions and
 * score posts. Login, logout, friend-query and request calls return silently unless FB.AppId is
 * set, and info, post, action and score calls return silently unless the user is logged in, so no
 * callback fires when a guard fails. Replies go to the overridable Callback* handlers or to a
 * delegate the caller passes in. CallbackMyInfo stores the user name that the feed posts format
 * into their texts, so GetMyInfo must complete before posting for the name to appear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Facebook;

public class FacebookComm : MonoBehaviour
{
	public delegate void myFBCallback ();

	public enum POSTKIND
	{
		HENCH,
		LEVELUP,
	}

	public enum ACHIEVEMENTKIND
	{
		STAGE,
		MONSTER,
		LEVEL
	}

	public delegate void CallBackFacebookLogout ();

	/// <summary>
	/// Set by the myFBCallback overload of CallFaceBookLogin.
	/// </summary>
	protected myFBCallback loginCallback;
	/// <summary>
	/// Set by the myFBCallback overload of CallFacebookFindFriendAppUser; the other two overloads
	/// reset it to null.
	/// </summary>
	protected myFBCallback findAppUserCallback;

	public bool IsLoggedIn {
		get{ return FB.IsLoggedIn; }
	}

	/// <summary>
	/// Treats the SDK as initialised once FB.AppId is non-empty.
	/// </summary>
	public bool IsInited {
		get{ return !string.IsNullOrEmpty (FB.AppId); }
	}

	protected List<string> myFacebookAppUserList = new List<string> ();

	//Invite
	public Dictionary <string , string > myInviteFacebookDataDictionary;
	/// <summary>
	/// Stays empty until CallbackMyInfo succeeds, so posts made earlier fill its placeholders with
	/// an empty string.
	/// </summary>
	protected string UserName = string.Empty;
	/// <summary>
	/// Title and message are passed to FB.AppRequest by both request overloads.
	/// </summary>
	string FriendSelectorTitle = string.Empty;
	string FriendSeletorMessage = "Welcome M3";
	/// <summary>
	/// Filled by GetDeppLink when the SDK returns deep-link text.
	/// </summary>
	protected string deepLink = string.Empty;

	public List<string> FacebookAppUserList {
		get {
			return myFacebookAppUserList;
		}
	}

	public string GetUserName {
		get {
			return UserName;
		}
	}

	protected CallBackFacebookLogout LogoutCallback;

	protected virtual void Start ()
	{
	}

	protected virtual void Destroy ()
	{
	}

	public void CallFaceBookInit (Facebook.InitDelegate callback)
	{
		FB.Init (callback); //Legacy code
	}

	/// <summary>
	/// Asks for friend, publishing and email permissions and routes the result to the overridable
	/// CallbackLogin.
	/// </summary>
	public virtual void CallFaceBookLogin (myFBCallback callback = null)
	{
		if (!IsInited) {
			return;
		}
		loginCallback = callback;
		string scopes = "user_friends,publish_actions,email";
		FB.Login (scopes, CallbackLogin); //Legacy code
	}

	/// <summary>
	/// Same permission request, but the SDK calls the given delegate instead of CallbackLogin, and
	/// loginCallback is left unchanged.
	/// </summary>
	public void CallFaceBookLogin(FacebookDelegate callback= null)
	{
		if (!IsInited)
		{
			return;
		}
		string scopes = "user_friends,publish_actions,email";
		FB.Login(scopes, callback); //Legacy code
	}

	public void CallFacebookLogout (CallBackFacebookLogout callback)
	{
		if (!IsInited) {
			return;
		}
		FB.Logout ();
		// Stored before the coroutine starts because StartCoroutine runs its first step at once:
		// if FB.IsLoggedIn is already false, the callback is invoked within this call.
		LogoutCallback = callback;
		StartCoroutine (CheckFacebookLogout ());
	}

	/// <summary>
	/// Polls every 0.1 s until the SDK reports logged out. It runs on this MonoBehaviour, so it
	/// stops if the component's GameObject is destroyed or deactivated first.
	/// </summary>
	IEnumerator CheckFacebookLogout ()
	{
		while (FB.IsLoggedIn) {
			yield return new WaitForSeconds (0.1f);
		}
		LogoutCallback ();
	}

	public void CallFacebookFindFriendAppUser (myFBCallback callback)
	{
		if (!IsInited) {
			return;
		}
		// The Graph path comes from the current FB.UserId; for user 123 it is /123/friends.
		string urlbase = "/" + FB.UserId + "/friends";
		findAppUserCallback = callback;
		FB.API (urlbase, Facebook.HttpMethod.GET, CallbackFindAppUser);//Legacy code
	}

	public void CallFacebookFindFriendAppUser ()
	{
		if (!IsInited) {
			return;
		}
		string urlbase = "/" + FB.UserId + "/friends";
		findAppUserCallback = null;
		FB.API (urlbase, Facebook.HttpMethod.GET, CallbackFindAppUser);//Legacy code
	}

	/// <summary>
	/// The caller's delegate goes straight to FB.API, so CallbackFindAppUser is bypassed.
	/// </summary>
	public void CallFacebookFindFriendAppUser (FacebookDelegate callback)
	{
		if (!IsInited) {
			return;
		}
		string urlbase = "/" + FB.UserId + "/friends";
		findAppUserCallback = null;
		FB.API (urlbase, Facebook.HttpMethod.GET, callback);//Legacy code
	}

	public void CallFacebookFindFriendAppNonUser ()
	{
		if (!IsInited) {
			return;
		}
		string urlbase = "/" + FB.UserId + "/taggable_friends";
		FB.API (urlbase, Facebook.HttpMethod.GET, CallbackNonAppFriendList);//Legacy code
	}

	public void CallFacebookRequestToFriends ()
	{
		if (!IsInited) {
			return;
		}
		// Only the message, title and callback are supplied; every other argument is null.
		FB.AppRequest (FriendSeletorMessage, null, null, null, null, null, FriendSelectorTitle, CallbackRequestFriend); //Legacy code
	}

	public void CallFacebookRequestToFriends (FacebookDelegate callback)
	{
		if (!IsInited) {
			return;
		}
		FB.AppRequest (FriendSeletorMessage, null, null, null, null, null, FriendSelectorTitle, callback); //Legacy code
	}

	/// <summary>
	/// Guarded by login rather than init; the reply goes to CallbackMyInfo, which stores the name.
	/// </summary>
	public void GetMyInfo ()
	{
		if (!IsLoggedIn) {
			return;
		}
		string query = "/me";
		FB.API (query, Facebook.HttpMethod.GET, CallbackMyInfo);//Legacy code
	}

	public void CallFacebookPost (string henchName)
	{
		if (!IsLoggedIn) {
			return;
		}
		// The link-name template gets UserName as {0} and henchName as {1}; the other three labels
		// are used unformatted in this overload.
		string linkName = string.Format (LocalizeUILabel.Get ("FB_FEED_LINKNAME", "FACEBOOK"), UserName, henchName);
		string captionStr = LocalizeUILabel.Get ("FB_FEED_CAPTION", "FACEBOOK");
		string linkDesc = LocalizeUILabel.Get ("FB_FEED_LINKDESCRIPTION", "FACEBOOK");
		string actionName = LocalizeUILabel.Get ("FB_FEED_ACTIONNAME", "FACEBOOK");
		FB.Feed (
			toId: string.Empty,
			link: "http://www.facebook.com/puzzlehench",
			linkName: linkName,
			linkCaption: captionStr,
			linkDescription: linkDesc,
			picture: string.Empty,
			mediaSource: string.Empty,
			actionName: actionName,
			actionLink: "http://www.facebook.com/puzzlehench",
			reference: string.Empty,
			properties: null,
			callback: CallbackPost
		);//Legacy code
	}

	/// <summary>
	/// Chooses the label set by kind and formats UserName (and contents for the link name) into
	/// each template. A kind outside both branches leaves all four texts empty and still posts.
	/// </summary>
	public void CallFacebookPost (POSTKIND kind, string contents, FacebookDelegate callback)
	{
		if (!IsLoggedIn) {
			return;
		}
		string linkName = string.Empty;
		string captionStr = string.Empty;
		string linkDesc = string.Empty;
		string actionName = string.Empty;

		if (kind == POSTKIND.HENCH) {
			linkName = string.Format (LocalizeUILabel.Get ("FB_FEED_LINKNAME", "FACEBOOK"), UserName, contents);
			captionStr = string.Format (LocalizeUILabel.Get ("FB_FEED_CAPTION", "FACEBOOK"), UserName);
			linkDesc = string.Format (LocalizeUILabel.Get ("FB_FEED_LINKDESCRIPTION", "FACEBOOK"), UserName);
			actionName = LocalizeUILabel.Get ("FB_FEED_ACTIONNAME", "FACEBOOK");
		} else if (kind == POSTKIND.LEVELUP) {
			linkName = string.Format (LocalizeUILabel.Get ("FB_FEED_LEVELUP_LINKNAME", "FACEBOOK"), UserName, contents);
			captionStr = string.Format (LocalizeUILabel.Get ("FB_FEED_LEVELUP_CAPTION", "FACEBOOK"), UserName);
			linkDesc = string.Format (LocalizeUILabel.Get ("FB_FEED_LEVELUP_LINKDESCRIPTION", "FACEBOOK"), UserName);
			actionName = LocalizeUILabel.Get ("FB_FEED_LEVELUP_ACTIONNAME", "FACEBOOK");
		}
		Debug.Log (" Facebook Post : " + linkName + "," + captionStr + "," + linkDesc + "," + actionName);
		// Unlike the single-argument overload, this links to the configured download URL and icon
		// image and hands the result to the caller's delegate.
		FB.Feed (
			toId: string.Empty,
			link: SystemConfig.URL_TO_DOWNLOAD_APP,
			linkName: linkName,
			linkCaption: captionStr,
			linkDescription: linkDesc,
			picture: SystemConfig.URL_IMAGERESOURCE + "gameIcon.png",
			mediaSource: string.Empty,
			actionName: string.Empty,
			actionLink: string.Empty,
			reference: string.Empty,
			properties: null,
			callback: callback
		);//Legacy code
	}

	/// <summary>
	/// Posts an action to the user's puzzlehench path with one object parameter, an achievement
	/// page addressed by id and lowercased language. For example, STAGE for user 123 posts to
	/// /123/puzzlehench:complete with key stage.
	/// </summary>
	public void CallFacebookAchievement (ACHIEVEMENTKIND kind, string id , LanguageCode language, FacebookDelegate callback = null)
	{
		if (!IsLoggedIn) {
			return;
		}
		Dictionary <string , string > achiData = new Dictionary<string, string> ();
		string url = string.Format ("/{0}/puzzlehench", FB.UserId);

		string achiUri = string.Format("http://achievements.example/achievement/m3.php?id={0}&lang={1}" ,id , language.ToString().ToLower());
		// Each kind maps to one action suffix and one parameter key: LEVEL to gain and level,
		// MONSTER to create and monster, STAGE to complete and stage.
		if (kind == ACHIEVEMENTKIND.LEVEL) {
			url = string.Format ("{0}:gain", url);
			achiData ["level"] = achiUri;
		} else if (kind == ACHIEVEMENTKIND.MONSTER) {
			url = string.Format ("{0}:create", url);
			achiData ["monster"] = achiUri;
		} else if (kind == ACHIEVEMENTKIND.STAGE) {
			url = string.Format ("{0}:complete", url);
			achiData ["stage"] = achiUri;
		}

		FB.API (url, Facebook.HttpMethod.POST , callback, achiData);//Legacy code	
	}

	/// <summary>
	/// Sends the score as a decimal string under the key score; for example, 1500 is posted as
	/// score=1500.
	/// </summary>
	public void CallFacebookScore (int score, FacebookDelegate callback)
	{
		if (!IsLoggedIn) {
			return;
		}
		Dictionary <string , string > achiData = new Dictionary<string, string> ();
		string url = string.Format ("{0}/scores", FB.UserId);
		achiData ["score"] = score.ToString ();

		FB.API (url, Facebook.HttpMethod.POST, callback, achiData);//Legacy code	
	}

	/// <summary>
	/// Logs and stops on an SDK error. Otherwise it parses the text as JSON and reads the boolean
	/// is_logged_in, logging when it is false.
	/// </summary>
	public virtual void CallbackLogin (FBResult result)
	{
		if (!string.IsNullOrEmpty (result.Error)) {
			Debug.Log ("Facebook failed login. ErrorCode: " + result.Error);			
			return;
		}
		JsonData jsonData = JsonMapper.ToObject <JsonData> (result.Text);

		if (!(bool)jsonData ["is_logged_in"]) {
			Debug.Log ("Facebook failed login");
			return;
		}
	}

	public virtual void CallbackFindAppUser (FBResult result)
	{
		if (!string.IsNullOrEmpty (result.Error)) {
			Debug.Log ("Error Find App user in facebook " + result.Error);
			return;
		}
	}

	public virtual void CallbackNonAppFriendList (FBResult result)
	{
		if (!string.IsNullOrEmpty (result.Error)) {
			Debug.Log ("Error NonApp FriendList  : " + result.Error);
			return;
		}
	}

	public virtual void CallbackRequestFriend (FBResult result)
	{
		if (!string.IsNullOrEmpty (result.Error)) {
			Debug.Log ("Error RequestFriend : " + result.Error);
			return;
		}
		// A reply without an error is still scanned for network-failure markers, and a
		// confirmation box asks the user to check the network.
		if (result.Text.Contains ("ERR_NAME_NOT_RESOLVED") ||
			result.Text.Contains ("ERR_ADDRESS_UNREACHABLE")
		) {
			UIWindow.ShowConfirmMessagebox ("Please check network", null, "Confirmation", "Ok");
			return;
		}
	}

	public virtual void CallbackPost (FBResult result)
	{
		if (!string.IsNullOrEmpty (result.Error)) {
			Debug.Log ("Error Facebook Posting");
			return;
		}
	}

	/// <summary>
	/// On error UserName keeps its previous value.
	/// </summary>
	public virtual void CallbackMyInfo (FBResult result)
	{
		if (string.IsNullOrEmpty (result.Error)) {
			JsonData jsonData = JsonMapper.ToObject <JsonData> (result.Text);
			UserName = (string)jsonData ["name"];
		}
	}

	/// <summary>
	/// Not guarded by IsInited. deepLink keeps its old value when the reply text is null.
	/// </summary>
	public void GetDeppLink ()
	{
		FB.GetDeepLink (delegate(FBResult response) {
			
			if (response.Text != null) {
				deepLink = response.Text;
			}
		});															//Legacy code
	}
}
