// Stand-in for the Android native plugin's BillingResult, written from the game's calls: the
// answer of a billing request, with the Google Play billing response code (0 is OK).
public class BillingResult
{
    public const int OK = 0;
    public const int BILLING_UNAVAILABLE = 3;
    public const int ITEM_NOT_OWNED = 8;

    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess
    {
        get { return response == OK; }
    }

    public bool isFailure
    {
        get { return !isSuccess; }
    }
}
