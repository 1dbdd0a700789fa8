// Stand-in for the Upsight SDK's UpsightManager, written from the game's calls: the SDK's events.
using System;
using System.Collections.Generic;

public static class UpsightManager
{
    public static event Action<Dictionary<string, object>> openRequestSucceededEvent;
    public static event Action<string> openRequestFailedEvent;
    public static event Action<string> contentWillDisplayEvent;
    public static event Action<string, string> contentDismissedEvent;
    public static event Action<UpsightPurchase> makePurchaseEvent;

    internal static void RaiseOpenRequestFailed(string error)
    {
        if (openRequestFailedEvent != null)
        {
            openRequestFailedEvent(error);
        }
    }
}
