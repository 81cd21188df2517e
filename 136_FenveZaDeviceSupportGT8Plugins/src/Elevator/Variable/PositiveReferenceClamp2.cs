/*
 * Computes the same bounds as the first positive reference clamp variable under its own name. The
 * minimum is fixed at 0 and the maximum is 550 in open loop. In RFC-A or RFC-S the maximum
 * defaults to 50000, which is replaced by a figure derived from the P1 encoder when menu 2's RFC
 * feedback mode is below 1.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP2", 0, new int[] {8, 9, 33, 70})]
    public class PositiveReferenceClamp2 : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 0;
            long mode = device.Mode.Value;
            // Modes other than open loop, RFC-A and RFC-S skip every case and return 0.
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                    maximum = 550;
                    break;

                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    maximum = 50000;

                    IMenu menu2 = device.Menu(2);
                    PValue RfcFbckMode = menu2.Parameter("RfcFbckMode").Value;
                    // Both conditions are needed. A failed read, or a feedback mode of 1 or more,
                    // keeps the 50000 default without reading the encoder parameters.
                    if (RfcFbckMode.StatusOk && RfcFbckMode.Value < 1)
                    {
                        PValue P1DeviceType = menu2.Parameter("P1DeviceType").Value;
                        if (P1DeviceType.StatusOk)
                        {
                            // Device type codes that match neither group leave the maximum at
                            // 50000.
                            switch (P1DeviceType.AsInt)
                            {
                                case 0: // Unidirectional AB Encoder
                                case 3: // Absolute Quadrature Encoder
                                case 6: // Incremental Quadrature Encoder
                                case 7: // SC Encoder
                                case 9: // SC-HIPERFACE Encoder
                                case 11: // EnDAT 2.1 Encoder
                                case 12: // EnDAT 2.2 Encoder
                                    // If this read fails, the 50000 default stays.
                                    PValue maximumSpeedCommand2 = menu2.Parameter("P1RotaryLinesPerRev").Value;
                                    if (maximumSpeedCommand2.StatusOk)
                                    {
                                        // For example, 2048 lines per revolution gives 30,000,000
                                        // / 2048, about 14648.
                                        maximum = 1000 * 30000 / maximumSpeedCommand2.Value;
                                    }

                                    break;

                                case 1: // Bidirectional AB Encoder
                                case 2: // 2/3 Wire Comms Encoder
                                case 4: // SinCos Encoder
                                case 5: // SinCos Cosine
                                    PValue maximumSpeedCommand1 = menu2.Parameter("P1RotaryLinesPerRev").Value; // NOTE: Needs to be actually half so just divide by 2.
                                    if (maximumSpeedCommand1.StatusOk)
                                    {
                                        // This is half the first group's result, so 2048 lines
                                        // give about 7324.
                                        maximum = 1000 * 30000 / maximumSpeedCommand1.Value / 2;
                                    }

                                    break;
                            }
                        }
                    }

                    maximum.Clamp(50000, 0);
                    break;
            }

            return maximum;
        }

        #endregion
    }
}
