/*
 * Converts an encoder type between its settings text and a device index, picking one of five
 * tables from the device type, family 100 product code and position interface. Text is parsed into
 * EncoderType, by name or Description, with Default when nothing matches, and the index comes from
 * the chosen table. The reverse method either casts the index to EncoderType or searches the table
 * for the entry with that value. Combinations no branch handles give null going to the device, and
 * the direct-cast name coming back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common;
using FenveZa.Devices;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.DeviceSupport.Mechanical.DataConverters
{
    internal class EncoderTypeDataConverter : DataConverterBase
    {
        /// <summary>
        /// Index table for a family 0 high-performance drive on position interface 1, numbering
        /// None and the encoder types from 0 to 21; it has no Default key.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> HighPerformanceP1DeviceTypes =
            new Dictionary<EncoderType, int>
            {
                { EncoderType.None, 0 },
                { EncoderType.FirstUniversal, 1 },
                { EncoderType.SinCosAM287, 2 },
                { EncoderType.SinCosAM288, 3 },
                { EncoderType.SinCosAM256, 4 },
                { EncoderType.EnDAT3A, 5 },
                { EncoderType.SC485, 6 },
                { EncoderType.EnDAT3Z, 7 },
                { EncoderType.SSI_1_1, 8 },
                { EncoderType.SSI_F1_1, 9 },
                { EncoderType.SC485_1, 10 },
                { EncoderType.EQDT, 11 },
                { EncoderType.EnDAT3Z_1, 12 },
                { EncoderType.SSI_F5_3, 13 },
                { EncoderType.SSI_1_2, 14 },
                { EncoderType.SC485H, 15 },
                { EncoderType.SSI_2_26, 16 },
                { EncoderType.SinCos, 17 },
                { EncoderType.SinCos_1, 18 },
                { EncoderType.P_Q33AM286, 19 },
                { EncoderType.SSI_F1_2, 20 },
                { EncoderType.SSI_F22_1, 21 }
            };

        /// <summary>
        /// Interface 2 table with a smaller set: Default takes index 0 and None moves to 1, so a
        /// type can have a different index than on interface 1, as SSI_1_1 is 4 here and 8 there.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> HighPerformanceP2DeviceTypes =
            new Dictionary<EncoderType, int>
            {
                { EncoderType.Default, 0 },
                { EncoderType.None, 1 },
                { EncoderType.FirstUniversal, 2 },
                { EncoderType.SinCosAM287, 3 },
                { EncoderType.SSI_1_1, 4 },
                { EncoderType.SC485_1, 5 },
                { EncoderType.SSI_F5_3, 6 }
            };

        /// <summary>
        /// Table for a family 100 Common_Slave_Board SiDrive, holding only None and two encoder
        /// types.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> SiEncoderDeviceTypes =
            new Dictionary<EncoderType, int>
            {
                { EncoderType.None, 0 },
                { EncoderType.Heidenhain_ROD226x, 1 },
                { EncoderType.Heidenhain_ROD426x, 2 }
            };

        /// <summary>
        /// Table for a family 100 Unislave SiDrive on interface 1: the same indexes as the
        /// high-performance interface 1 table for the types it holds, skipping 14 to 16 and ending
        /// with SinCos at 17.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> SiUniversalEncoderP1DeviceTypes =
            new Dictionary<EncoderType, int>
            {
                { EncoderType.None, 0 },
                { EncoderType.FirstUniversal, 1 },
                { EncoderType.SinCosAM287, 2 },
                { EncoderType.SinCosAM288, 3 },
                { EncoderType.SinCosAM256, 4 },
                { EncoderType.EnDAT3A, 5 },
                { EncoderType.SC485, 6 },
                { EncoderType.EnDAT3Z, 7 },
                { EncoderType.SSI_1_1, 8 },
                { EncoderType.SSI_F1_1, 9 },
                { EncoderType.SC485_1, 10 },
                { EncoderType.EQDT, 11 },
                { EncoderType.EnDAT3Z_1, 12 },
                { EncoderType.SSI_F5_3, 13 },
                { EncoderType.SinCos, 17 }
            };

        /// <summary>
        /// Same entries and indexes as the high-performance interface 2 table.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> SiUniversalEncoderP2DeviceTypes =
            new Dictionary<EncoderType, int>
            {
                { EncoderType.Default, 0 },
                { EncoderType.None, 1 },
                { EncoderType.FirstUniversal, 2 },
                { EncoderType.SinCosAM287, 3 },
                { EncoderType.SSI_1_1, 4 },
                { EncoderType.SC485_1, 5 },
                { EncoderType.SSI_F5_3, 6 }
            };

        /// <summary>
        /// Gives EncoderType.Default for text that matches no name, number or Description.
        /// </summary>
        internal static EncoderType EncoderTypeFromString(string value)
        {
            return GetEnumFromString(value, EncoderType.Default);
        }
        private static string StringFromEncoderType(EncoderType value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Returns the device index for the text, or null when the combination is unhandled, the
        /// type is absent from an SiDrive table, or a lookup throws. Only the high-performance
        /// tables are read without a ContainsKey check, so text that parses to Default throws on
        /// interface 1 and ends as null through the catch, while on interface 2 it gives 0.
        /// </summary>
        internal static int? FromBaseStringToDeviceIndex(string value, IClassifier device, int positionInterface)
        {
            try
            {
                int? outvalue = null;

                var inValue = EncoderTypeFromString(value);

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
                                                outvalue = HighPerformanceP1DeviceTypes[inValue];
                                            }
                                            break;
                                        case 2:
                                            {
                                                outvalue = HighPerformanceP2DeviceTypes[inValue];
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
                            // Reached only with a non-null device, since CurrentDeviceType maps
                            // null to HighPerformanceDrive; Common_Slave_Board is tested before
                            // Unislave.
                            if (device.Family.Value == 100 && device.IsOneOf((int) ProductCodes.Common_Slave_Board))
                            {
                                {
                                    // A type outside this three-entry table leaves the result null
                                    // instead of throwing.
                                    if (SiEncoderDeviceTypes.ContainsKey(inValue))
                                    {
                                        outvalue = SiEncoderDeviceTypes[inValue];
                                    }
                                }
                            }
                            else
                            {
                                if (device.Family.Value == 100 && device.IsOneOf((int) ProductCodes.Unislave))
                                {
                                    // A position interface of 0 or less counts as 1 here, and
                                    // values above 2 give null.
                                    switch (CurrentPositionInterface(positionInterface))
                                    {
                                        case 1:
                                            {
                                                if (!SiUniversalEncoderP1DeviceTypes.ContainsKey(inValue))
                                                {
                                                    // This break leaves the switch with the result still
                                                    // null when the interface 1 table lacks the type.
                                                    break;
                                                }
                                                outvalue = SiUniversalEncoderP1DeviceTypes[inValue];
                                            }
                                            break;
                                        case 2:
                                            {
                                                if (!SiUniversalEncoderP2DeviceTypes.ContainsKey(inValue))
                                                {
                                                    break;
                                                }

                                                outvalue = SiUniversalEncoderP2DeviceTypes[inValue];
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                }

                return outvalue;
            }
            catch (Exception e)
            {
                // Any exception, such as a missing key in the high-performance tables, is written
                // to the console and turned into null.
                Console.WriteLine(e);
                return null;
            }
        }
        /// <summary>
        /// Returns the EncoderType name for a device index, or "Default" when the index is null.
        /// Only some branches replace the direct-cast name set first, so an unhandled combination
        /// returns that name, or the bare number when the index matches no member.
        /// </summary>
        internal static string FromDeviceToBaseString(int? value, IClassifier device, int positionInterface)
        {
            var outValue = value != null ? ((EncoderType)value).ToString() : EncoderType.Default.ToString();
            if (value != null)
            {
                switch (CurrentDeviceType(device))
                {
                    case DeviceType.HighPerformanceDrive:
                        {
                            switch (CurrentDeviceFamily(device))
                            {
                                case 0:
                                    // Interface 1 casts the index straight to EncoderType, while
                                    // interface 2 searches its table by value; for example, index
                                    // 0 on interface 2 finds Default.
                                    switch (CurrentPositionInterface(positionInterface))
                                    {
                                        case 1:
                                            {
                                                outValue = StringFromEncoderType((EncoderType)value);
                                            }
                                            break;
                                        case 2:
                                            {
                                                outValue = StringFromEncoderType(HighPerformanceP2DeviceTypes.FirstOrDefault(vp => vp.Value == value).Key);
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
                            if (device.Family.Value == 100 && device.IsOneOf((int) ProductCodes.Common_Slave_Board))
                            {
                                {
                                    // Searches the Common_Slave_Board table by value, so index 2
                                    // gives Heidenhain_ROD426x.
                                    outValue = StringFromEncoderType(SiEncoderDeviceTypes.FirstOrDefault(vp => vp.Value == value).Key);
                                }
                            }
                            else
                            {
                                if (device.Family.Value == 100 && device.IsOneOf((int) ProductCodes.Unislave))
                                {
                                    // Interface 2 uses its own table; any other position interface
                                    // uses the interface 1 table.
                                    var table = CurrentPositionInterface(positionInterface) == 2 ? SiUniversalEncoderP2DeviceTypes : SiUniversalEncoderP1DeviceTypes;
                                    outValue = StringFromEncoderType(table.FirstOrDefault(vp => vp.Value == value).Key);
                                }
                            }
                        }
                        break;
                }
            }

            return outValue;
        }
    }
}
