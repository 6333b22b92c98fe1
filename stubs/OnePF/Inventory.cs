// Stand-in for the OpenIAB plugin (OnePF.Inventory, SkuDetails, Purchase): what a store answers
// about its products and the purchases the user owns.
using System.Collections.Generic;

namespace OnePF
{
    /// <summary>A product as the store describes it.</summary>
    public class SkuDetails
    {
        public SkuDetails(string sku, string title, string description, string price)
        {
            Sku = sku;
            Title = title;
            Description = description;
            Price = price;
        }

        public string Sku { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string Price { get; private set; }
    }

    /// <summary>A purchase of one product.</summary>
    public class Purchase
    {
        public Purchase(string sku) { Sku = sku; }

        public string Sku { get; private set; }
    }

    /// <summary>The answer to an inventory query: the products asked for and the purchases owned.</summary>
    public class Inventory
    {
        private readonly List<SkuDetails> m_skus;
        private readonly List<Purchase> m_purchases;

        public Inventory(IEnumerable<SkuDetails> skus, IEnumerable<Purchase> purchases)
        {
            m_skus = new List<SkuDetails>(skus);
            m_purchases = new List<Purchase>(purchases);
        }

        public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(m_skus); }

        public List<Purchase> GetAllPurchases() { return new List<Purchase>(m_purchases); }
    }
}
