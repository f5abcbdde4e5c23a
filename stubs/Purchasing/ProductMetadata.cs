// Stand-in for Unity Purchasing's ProductMetadata: the localized price text of a product.
namespace UnityEngine.Purchasing {
    public class ProductMetadata {
        public string localizedPriceString { get; }
    }
}
