// Stand-in for the Android native plugin's GooglePurchaseTemplate, written from the game's calls:
// one purchase as Google Play reports it.
public class GooglePurchaseTemplate
{
    public string SKU;
    public string token;
    public string originalJson;
    public string signature;
}
