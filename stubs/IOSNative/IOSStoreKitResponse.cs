// Stand-in for the iOS native plugin's IOSStoreKitResponse, written from the game's calls: the
// answer of a StoreKit transaction.
public class IOSStoreKitResponse
{
    public string productIdentifier;
    public string error;

    public IOSStoreKitResponse(string productIdentifier, string error)
    {
        this.productIdentifier = productIdentifier;
        this.error = error;
    }
}
