/*
 * Maps baud-rate text to a device index and back. Incoming text becomes a BaudRates member through
 * the base helpers. The device type, family, product and position interface then decide whether
 * the single HighPerformanceP1BaudRates table applies. Unsupported combinations give null going in
 * and leave the plain enum name coming out. The strings produced are member names such as "K500",
 * which the parser accepts again along with descriptions like "500k".
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Extensions;

namespace FenveZa.ExtendedMotorDatabase.DataConverters
{
    internal class BaudRateConverter : BaseDataConverter
    {
        /// <summary>
        /// Each member's value equals its table index, so casting an index and looking it up in the
        /// table give the same member.
        /// </summary>
        private enum BaudRates
        {
            [Description("None")] None = -1,
            [Description("100k")] K100 = 0,
            [Description("200k")] K200 = 1,
            [Description("300k")] K300 = 2,
            [Description("400k")] K400 = 3,
            [Description("500k")] K500 = 4,
            [Description("1M")] M1 = 5,
            [Description("1.5M")] M1Point5 = 6,
            [Description("2M")] M2 = 7,
            [Description("4M")] M4 = 8,
        }

        /// <summary>
        /// Holds every member except None, so any parsed rate other than None is a valid key.
        /// </summary>
        private static readonly IDictionary<BaudRates, int> HighPerformanceP1BaudRates = new Dictionary<BaudRates, int>
        {
            {BaudRates.K100, 0},
            {BaudRates.K200, 1},
            {BaudRates.K300, 2},
            {BaudRates.K400, 3},
            {BaudRates.K500, 4},
            {BaudRates.M1, 5},
            {BaudRates.M1Point5, 6},
            {BaudRates.M2, 7},
            {BaudRates.M4, 8},
        };

        private static BaudRates BaudRatesFromString(string value)
        {
            return GetEnumFromString(value, BaudRates.None);
        }

        private static string StringFromBaudRates(BaudRates value)
        {
            return value.ToString();
        }

        internal static int? FromBaseStringToDeviceIndex(string value, IClassifier device, int positionInterface)
        {
            int? result = null;
            BaudRates baudRates = BaudRatesFromString(value);
            // Unrecognised text falls back to None and returns null before any lookup, so the
            // indexer below never sees a missing key.
            if (baudRates == BaudRates.None)
            {
                return null;
            }
            // Example: "500k" with a null device is treated as a ControlModule in family 0 on
            // interface 1, and the method returns 4.
            switch (CurrentDeviceType(device))
            {
                case DeviceType.ControlModule:
                    switch (CurrentDeviceFamily(device))
                    {
                        // Family 1, any family other than 0, and any interface other than 1 or 2
                        // all leave the result null.
                        case 1:
                            break;
                        case 0:
                            switch (CurrentPositionInterface(positionInterface))
                            {
                                case 1:
                                    result = HighPerformanceP1BaudRates[baudRates];
                                    break;
                                case 2:
                                    result = HighPerformanceP1BaudRates[baudRates];
                                    break;
                            }
                            break;
                    }
                    break;
                case DeviceType.PowerModule:
                    // PowerModule can only be reached with a non-null device, because a null
                    // device defaults to ControlModule, so Family is read directly here. Only
                    // family 100 with one of the two listed products produces an index.
                    if (device.Family.Value == 100)
                    {
                        if (Products.IsOneOf(device, 65641))
                        {
                            result = HighPerformanceP1BaudRates[baudRates];
                        }
                        else
                        if (Products.IsOneOf(device, 65642))
                        {
                            result = HighPerformanceP1BaudRates[baudRates];
                        }
                    }
                    break;
            }
            return result;
        }

        internal static string FromDeviceToBaseString(int? value, IClassifier device, int positionInterface)
        {
            // Starts from the enum name of the raw index, or "None" when no index is given. The
            // branches below only overwrite this value.
            string result = value != null ? ((BaudRates)value).ToString() : BaudRates.None.ToString();
            if (value != null)
            {
                switch (CurrentDeviceType(device))
                {
                    case DeviceType.ControlModule:
                        switch (CurrentDeviceFamily(device))
                        {
                            case 1:
                                break;
                            case 0:
                                switch (CurrentPositionInterface(positionInterface))
                                {
                                    case 1:
                                        result = StringFromBaudRates((BaudRates)value);
                                        break;
                                    case 2:
                                        // If no table entry has this value, FirstOrDefault returns
                                        // the default pair, whose key is the member with value 0,
                                        // K100.
                                        result = StringFromBaudRates(HighPerformanceP1BaudRates.FirstOrDefault(vp => vp.Value == value).Key);
                                        break;
                                }
                                break;
                        }
                        break;
                    case DeviceType.PowerModule:
                        if (device.Family.Value == 100)
                        {
                            if (Products.IsOneOf(device, 65641))
                            {
                                result = StringFromBaudRates(HighPerformanceP1BaudRates.FirstOrDefault(vp => vp.Value == value).Key);
                            }
                            else
                            if (Products.IsOneOf(device, 65642))
                            {
                                result = StringFromBaudRates(HighPerformanceP1BaudRates.FirstOrDefault(vp => vp.Value == value).Key);
                            }
                        }
                        break;
                }
            }
            return result;
        }
    }
}
