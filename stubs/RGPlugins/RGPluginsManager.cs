// Stand-in for the RG plugin's RGPluginsManager, written from the game's calls. No receipt
// service can be reached here, so a receipt is never found authentic.
namespace RGPlugins
{
    public static class RGPluginsManager
    {
        public static bool IsReceiptAuthentic(string packageName, string productId, string purchaseToken, int timeoutSeconds)
        {
            return false;
        }
    }
}
