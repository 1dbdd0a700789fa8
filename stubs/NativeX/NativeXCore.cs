// Stand-in for the NativeX SDK's NativeXCore, written from the game's calls. The SDK starts up
// from its local configuration; no ad network can be reached, so no ad is ever fetched or shown
// and no reward is ever transferred.
public static class NativeXCore
{
    public static void initialization(NativeXAndroid android, NativeXiOS ios)
    {
        NativeXHandler.RaiseSDKInitialized(true);
    }

    public static void fetchAd(string placement)
    {
    }

    public static void showAd(string placement)
    {
    }
}
