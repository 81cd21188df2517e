/*
 * Reports the allowed range for a device variable, with a lower bound of 0 and an upper bound
 * chosen from the device's mode and, in RFC modes, from its menu 2 feedback parameters.
 */
using System;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP")]
    public class PositiveReferenceClamp : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        /// <summary>
        /// Starts at 0, so a mode other than OpenLoop, RfcA or RfcS yields a maximum of 0.
        /// </summary>
        public decimal Maximum(IDevice device)
        {
            var maxVal = 0M;
            try
            {
                var mode = device.Mode.Value;
                if (mode == GT8Mode.OpenLoop)
                {
                    maxVal = 550;
                }
                else if (mode == GT8Mode.RfcA || mode == GT8Mode.RfcS)
                {
                    // The default of 50000 stays when RfcFbckMode is 1 or more, when a parameter
                    // read reports bad status, or when P1DeviceType is not listed below.
                    maxVal = 50000;
                    var menu = device.Menu(2);
                    var rfcFbckMode = menu.Parameter("RfcFbckMode").Value;
                    if (rfcFbckMode.StatusOk && rfcFbckMode.Value < 1)
                    {
                        var p1DeviceType = menu.Parameter("P1DeviceType").Value;
                        if (p1DeviceType.StatusOk)
                        {
                            PValue leV;
                            switch (p1DeviceType.AsInt)
                            {
                                case 0:
                                case 3:
                                case 6:
                                case 7:
                                case 9:
                                case 11:
                                case 12:
                                    leV = menu.Parameter("P1RotaryLinesPerRev").Value;
                                    if (leV.StatusOk)
                                        maxVal = 30000000 / leV.Value;
                                    break;
                                case 1:
                                case 2:
                                case 4:
                                case 5:
                                     leV = menu.Parameter("P1RotaryLinesPerRev").Value;
                                    // These device types get half the ratio, so 1024 lines gives
                                    // about 14648.
                                    if (leV.StatusOk) maxVal = 30000000 / leV.Value / 2;
                                    break;
                            }
                        }
                    }
                    // Limits the RFC result using the bounds 50000 and 0.
                    VariableCommon.Clamp(ref maxVal, 50000, 0);
                }
            }
            catch (Exception e)
            {
                // The exception is only logged, and the method returns whatever maxVal held when
                // it was thrown (0, 550 or 50000).
                Log.ErrorException("PositiveReferenceClamp.Maximum:", e); 
            }
            return maxVal;
        }

    }
}
