// Stand-in for the NativeX SDK's NativeXHandler, written from the game's calls: the SDK's events.
using System;

public static class NativeXHandler
{
    public static event Action<bool> e_didSDKinitialize;
    public static event Action<NativeXRewardData> e_rewardTransferred;
    public static event Action<string> e_actionCompleted;

    internal static void RaiseSDKInitialized(bool success)
    {
        if (e_didSDKinitialize != null)
        {
            e_didSDKinitialize(success);
        }
    }
}
