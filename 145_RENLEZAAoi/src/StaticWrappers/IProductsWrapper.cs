/*
 * Checks whether a device classifier is one of the given product identifiers.
 */
namespace RENLEZA.Aoi.StaticWrappers
{
	using FenveZa.Devices;

	public interface IProductsWrapper
	{
		bool IsOneOf(IClassifier classifier, int[] productIds);
	}
}
