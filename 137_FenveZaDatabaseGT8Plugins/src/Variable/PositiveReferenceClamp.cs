/*
 * Computes the VM_POSITIVE_REF_CLAMP ceiling from the drive mode and, in RFC modes, from the P1
 * feedback parameters in menu 3. Open loop gets 599.00. RFC-A and RFC-S start at 50000.00 and may
 * replace it with a figure derived from the feedback device. Any other mode gets 0.00. Only the
 * RFC result is passed through VariableCommon.Clamp, and the floor is always 0.00.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    [DatabaseClient.DeviceVariableMetadataAttributes("VM_POSITIVE_REF_CLAMP")]
    public class PositiveReferenceClamp : DatabaseClient.IDeviceVariableExtension
    {
        public decimal Minimum(Devices.IDevice device)
        {
            return 0.00M;
        }

        public decimal Maximum(Devices.IDevice device)
        {
            decimal max;
            max = 0.00M;
            if (device.Mode.Value == GT8Mode.OpenLoop)
            {
                max = 599.00M;
            }
            else if (device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
            {
                // The RFC start value stays whenever any read below fails, so an incomplete
                // parameter set falls back to 50000.00.
                max = 50000.00M;
                // DetermineRpmMaxFrequency
                //
                // Open Loop: 599.00 Hz
                // RFC-A, RFC-S: 50000 rpm
                //
                // RFC-A, RFC-S only calculate RPM MAX, when feedback mode is encoder or resolver.
                // 
                Menus.IMenu menu03 = device.Menu(3);
                Parameters.Values.PValue fbckMode = menu03.Parameter("RfcFbckMode").Value;
                // Only RfcFbckMode values below 1 lead to the device-specific calculation. A
                // failed read or a higher value keeps 50000.00.
                if (fbckMode.StatusOk && fbckMode.Value < 1M)
                {
                    Parameters.Values.PValue pval01 = menu03.Parameter("P1DeviceType").Value;
                    Parameters.Values.PValue pval02 = menu03.Parameter("P1LinearFeedback").Value;
                    if (pval01.StatusOk && pval02.StatusOk)
                    {
                        // The P1DeviceType value, read with AsInt, selects the formula. Types not
                        // listed in either switch leave max at 50000.00.
                        int mode02 = pval01.AsInt;
                        // P1LinearFeedback chooses pitch-based formulas when true and
                        // per-revolution formulas when false. Both switches group the device types
                        // the same way.
                        if (pval02.AsBool)
                        {
                            switch (mode02)
                            {
                                // Types 0, 3, 6, 7, 9, 11 and 12 share one formula through stacked
                                // empty case labels.
                                case 0:
                                // Fall through
                                case 3:
                                // Fall through
                                case 6:
                                // Fall through
                                case 7:
                                // Fall through
                                case 9:
                                // Fall through
                                case 11:
                                // Fall through
                                case 12:
                                    // Line Pitch
                                    Parameters.Values.PValue pval03 = menu03.Parameter("P1LinearLinePitch").Value;
                                    // A line pitch of 20 gives 500000.00 / 20 = 25000. A line
                                    // pitch of 0 would make the decimal division throw
                                    // DivideByZeroException.
                                    if (pval03.StatusOk)
                                    {
                                        // RPM(max) = 500000 / Line Pitch
                                        max = 500000.00M / pval03.Value;
                                    }
                                    break;
                                // The default arm tests the remaining types by hand. Type 14 is
                                // the only one in this switch that uses pole pitch.
                                default:
                                    // Types 1, 2, 4 and 5 halve the line-pitch result, so a pitch
                                    // of 20 gives 12500.
                                    if (mode02 == 1 || mode02 == 2 || mode02 == 4 || mode02 == 5)
                                    {
                                        Parameters.Values.PValue pval04 = menu03.Parameter("P1LinearLinePitch").Value;
                                        if (pval04.StatusOk)
                                        {
                                            // RPM(max) = 500000 / Line Pitch / 2
                                            max = 500000.00M / pval04.Value / 2;
                                        }
                                    }
                                    else if (mode02 == 14)
                                    {
                                        Parameters.Values.PValue pval05 = menu03.Parameter("P1PolePitch").Value;
                                        Parameters.Values.PValue pval06 = menu03.Parameter("P1ResolverPoles").Value;
                                        // A pole pitch of 10 with 2 resolver poles gives
                                        // 1000000.00 / 10 / 2 = 50000.
                                        if (pval05.StatusOk && pval06.StatusOk)
                                        {
                                            // RPM(max) = 1000000 / Pole Pitch / Resolver Poles
                                            max = 1000000.00M / pval05.Value / pval06.Value;
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Rotary feedback divides by lines per revolution or resolver poles
                            // instead of by a pitch.
                            switch (mode02)
                            {
                                case 0:
                                // Fall through
                                case 3:
                                // Fall through
                                case 6:
                                // Fall through
                                case 7:
                                // Fall through
                                case 9:
                                // Fall through
                                case 11:
                                // Fall through
                                case 12:
                                    // Lines per Revolution
                                    Parameters.Values.PValue pval07 = menu03.Parameter("P1RotaryLinesPerRev").Value;
                                    // 1024 lines per revolution give 30000000.00 / 1024 =
                                    // 29296.875.
                                    if (pval07.StatusOk)
                                    {
                                        // RPM(max) = 30000000 / Lines per Revolution
                                        max = 30000000.00M / pval07.Value;
                                    }
                                    break;
                                default:
                                    if (mode02 == 1 || mode02 == 2 || mode02 == 4 || mode02 == 5)
                                    {
                                        Parameters.Values.PValue pval08 = menu03.Parameter("P1RotaryLinesPerRev").Value;
                                        // With the halving, 1024 lines give 14648.4375.
                                        if (pval08.StatusOk)
                                        {
                                            // RPM(max) = 30000000 / Lines per Revolution / 2
                                            max = 30000000.00M / pval08.Value / 2;
                                        }
                                    }
                                    else if (mode02 == 14)
                                    {
                                        Parameters.Values.PValue pval09 = menu03.Parameter("P1ResolverPoles").Value;
                                        // Two resolver poles give 30000000, far above 50000.00, so
                                        // this case is left to the Clamp call below.
                                        if (pval09.StatusOk)
                                        {
                                            // RPM(max) = 60000000 / Resolver Poles
                                            max = 60000000.00M / pval09.Value;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Clamp gets max by reference with 50000.00 and 0.00 as bounds, the same figures
                // used by the RFC default and by Minimum.
                VariableCommon.Clamp(ref max, 50000.00M, 0.00M);
            }

            // Open loop returns 599.00 without Clamp, and any non-RFC mode other than open loop
            // returns 0.00.
            return max;
        }
    }
}
