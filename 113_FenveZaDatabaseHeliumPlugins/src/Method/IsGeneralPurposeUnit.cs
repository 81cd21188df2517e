using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Database.HeliumPlugins;

namespace FenveZa.Database.HeliumPlugins.Method
{
    /// <summary>
    /// Generates the method IsGeneralPurposeUnit.
    /// </summary>
    [DeviceMethodMetadataAttributes("IsGeneralPurposeUnit")]
    internal class IsGeneralPurposeUnit : IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        /// <summary>
        /// Perform method operation.
        /// </summary>
        /// <param name="device">Device to perform the operation on.</param>
        /// <param name="arg1">Method dependent argument 1.</param>
        /// <param name="arg2">Method dependent argument 2.</param>
        /// <returns>
        /// Operation response.
        /// </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Only a long is recognised, so a boxed int returns false.
            if (arg1 is long)
            {
                long arg1Long = (long)arg1;
                // These are the advanced-control units: positions 8, speeds 15 and 16,
                // accelerations 21 and 22, and jerks 27 and 28.
                return (arg1Long == HeliumUnits.GeneralAccelerationUnit || arg1Long == HeliumUnits.GeneralJerkUnit ||
                    arg1Long == HeliumUnits.GeneralPositionUnit || arg1Long == HeliumUnits.GeneralSpeedUnit ||
                    arg1Long == HeliumUnits.ClosedLoopAccelerationUnit || arg1Long == HeliumUnits.ClosedLoopJerkUnit ||
                    arg1Long == HeliumUnits.ClosedLoopSpeedUnit);
            }
            return false;
        }
        #endregion
    }
}
