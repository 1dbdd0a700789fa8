// Stand-in for the Facebook SDK's FB class, written from the game's calls. Facebook can't be
// reached here: Init succeeds at once, login signs in a local user (this machine's user name),
// and the Graph calls, dialogs and feed posts answer at once from that user, who has no friends.
using System;
using System.Collections.Generic;
using System.Text;
using Facebook;

public static class FB
{
    private const string LocalAppId = "local";

    private static int myLastPostId;

    public static string AppId { get; private set; } = string.Empty;
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = string.Empty;

    private static string UserName
    {
        get { return Environment.UserName; }
    }

    public static void Init(InitDelegate onInitComplete)
    {
        AppId = LocalAppId;
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    public static void Login(string scope, FacebookDelegate callback = null)
    {
        IsLoggedIn = true;
        UserId = UserName;
        Answer(callback, "{\"is_logged_in\":true,\"user_id\":" + Quote(UserId) + ",\"access_token\":" + Quote("local-" + UserId) + "}");
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = string.Empty;
    }

    /// <summary>
    /// Answers "/me", "/{user}/friends", "/{user}/taggable_friends" and posts of Open Graph
    /// actions and scores under "/{user}/...", for the logged-in user.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, null, "An active access token must be used to query information about the current user.");
            return;
        }
        string[] parts = query.Trim('/').Split('/');
        if (parts[0] != "me" && parts[0] != UserId)
        {
            Answer(callback, null, "Unsupported request: " + query);
            return;
        }
        if (parts.Length == 1 && method == HttpMethod.GET)
        {
            Answer(callback, "{\"id\":" + Quote(UserId) + ",\"name\":" + Quote(UserName) + ",\"first_name\":" + Quote(UserName)
                + ",\"last_name\":\"\",\"email\":" + Quote(UserName + "@localhost") + "}");
            return;
        }
        if (parts.Length == 2 && method == HttpMethod.GET && (parts[1] == "friends" || parts[1] == "taggable_friends"))
        {
            Answer(callback, "{\"data\":[]}");
            return;
        }
        if (parts.Length == 2 && method == HttpMethod.POST && parts[1] == "scores")
        {
            Answer(callback, "{\"success\":true}");
            return;
        }
        if (parts.Length == 2 && method == HttpMethod.POST && parts[1].Contains(":"))
        {
            Answer(callback, "{\"id\":" + Quote(NextPostId()) + "}");
            return;
        }
        Answer(callback, null, "Unsupported request: " + query);
    }

    /// <summary>The local user has no friends to pick, so the request dialog is cancelled.</summary>
    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
    {
        Answer(callback, "{\"cancelled\":true}");
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, null, "Not logged in.");
            return;
        }
        Answer(callback, "{\"post_id\":" + Quote(NextPostId()) + "}");
    }

    /// <summary>The game was not opened from a link, so there is no deep link.</summary>
    public static void GetDeepLink(FacebookDelegate callback)
    {
        Answer(callback, string.Empty);
    }

    private static void Answer(FacebookDelegate callback, string text, string error = null)
    {
        if (callback != null)
        {
            callback(new FBResult(text, error));
        }
    }

    private static string NextPostId()
    {
        myLastPostId++;
        return UserId + "_" + myLastPostId;
    }

    private static string Quote(string value)
    {
        StringBuilder builder = new StringBuilder("\"");
        foreach (char c in value)
        {
            if (c == '"' || c == '\\')
            {
                builder.Append('\\').Append(c);
            }
            else if (c < ' ')
            {
                builder.AppendFormat("\\u{0:x4}", (int)c);
            }
            else
            {
                builder.Append(c);
            }
        }
        return builder.Append('"').ToString();
    }
}
