/*
 * Converts encoder-type text to a device parameter index and back, choosing a table for each
 * device from its type, family, product and position interface. Text parses to EncoderType by name
 * or description, and defaults to Auto. Family-0 control modules use the HighPerformance tables.
 * The two family-100 power-module products use the Si tables: one product has a single table, the
 * other has one table per interface. Combinations outside these branches give null going in and
 * the enum name coming out.
 */
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Enums;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.ExtendedMotorDatabase.DataConverters
{
    internal class EncoderTypeConverter : BaseDataConverter
    {
        /// <summary>
        /// Interface 1 table for family-0 control modules. It has no Auto entry, so the Auto
        /// default from unparsed text is not a key here.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> HighPerformanceP1DeviceTypes = new Dictionary<EncoderType, int>
        {
            {EncoderType.None,  0},
            {EncoderType.Users,  1},
            {EncoderType.Ab, 2},
            {EncoderType.Fd, 3},
            {EncoderType.Fr, 4},
            {EncoderType.Sincos, 5},
            {EncoderType.Servo, 6},
            {EncoderType.Endat, 7},
            {EncoderType.Smartabs, 8},
            {EncoderType.Hiperface, 9},
            {EncoderType.BidirectF, 10},
            {EncoderType.BidirectR, 11},
            {EncoderType.Link, 12},
            {EncoderType.SiAb, 13},
            {EncoderType.SiFd, 14},
            {EncoderType.SiFr, 15},
            {EncoderType.SiUvw, 16},
            {EncoderType.VwAb, 17},
            {EncoderType.SsiMechanical, 18},
            {EncoderType.SsiAbs, 19},
            {EncoderType.SsiMulti, 20},
            {EncoderType.Dab, 21}
        };

        /// <summary>
        /// Interface 2 table. It is a shorter list that puts Auto at 0 and moves None to 1, so the
        /// same index means different encoders on the two interfaces.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> HighPerformanceP2DeviceTypes = new Dictionary<EncoderType, int>
        {
            {EncoderType.Auto,  0},
            {EncoderType.None,  1},
            {EncoderType.Users,  2},
            {EncoderType.Ab, 3},
            {EncoderType.Smartabs, 4},
            {EncoderType.BidirectF, 5},
            {EncoderType.SiAb, 6}
        };

        /// <summary>
        /// Used for product 65641 on every interface. Only None and the two Si types have indices.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> SiEncoderDeviceTypes = new Dictionary<EncoderType, int>
        {
            {EncoderType.None,  0},
            {EncoderType.SiEnDat,  1},
            {EncoderType.SiHiperFace,  2}
        };

        /// <summary>
        /// Same indices as the high-performance interface 1 table up to 13. It adds VwAb at 17 and
        /// has no entries from 14 to 16.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> SiUniversalEncoderP1DeviceTypes = new Dictionary<EncoderType, int>
        {
            {EncoderType.None,  0},
            {EncoderType.Users,  1},
            {EncoderType.Ab, 2},
            {EncoderType.Fd, 3},
            {EncoderType.Fr, 4},
            {EncoderType.Sincos, 5},
            {EncoderType.Servo, 6},
            {EncoderType.Endat, 7},
            {EncoderType.Smartabs, 8},
            {EncoderType.Hiperface, 9},
            {EncoderType.BidirectF, 10},
            {EncoderType.BidirectR, 11},
            {EncoderType.Link, 12},
            {EncoderType.SiAb, 13},
            {EncoderType.VwAb, 17},
        };

        /// <summary>
        /// Same entries and indices as HighPerformanceP2DeviceTypes.
        /// </summary>
        private static readonly IDictionary<EncoderType, int> SiUniversalEncoderP2DeviceTypes = new Dictionary<EncoderType, int>
        {
            {EncoderType.Auto,  0},
            {EncoderType.None,  1},
            {EncoderType.Users,  2},
            {EncoderType.Ab, 3},
            {EncoderType.Smartabs, 4},
            {EncoderType.BidirectF, 5},
            {EncoderType.SiAb, 6}
        };

        internal static EncoderType EncoderTypeFromString(string value)
        {
            // Unparseable text yields Auto, which only the interface 2 tables contain.
            return GetEnumFromString(value, EncoderType.Auto);
        }

        private static string StringFromEncoderType(EncoderType value)
        {
            return value.ToString();
        }

        internal static int? FromBaseStringToDeviceIndex(string value, IClassifier device, int positionInterface)
        {
            try
            {
                // Example: "Ab" with a null device is treated as a family-0 ControlModule and
                // returns 2 on interface 1 and 3 on interface 2.
                int? result = null;
                EncoderType encoderType = EncoderTypeFromString(value);
                DeviceType deviceType = CurrentDeviceType(device);
                switch (deviceType)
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
                                        // The two control-module lookups use the indexer without
                                        // checking ContainsKey. A missing key throws
                                        // KeyNotFoundException, and the catch below turns that
                                        // into null.
                                        result = HighPerformanceP1DeviceTypes[encoderType];
                                        break;
                                    case 2:
                                        result = HighPerformanceP2DeviceTypes[encoderType];
                                        break;
                                }
                                break;
                        }
                        break;
                    case DeviceType.PowerModule:
                        // Only a non-null device can reach PowerModule, because a null device
                        // defaults to ControlModule.
                        if (device.Family.Value == 100)
                        {
                            if (Products.IsOneOf(device, 65641))
                            {
                                // The Si tables are checked with ContainsKey first, so an
                                // unsupported encoder here leaves the result null without
                                // throwing.
                                if (SiEncoderDeviceTypes.ContainsKey(encoderType))
                                {
                                    result = SiEncoderDeviceTypes[encoderType];
                                }
                            }
                            else
                            if (Products.IsOneOf(device, 65642))
                            {
                                switch (CurrentPositionInterface(positionInterface))
                                {
                                    case 1:
                                        if (SiUniversalEncoderP1DeviceTypes.ContainsKey(encoderType))
                                        {
                                            result = SiUniversalEncoderP1DeviceTypes[encoderType];
                                        }
                                        break;
                                    case 2:
                                        if (SiUniversalEncoderP2DeviceTypes.ContainsKey(encoderType))
                                        {
                                            result = SiUniversalEncoderP2DeviceTypes[encoderType];
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
                return result;
            }
            catch (System.Exception ex)
            {
                // The exception goes to the console, and the caller gets null, the same as for an
                // unsupported type.
                System.Console.WriteLine(ex);
                return null;
            }
        }

        internal static string FromDeviceToBaseString(int? value, IClassifier device, int positionInterface)
        {
            // Starts from the enum name of the raw index, or "Auto" when no index is given. Only
            // the branches below replace it.
            string result = value != null ? ((EncoderType)value).ToString() : EncoderType.Auto.ToString();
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
                                        // Interface 1 casts the index straight to EncoderType. The
                                        // other branches translate it through a table by value.
                                        result = StringFromEncoderType((EncoderType)value);
                                        break;
                                    case 2:
                                        // If no entry has this value, FirstOrDefault returns a
                                        // default pair, and its key, default(EncoderType), is what
                                        // gets converted.
                                        result = StringFromEncoderType(HighPerformanceP2DeviceTypes.FirstOrDefault(vp => vp.Value == value).Key);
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
                                // Product 65641 reads SiEncoderDeviceTypes whatever the interface,
                                // the same as in the inward direction.
                                result = StringFromEncoderType(SiEncoderDeviceTypes.FirstOrDefault(vp => vp.Value == value).Key);
                            }
                            else
                            if (Products.IsOneOf(device, 65642))
                            {
                                // This path reads the interface 2 table for interface 2 and
                                // the interface 1 table otherwise.
                                result = StringFromEncoderType((CurrentPositionInterface(positionInterface) == 2 ? SiUniversalEncoderP2DeviceTypes : SiUniversalEncoderP1DeviceTypes).FirstOrDefault(vp => vp.Value == value).Key);
                            }
                        }
                        break;
                }
            }
            return result;
        }

    }
}
