// Stand-in for Unity IAP (UnityEngine.Purchasing): the store's products and their localized metadata.
// Nothing is ever paid: a product has no receipt unless a test's own call gives it one.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        public Product(ProductMetadata metadata)
        {
            this.metadata = metadata;
        }

        public ProductMetadata metadata { get; private set; }
    }
}
