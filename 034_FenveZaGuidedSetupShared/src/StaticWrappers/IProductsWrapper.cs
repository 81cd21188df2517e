/*
 * Checks whether a classifier is one of the given product identifiers.
 */
using FenveZa.Devices;

namespace FenveZa.GuidedSetup.Shared.StaticWrappers
{
    public interface IProductsWrapper
    {
        bool IsOneOf(IClassifier classifier, int[] productIds);
    }
}
