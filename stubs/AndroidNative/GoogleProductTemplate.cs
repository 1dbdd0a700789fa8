// Stand-in for the Android native plugin's product template, written from the game's calls: one
// product of the store with its localised price.
public class GoogleProductTemplate
{
    public string SKU;
    public string price;
    public string priceCurrencyCode;
}
