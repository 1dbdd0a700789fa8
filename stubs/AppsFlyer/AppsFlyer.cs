// Stand-in for the AppsFlyer SDK, written from the game's calls. It keeps the currency and writes
// each tracked event to the log instead of sending it.
using UnityEngine;

public static class AppsFlyer
{
    private static string myCurrencyCode;

    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setCurrencyCode(string currencyCode)
    {
        myCurrencyCode = currencyCode;
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer: app launch");
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Debug.Log("AppsFlyer: " + eventName + " = " + eventValue + " " + myCurrencyCode);
    }
}
