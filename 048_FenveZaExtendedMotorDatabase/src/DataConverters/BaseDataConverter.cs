/*
 * Shared helpers for the data converters. When no device is given, it is treated as a family-0
 * ControlModule. A position interface of zero or less is treated as interface 1. Text is turned
 * into an enum value by its member name or by its description.
 */
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Extensions;
using System;

namespace FenveZa.ExtendedMotorDatabase.DataConverters
{
    internal class BaseDataConverter
    {
        protected const DeviceType DefaultDataDevice = DeviceType.ControlModule;
        protected const int DefaultDataFamily = 0;
        protected const int DefaultDataPositionInterface = 1;

        protected static DeviceType CurrentDeviceType(IClassifier device)
        {
            if (device == null)
            {
                return DefaultDataDevice;
            }
            return device.DeviceType;
        }

        protected static int CurrentDeviceFamily(IClassifier device)
        {
            if (device == null)
            {
                return DefaultDataFamily;
            }
            return device.Family.Value;
        }

        /// <summary>
        /// Zero and negative values fall back to interface 1. For example, 0 gives 1 and 2 stays 2.
        /// </summary>
        protected static int CurrentPositionInterface(int positionInterface)
        {
            if (positionInterface <= 0)
            {
                return DefaultDataPositionInterface;
            }
            return positionInterface;
        }

        protected static T GetEnumFromString<T>(string sValue, T defaultValue) where T : struct
        {
            // Shortcuts for String conversion
            T result = defaultValue;
            // The name match ignores case, and Enum.TryParse also accepts numeric text. On failure
            // the out parameter is set to default(T), so result is reset to defaultValue below.
            if (!Enum.TryParse<T>(sValue, true, out result))
            {
                // Check descriptions
                foreach (var value in Enum.GetValues(typeof(T)))
                {
                    // Matching descriptions lets display text such as "500k" resolve to its
                    // member.
                    if (string.Equals(((Enum)value).GetDescription(), sValue, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return (T)value;
                    }
                }
                result = defaultValue;
            }
            return result;
        }
    }
}
