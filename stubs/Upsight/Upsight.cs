// Stand-in for the Upsight SDK's Upsight class, written from the game's calls. No ad service can
// be reached here: opening the session answers that the request failed, and a content request
// finds no content, so nothing is displayed.
using System.Collections.Generic;

public static class Upsight
{
    public static void init(string appToken, string appSecret)
    {
        UpsightManager.RaiseOpenRequestFailed("No Upsight service can be reached.");
    }

    public static void sendContentRequest(string placementID, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions)
    {
    }
}
