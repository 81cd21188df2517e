/*
 * Converts supply voltage between text and a device index. The result depends on the value alone,
 * so every device gets the same table.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Common.Extensions;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Mechanical.DataConverters
{
    internal class SupplyVoltageDataConverter : DataConverterBase
    {
        private enum SupplyVoltage
        {

            [Description("5V")]
            V5 = 0,

            [Description("8V")]
            V8 = 1,

            [Description("15V")]
            V15 = 2,
        }

        private static readonly IDictionary<SupplyVoltage, int> HighPerformanceP1SupplyVoltage =
            new Dictionary<SupplyVoltage, int>
            {
                 {SupplyVoltage.V5, 0},
                 {SupplyVoltage.V8, 1},
                 {SupplyVoltage.V15, 2}
            };

        private static SupplyVoltage SupplyVoltageFromString(string value)
        {
            // Bare numbers gain a V prefix to match the enum names: "15" becomes "V15", which maps
            // to index 2. Other text is passed on unchanged, with V5 as the fallback.
            if (int.TryParse(value, out _))
            {
                value = $"V{value}";
            }

            return GetEnumFromString(value, SupplyVoltage.V5);
        }

        private static string StringFromSupplyVoltage(SupplyVoltage value)
        {
            return value.ToString();
        }

        internal static int? FromBaseStringToDeviceIndex(string value, IClassifier device, int positionInterface)
        {
            return HighPerformanceP1SupplyVoltage[SupplyVoltageFromString(value)];
        }

        internal static string FromDeviceToBaseString(int? value, IClassifier device, int positionInterface)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }

            // A stored index casts straight to the enum: 1 gives "V8", while a number outside 0 to
            // 2, such as 7, prints as "7".
            return StringFromSupplyVoltage((SupplyVoltage) value.Value);
        }

    }

}
