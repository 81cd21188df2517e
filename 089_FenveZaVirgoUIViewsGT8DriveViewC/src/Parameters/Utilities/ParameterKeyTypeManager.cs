/*
 * Turns enum parameter keys into their integer value and into a ParameterNumber in MMMMNN format.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities
{
    using System;
    using FenveZa.Parameters;

    public static class ParameterKeyTypeManager
    {
        public static ParameterNumber GetParameterNumber(Enum parameterKey)
        {
            // Example: key value 12345 formats as "12-345", then becomes "12.345"; value 5 becomes
            // "00.005".
            return new ParameterNumber(GetParameterKeyAsInt(parameterKey).ToString("00-000").Replace("-", "."), ParameterNumberFormat.MMMMNN);
        }

        public static int GetParameterKeyAsInt(Enum parameterKey)
        {
            return Convert.ToInt32(parameterKey);
        }
    }
}
