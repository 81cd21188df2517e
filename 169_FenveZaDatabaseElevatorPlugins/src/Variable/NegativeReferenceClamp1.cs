using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Negative Reference Clamp 1
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP1")]
    public class NegativeReferenceClamp1 : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        /// <summary>
        /// Gets the minimum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The minimum for this variable</returns>
        public decimal Minimum(IDevice device)
        {
            decimal systemValue = 0;

            // Modes outside the three known ones leave the minimum at zero.
            long mode = device.Mode.Value;
            if (mode == GT8ElevatorMode.OpenLoop || mode == GT8ElevatorMode.RfcA
                || mode == GT8ElevatorMode.RfcS)
            {
                if (mode == GT8ElevatorMode.OpenLoop)
                {
                    // Open loop gives a range of plus or minus 550, RFC modes plus or minus 50000.
                    systemValue = -550;
                }
                else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                {
                    systemValue = -50000;
                }
            }

            return systemValue;
        }

        /// <summary>
        /// Gets the maximum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The maximum for this variable</returns>
        public decimal Maximum(IDevice device)
        {
            decimal systemValue = 0;

            // Modes outside the three known ones leave the maximum at zero, giving an empty 0..0
            // range.
            long mode = device.Mode.Value;
            if (mode == GT8ElevatorMode.OpenLoop || mode == GT8ElevatorMode.RfcA
                || mode == GT8ElevatorMode.RfcS)
            {
                if (mode == GT8ElevatorMode.OpenLoop)
                {
                    // The maximum matches the minimum's magnitude for each mode, so the range is
                    // symmetric.
                    systemValue = 550;
                }
                else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
                {
                    systemValue = 50000;
                }
            }

            return systemValue;
        }

        #endregion
    }
}
