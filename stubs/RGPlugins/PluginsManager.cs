// Stand-in for the RG plugin's PluginsManager, written from the game's calls: analytics and the
// remote pricing tool. Analytics events are written to the log instead of being sent; the
// pricing service can't be reached, so once started the pricing tool holds no items.
using RGPlugins.PricingTool;
using UnityEngine;

namespace RGPlugins
{
    public static class PluginsManager
    {
        private static bool myAnalyticsStarted;
        private static ItemCollection myPricingItems;

        public static void InitializeRGAnalytics()
        {
            myAnalyticsStarted = true;
        }

        public static void InitializeRGPricingTool()
        {
            if (myPricingItems == null)
            {
                myPricingItems = new ItemCollection();
            }
        }

        /// <summary>The pricing tool's items, or null before it is started.</summary>
        public static ItemCollection GetAllPricingToolItems()
        {
            return myPricingItems;
        }

        public static void SendAnalyticsEvent(string eventName, string subEvent, string currency = null, string currencyValue = null, string accountBalance = null)
        {
            if (!myAnalyticsStarted)
            {
                return;
            }
            Debug.Log("RG analytics: " + eventName + " [" + subEvent + "]" + (currency == null ? string.Empty : " currency " + currency + " value " + currencyValue + " balance " + accountBalance));
        }
    }
}
