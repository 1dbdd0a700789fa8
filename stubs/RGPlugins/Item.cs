// Stand-in for the RG plugin's pricing-tool Item, written from the game's calls: how the remote
// pricing tool sets one product's kind, quantity, prices and sale flags.
namespace RGPlugins.PricingTool
{
    public class Item
    {
        public string Category;
        public int Quantity;
        public float Price1;
        public float Price2;
        public float Price3;
        public bool IsOnSale;
        public bool IsNewItem;
        public bool IsHotSelling;
        public bool IsOnDiscount;
        public int Discount;
        public int Order;

        public override string ToString()
        {
            return string.Format("{0} x{1} prices {2}/{3}/{4} onSale {5} new {6} hot {7} discount {8} ({9}%) order {10}",
                Category, Quantity, Price1, Price2, Price3, IsOnSale, IsNewItem, IsHotSelling, IsOnDiscount, Discount, Order);
        }
    }
}
