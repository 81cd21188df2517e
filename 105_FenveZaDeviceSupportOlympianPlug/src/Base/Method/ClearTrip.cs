using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    /// =============================================================================
    /// Clear the trip
    /// =============================================================================
    /// <summary>
    /// Plugin <c>Base.Method.ClearTrip</c>
    /// </summary>
    [DeviceMethodMetadataAttributes("ClearTrip", 1)]
    public class ClearTrip : IDeviceMethodExtension
    {
        /// <summary>
        /// ClearTrip
        /// </summary>
        /// <param name="device">Device instance</param>
        /// <param name="arg1">Trip code</param>
        /// <param name="arg2">Not used</param>
        /// <returns></returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // A non-int arg1 leaves status at 0, so the method returns false.
            var status = 0;
            if (arg1 is int tripNo)
            {
            }

            return status != 0;
        }
    }
}
