// Stand-in for the Android native plugin's AndroidInAppPurchaseManager, written from the game's
// calls. Google Play billing can't be had here: setup succeeds, the product details are whatever
// the inventory holds (nothing, unless a test adds products), and every purchase answers unpaid.
// A purchase can be consumed only if the inventory holds it.
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public AndroidInventory inventory = new AndroidInventory();

    public void loadStore(string base64EncodedPublicKey)
    {
        dispatch("on_billing_setup_finished", new BillingResult(BillingResult.OK, "Setup successful."));
    }

    public void retrieveProducDetails()
    {
        dispatch("on_retrieve_produc_finished", new BillingResult(BillingResult.OK, "Inventory refresh done."));
    }

    public void purchase(string SKU, string developerPayload)
    {
        GooglePurchaseTemplate request = new GooglePurchaseTemplate();
        request.SKU = SKU;
        dispatch("on_product_purchased", new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Billing unavailable: no payment can be made here.", request));
    }

    public void consume(string SKU)
    {
        GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == SKU);
        if (owned == null)
        {
            GooglePurchaseTemplate request = new GooglePurchaseTemplate();
            request.SKU = SKU;
            dispatch("on_product_consumed", new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned.", request));
            return;
        }
        inventory.purchases.Remove(owned);
        dispatch("on_product_consumed", new BillingResult(BillingResult.OK, "Consumed.", owned));
    }
}
