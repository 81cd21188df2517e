/*
 * Works out the allowed range for positive reference clamp 1, from a fixed minimum of 0 up to a
 * maximum that depends on the drive mode. Open loop gives 550, and any other mode gives 0. RFC-A
 * and RFC-S start at 50000. When the feedback mode reads below 1, the limit is recomputed from the
 * P1 device type and its rotary lines per revolution, then held within 0 to 50000.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Positive Reference Clamp 1
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP1")]
    public class PositiveReferenceClamp1 : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        /// <summary>
        /// Gets the minimum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The minimum for this variable</returns>
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        /// <summary>
        /// Gets the maximum for this variable on this device
        /// </summary>
        /// <param name="device">The device which this variable object exists on</param>
        /// <returns>The maximum for this variable</returns>
        public decimal Maximum(IDevice device)
        {
            decimal systemValue = 0;

            long mode = device.Mode.Value;
            // Open loop returns 550 directly and never reaches the clamp below.
            if (mode == GT8ElevatorMode.OpenLoop)
            {
                systemValue = 550;
            }
            else if (mode == GT8ElevatorMode.RfcA || mode == GT8ElevatorMode.RfcS)
            {
                systemValue = 50000;

                // All three feedback parameters come from menu 2. Each is used only when its
                // StatusOk is true; otherwise 50000 stands.
                var rfcMenu = device.Menu(2);
                var rfcFbckMode = rfcMenu.Parameter("RfcFbckMode").Value;

                if (rfcFbckMode.StatusOk && rfcFbckMode.Value < 1)
                {
                    var p1DeviceType = rfcMenu.Parameter("P1DeviceType").Value;

                    if (p1DeviceType.StatusOk)
                    {
                        // These device types get 30000000 divided by lines per revolution. Types
                        // 1, 2, 4 and 5 get half of that. Any other type keeps 50000.
                        if (p1DeviceType.AsInt == 0
                            || p1DeviceType.AsInt == 3
                            || p1DeviceType.AsInt == 6
                            || p1DeviceType.AsInt == 7
                            || p1DeviceType.AsInt == 9
                            || p1DeviceType.AsInt == 11
                            || p1DeviceType.AsInt == 12)
                        {
                            var linesPerRev = rfcMenu.Parameter("P1RotaryLinesPerRev").Value;
                            if (linesPerRev.StatusOk)
                            {
                                // For example, 1024 lines per revolution gives 30000000 / 1024 =
                                // 29296.875.
                                systemValue = 30000000 / linesPerRev.Value;
                            }
                        }
                        else if (p1DeviceType.AsInt == 1
                            || p1DeviceType.AsInt == 2
                            || p1DeviceType.AsInt == 4
                            || p1DeviceType.AsInt == 5)
                        {
                            var linesPerRev = rfcMenu.Parameter("P1RotaryLinesPerRev").Value;
                            if (linesPerRev.StatusOk)
                            {
                                // With 1024 lines this gives 29296.875 / 2 = 14648.4375.
                                systemValue = 30000000 / linesPerRev.Value / 2;
                            }
                        }
                    }
                }

                // Caps results from low line counts: 500 lines gives 60000 on the full-rate path,
                // which is cut to 50000.
                VariableCommon.Clamp(ref systemValue, 50000, 0);
            }

            return systemValue;
        }

        #endregion
    }
}
