/*
 * Supplies the helpers the data converters share for choosing a device case and parsing enum text.
 * A null classifier counts as a family 0 HighPerformanceDrive and a position interface of 0 or
 * less counts as 1, so conversions without a device fall to those cases.
 */
using System;
using FenveZa.Common.Extensions;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Mechanical.DataConverters
{
    internal abstract class DataConverterBase
    {
        protected const DeviceType DefaultDataDevice = DeviceType.HighPerformanceDrive;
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
        protected static int CurrentPositionInterface(int positionInterface)
        {
            if (positionInterface <= 0)
            {
                return DefaultDataPositionInterface;
            }
            return positionInterface;
        }

        /// <summary>
        /// Tries the member name, ignoring case, where Enum.TryParse also takes a numeric string;
        /// failing that, each member's GetDescription text is compared ignoring case and the first
        /// match wins, else defaultValue comes back.
        /// </summary>
        protected static T GetEnumFromString<T>(string sValue, T defaultValue) where T : struct
        {
            T outValue = defaultValue;
            if (Enum.TryParse(sValue, true, out outValue))
            {
                return outValue;
            }

            foreach (var eVal in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(((Enum)eVal).GetDescription(), sValue,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    return (T)eVal;
                }
            }
            return defaultValue;
        }
    }
}
