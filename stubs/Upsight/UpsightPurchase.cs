// Stand-in for the Upsight SDK's UpsightPurchase, written from the game's calls: a purchase that
// Upsight content asks the game to make.
public class UpsightPurchase
{
    public string productIdentifier;

    public UpsightPurchase(string productIdentifier)
    {
        this.productIdentifier = productIdentifier;
    }
}
