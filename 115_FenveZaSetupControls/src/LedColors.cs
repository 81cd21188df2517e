/*
 * Shared LED colours: green and red for the two on states, gray for off.
 */
using System.Windows.Media;

namespace FenveZa.Setup.Controls
{
    public struct LedColors
    {
        public static Color LedColorOnPositive = Colors.Green;
        public static Color LedColorOnNegative = Colors.Red;
        public static Color LedColorOff = Colors.Gray;
    }
}
