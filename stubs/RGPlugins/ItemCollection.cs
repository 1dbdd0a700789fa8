// Stand-in for the RG plugin's pricing-tool ItemCollection, written from the game's calls: the
// priced items by product id.
using System.Collections.Generic;

namespace RGPlugins.PricingTool
{
    public class ItemCollection
    {
        private readonly Dictionary<string, Item> myItems = new Dictionary<string, Item>();

        public int Count
        {
            get { return myItems.Count; }
        }

        /// <summary>The item priced for this product, or null.</summary>
        public Item GetItem(string productId)
        {
            Item item;
            return myItems.TryGetValue(productId, out item) ? item : null;
        }

        public void Clear()
        {
            myItems.Clear();
        }
    }
}
