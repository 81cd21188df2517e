/*
 * Halves a total pole count to pole pairs, and doubles pairs back to total poles.
 */
namespace FenveZa.ExtendedMotorDatabase.DataConverters
{
    internal class PolesConverter
    {
        private const int NumberOfPolePairs = 2;

        internal static int ConvertToDevicePolesPairs(int value)
        {
            // Integer division drops the remainder, so 5 gives 2.
            return value / NumberOfPolePairs;
        }

        internal static int? RevertPolePairsToTotalPoles(int? value)
        {
            return value * NumberOfPolePairs;
        }
    }
}
