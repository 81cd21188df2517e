/*
 * Converts a supply voltage between its string form and the drive index, whatever the device or
 * position interface. The enum value and the index are the same number.
 */
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.DataConverters;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.DataConverters
{
    internal class SupplyVoltageConverter : BaseDataConverter
    {
        /// <summary>
        /// This is used to match a supply voltage to its equivalent nv index in the UI and drives.
        /// </summary>
        private static readonly IDictionary<SupplyVoltage, int> HighPerformanceP1SupplyVoltage = new Dictionary<SupplyVoltage, int>
        {
            { SupplyVoltage.V5, 0 }, { SupplyVoltage.V8, 1 }, { SupplyVoltage.V15, 2 }
        };

        private enum SupplyVoltage
        {
            [Description("5V")]
            V5 = 0,

            [Description("8V")]
            V8 = 1,

            [Description("15V")]
            V15 = 2
        }

        private static SupplyVoltage SupplyVoltageFromString(string value)
        {
            // A bare number such as "15" becomes "V15" so it matches the member name; V5 is passed
            // as the fallback.
            if (int.TryParse(value, out _))
            {
                value = "V" + value;
            }

            return GetEnumFromString(value, SupplyVoltage.V5);
        }

        private static string StringFromSupplyVoltage(SupplyVoltage value)
        {
            return value.ToString();
        }

        internal static int? FromBaseStringToDeviceIndex(string value, IClassifier device, int positionInterface)
        {
            // device and positionInterface are not used here. Example: "8" maps to V8 and index 1.
            return HighPerformanceP1SupplyVoltage[SupplyVoltageFromString(value)];
        }

        internal static string FromDeviceToBaseString(int? value, IClassifier device, int positionInterface)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }

            // The direct cast gives the member name, so 2 returns "V15", while a number outside
            // 0–2 returns its digits.
            return StringFromSupplyVoltage((SupplyVoltage)value);
        }
    }
}
