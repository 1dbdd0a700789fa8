// Stand-in for the Android native plugin's billing inventory, written from the game's calls: the
// store's products and the purchases not yet consumed.
using System.Collections.Generic;

public class AndroidInventory
{
    public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
    public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
}
