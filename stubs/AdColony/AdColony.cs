// Stand-in for the AdColony SDK, written from the game's calls. No ad network can be reached
// here: no video is ever available, and showing one answers at once
// that nothing was shown and nothing was earned.
using System;

public static class AdColony
{
    public static Action<bool> OnVideoFinished;
    public static Action<bool, string, int> OnV4VCResult;

    public static void SetCustomID(string customID)
    {
    }

    public static void Configure(string appVersion, string appID, params string[] zoneIDs)
    {
    }

    public static bool IsV4VCAvailable(string zoneID)
    {
        return false;
    }

    public static void ShowV4VC(bool popup, string zoneID)
    {
        if (OnVideoFinished != null)
        {
            OnVideoFinished(false);
        }
        if (OnV4VCResult != null)
        {
            OnV4VCResult(false, string.Empty, 0);
        }
    }
}
