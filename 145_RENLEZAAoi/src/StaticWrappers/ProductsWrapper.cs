/*
 * Forwards the product-id check to the static Products.IsOneOf so that callers can reach it
 * through IProductsWrapper.
 */
namespace RENLEZA.Aoi.StaticWrappers
{
    using FenveZa.Devices;

    public sealed class ProductsWrapper : IProductsWrapper
    {
        public bool IsOneOf(IClassifier classifier, int[] productIds)
        {
            return Products.IsOneOf(classifier, productIds);
        }
    }
}
