using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Database.GT8PumpPlugins.Property
{
    /// <summary>
    /// Serial number split across two device properties: the high part counts billions and the low
    /// part holds the last nine digits.
    /// </summary>
    [DevicePropertyMetadataAttributes("SerialNumber")]
    public class SerialNumber : IDevicePropertyExtension
    {
        #region IDevicePropertyExtension Members

        /// <summary>
        /// Private helper function utilizing good practice of expicit class conversion
        /// </summary>
        /// <param name="value">A <see cref="long"/> value to be converted to an IEnum to be passed to PropertyChanged.</param>
        /// <returns>An IEnum for the given long value</returns>
        private static IEnum ConvertToIEnum(long value)
        {
            return new Enum(value);
        }
        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the property.</param>
        /// <returns> The unique 9 digit serial number of the device</returns>
        public object GetProperty(IDevice device)
        {
            // Combine 9-digit serial number of MSB (SerialNumber1) and LSB (SerialNumber2).
            // A missing part counts as zero.
            ulong SerialNumberMSB = 0;
            ulong SerialNumberLSB = 0;
            IProperty param = device.Property("SerialNumber1");
            if (param != null)
            {
                // The stored value is cast straight to ulong, so a negative value wraps around.
                SerialNumberMSB = (ulong)((IListProperty)param).Value.Value;
            }
            param = device.Property("SerialNumber2");
            if (param != null)
            {
                SerialNumberLSB = (ulong)((IListProperty)param).Value.Value;
            }
            // For example, high 12 and low 345678901 give 12345678901.
            return (SerialNumberMSB * 1000000000) + SerialNumberLSB;
        }
        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the property.</param>
        /// <param name="arg1">The new value of the property.</param>
        /// <param name="arg2">The old value of the property.</param>
        /// <param name="arg3">Not used for read-only constant parameter</param>
        /// <returns>
        /// If the extension is successful in changing the property then the return is true.
        /// </returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool changedSerialNumber = false;
            // The value must be boxed as a ulong. Any other numeric type is rejected and false is
            // returned.
            if (arg1 is ulong)
            {
                // Split into MSB and LSB
                ulong SerialNumberUInt64 = (ulong)arg1;
                // For example, 12345678901 splits into 12 and 345678901. The low part always fits
                // in nine digits.
                ulong SerialNumberMSB = SerialNumberUInt64 / 1000000000;
                ulong SerialNumberLSB = SerialNumberUInt64 % 1000000000;

                // Convert to long to IEnum for property
                IProperty param = device.Property("SerialNumber1");
                if (param != null)
                {
                    ((IListProperty)param).Value = ConvertToIEnum((long)SerialNumberMSB);
                }
                param = device.Property("SerialNumber2");
                if (param != null)
                {
                    ((IListProperty)param).Value = ConvertToIEnum((long)SerialNumberLSB);
                }

                // Reported as changed even if neither property exists.
                changedSerialNumber = true;
            }
            return changedSerialNumber;
        }
        #endregion
    }
}
