/*
 * Converts a baud rate between its settings text and a device index, picking the case from the
 * device type, family and position interface. Text is parsed into the private BaudRates enum
 * through GetEnumFromString in the base class, then mapped through one table. The reverse method
 * gives back a member name. Combinations the switches do not handle give null going to the device,
 * and the name from a direct cast coming back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Mechanical.DataConverters
{
    internal class BaudRateDataConverter : DataConverterBase
    {
        /// <summary>
        /// Members run 0 to 8 in rising rate, with None at -1 standing for text that matched
        /// nothing; the Description texts such as "1.5M" are accepted when parsing.
        /// </summary>
        private enum BaudRates
        {
            [Description("None")]
            None = -1,
            [Description("100k")]
            K100 = 0,
            [Description("200k")]
            K200 = 1,
            [Description("300k")]
            K300 = 2,
            [Description("400k")]
            K400 = 3,
            [Description("500k")]
            K500 = 4,
            [Description("1M")]
            M1 = 5,
            [Description("1.5M")]
            M1Point5 = 6,
            [Description("2M")]
            M2 = 7,
            [Description("4M")]
            M4 = 8
        }

        /// <summary>
        /// Holds every member except None, each mapped to its own number, so once None is ruled out
        /// the indexer lookups below cannot miss.
        /// </summary>
        private static readonly IDictionary<BaudRates, int> HighPerformanceP1BaudRates = new Dictionary<BaudRates, int>
        {
            { BaudRates.K100, 0 },
            { BaudRates.K200, 1 },
            { BaudRates.K300, 2 },
            { BaudRates.K400, 3 },
            { BaudRates.K500, 4 },
            { BaudRates.M1, 5 },
            { BaudRates.M1Point5, 6 },
            { BaudRates.M2, 7 },
            { BaudRates.M4, 8 }
        };

        /// <summary>
        /// Matches a member name ignoring case, or a numeric string such as "5" for M1, and only
        /// then a Description text; "1.5m" fails the name parse and then matches M1Point5 by
        /// Description.
        /// </summary>
        private static BaudRates BaudRatesFromString(string value)
        {
            return GetEnumFromString(value, BaudRates.None);
        }
        /// <summary>
        /// Gives the member name such as M1Point5, not the Description text, so the reverse
        /// conversion returns names rather than forms like "1.5M".
        /// </summary>
        private static string StringFromBaudRates(BaudRates value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Returns null for None, for a high-performance drive family other than 0, for a position
        /// interface other than 1 or 2, for SiDrive devices that are not family 100 Unislave_LS or
        /// Unislave, and for other device types. Example: "400k" with a null device takes the
        /// family 0 and interface 1 defaults and gives index 3.
        /// </summary>
        internal static int? FromBaseStringToDeviceIndex(string value, IClassifier device, int positionInterface)
        {
            int? outvalue = null;

            var inValue = BaudRatesFromString(value);
            // This check must come before the lookups, since None is not a key and the indexer
            // would throw.
            if (inValue == BaudRates.None)
            {
                return null;
            }

            switch (CurrentDeviceType(device))
            {
                case DeviceType.HighPerformanceDrive:
                {
                    switch (CurrentDeviceFamily(device))
                    {
                        case 0:
                            switch (CurrentPositionInterface(positionInterface))
                            {
                                case 1:
                                    {
                                        outvalue = HighPerformanceP1BaudRates[inValue];
                                    }
                                    break;
                                case 2:
                                    {
                                        outvalue = HighPerformanceP1BaudRates[inValue];
                                    }
                                    break;
                            }

                            break;
                        case 1:
                            break;
                    }

                    break;
                }

                // Reached only with a non-null device, because CurrentDeviceType maps null to
                // HighPerformanceDrive.
                case DeviceType.SiDrive:
                {
                    {
                        if (device.Family.Value == 100 && device.IsOneOf((int)ProductCodes.Unislave_LS))
                        {
                            {
                                outvalue = HighPerformanceP1BaudRates[inValue];
                            }
                        }
                        else
                        {
                            if (device.Family.Value == 100 && device.IsOneOf((int)ProductCodes.Unislave))
                            {
                                {
                                    outvalue = HighPerformanceP1BaudRates[inValue];
                                }
                            }
                        }
                    }

                    break;
                }
            }

            return outvalue;
        }
        /// <summary>
        /// A null index gives "None". Unhandled combinations keep the direct-cast name, and an
        /// index with no defined member prints as its number, so 12 gives "12".
        /// </summary>
        internal static string FromDeviceToBaseString(int? value, IClassifier device, int positionInterface)
        {
            var outValue = value != null ? ((BaudRates)value).ToString() : BaudRates.None.ToString();
            if (value != null)
            {
                switch (CurrentDeviceType(device))
                {
                    case DeviceType.HighPerformanceDrive:
                    {
                        switch (CurrentDeviceFamily(device))
                        {
                            case 0:
                                // Interface 1 casts the index while the other cases search the
                                // table by value; since each table value equals its key's number,
                                // both give the same name for 0 to 8.
                                switch (CurrentPositionInterface(positionInterface))
                                {
                                    case 1:
                                        {
                                            outValue = StringFromBaudRates((BaudRates)value);
                                        }
                                        break;
                                    case 2:
                                        {
                                            outValue = StringFromBaudRates(HighPerformanceP1BaudRates.FirstOrDefault(vp => vp.Value == value).Key);
                                        }
                                        break;
                                }

                                break;
                            case 1:
                                break;
                        }

                        break;
                    }

                    case DeviceType.SiDrive:
                    {
                        {
                            if (device.Family.Value == 100 && device.IsOneOf((int)ProductCodes.Unislave_LS))
                            {
                                {
                                    outValue = StringFromBaudRates(HighPerformanceP1BaudRates.FirstOrDefault(vp => vp.Value == value).Key);
                                }
                            }
                            else
                            {
                                if (device.Family.Value == 100 && device.IsOneOf((int)ProductCodes.Unislave))
                                {
                                    {
                                        outValue = StringFromBaudRates(HighPerformanceP1BaudRates.FirstOrDefault(vp => vp.Value == value).Key);
                                    }
                                }
                            }
                        }

                        break;
                    }
                }
            }

            return outValue;
        }
    }
}
