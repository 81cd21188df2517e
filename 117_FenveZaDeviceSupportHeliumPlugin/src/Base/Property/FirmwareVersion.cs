using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Property
{
    [DevicePropertyMetadataAttributes("FirmwareVersion", 2)]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        /// <summary>
        /// Returns 0 when either version parameter is missing.
        /// </summary>
        public object GetProperty(IDevice device)
        {
            int _Firmware = 0;

            IParameter userVersionWwXx = device.Parameter("UserVersionWwXx");
            IParameter userVersionYyZz = device.Parameter("UserVersionYyZz");
            if (userVersionWwXx != null && userVersionYyZz != null)
            {
                // The first value is scaled by 10000 and the second added, so 102 and 305 give
                // 1020305.
                _Firmware = (int)((userVersionWwXx.GetValue().FixedPointValue * 10000) + userVersionYyZz.GetValue().FixedPointValue);
            }

            return _Firmware;
        }

        /// <summary>
        /// Defined as RO.
        /// </summary>
        /// <param name="device"> Not used in this method. </param>
        /// <param name="arg1"> Not used in this method. </param>
        /// <param name="arg2"> Not used in this method. </param>
        /// <param name="arg3"> Not used in this method. </param>
        /// <returns> Returns false. </returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // Read-only: every write is refused.
            bool returnValue = false;
            return returnValue;
        }
    }
}
