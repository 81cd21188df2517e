/*
 * Static read-only values shared for a motor poles unit: an id number, a zero label and a symbol.
 */
namespace FenveZa.Common.WPFUserControls
{
    public static class GlobalConstants
    {
        public static readonly int MotorPolesUnitId = 58;

        public static readonly string MotorPolesZeroLabel = "Automatic";
        public static readonly string MotorPolesUnitSymbol = "Poles";
    }
}
