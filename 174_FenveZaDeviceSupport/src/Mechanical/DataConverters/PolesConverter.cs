/*
 * Halves total poles to pole pairs with integer division, so 7 gives 3; doubling reverses it.
 */
namespace FenveZa.DeviceSupport.Mechanical.DataConverters
{
    internal class PolesConverter
    {
        internal static int ConvertToDevicePolesPairs(int value)
        {
            return value / 2;
        }

        internal static int? RevertPolePairsToTotalPoles(int? value)
        {
            return value * 2;
        }
    }
}
