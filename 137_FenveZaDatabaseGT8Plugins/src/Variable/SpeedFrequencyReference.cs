/*
 * Computes a symmetric speed/frequency reference range. The maximum depends on the drive mode, the
 * menu 1 negative clamp flag and the menu 11 motor 2 selection. The two flags choose between the
 * menu 1 and menu 21 clamp parameters, and the result is then bounded by the mode's limit. Minimum
 * is the negated maximum, and Speed, SpeedFrequencyReferenceUnipolar and
 * SpeedFrequencyUserReference build on this Maximum.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    [DatabaseClient.DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF")]
    public class SpeedFrequencyReference : DatabaseClient.IDeviceVariableExtension
    {
        public decimal Minimum(Devices.IDevice device)
        {
            // Mirrors the maximum, so a maximum of 1500 gives -1500 and a 0..0 case stays at zero.
            return -Maximum(device);
        }

        public decimal Maximum(Devices.IDevice device)
        {
            decimal max;
            max = 0.00M;
            // Modes other than OpenLoop, RfcA and RfcS give a 0..0 range.
            if (device.Mode.Value == GT8Mode.OpenLoop || device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
            {
                if (device.Mode.Value == GT8Mode.OpenLoop)
                {
                    max = 599.00M;
                }
                else
                {
                    // Reached for RfcA and RfcS, since the outer check excludes every other mode.
                    max = 50000.00M;
                }

                Menus.IMenu menu01 = device.Menu(1);
                Menus.IMenu menu11 = device.Menu(11);

                Parameters.Values.PValue pval01 = menu01.Parameter("NegReferenceClampEnable").Value;
                Parameters.Values.PValue pval02 = menu11.Parameter("SelectMotor2Parameters").Value;

                // If either flag can't be read, the mode default stays, and it still passes
                // through the final clamp.
                if (pval01.StatusOk && pval02.StatusOk)
                {
                    if (!pval01.AsBool && !pval02.AsBool)
                    {
                        // (a) Negative reference not clamped and select motor 2 off.
                        Parameters.Values.PValue pval03 = menu01.Parameter("MaxReferenceClamp").Value;
                        if (pval03.StatusOk)
                        {
                            // An unreadable MaxReferenceClamp leaves the mode default; the same
                            // holds in each case below.
                            max = pval03.Value;
                        }
                    }
                    else if (!pval01.AsBool && pval02.AsBool)
                    {
                        // (b) Negative reference not clamped and select motor 2 on.
                        Parameters.Values.PValue pval04 = device.Menu(21).Parameter("M2MaxReferenceClamp").Value;
                        // With motor 2 selected, the menu 21 clamp replaces the menu 1 one.
                        if (pval04.StatusOk)
                        {
                            max = pval04.Value;
                        }
                    }
                    else if (pval01.AsBool && !pval02.AsBool)
                    {
                        // (c) Negative reference clamped and select motor 2 off.
                        Parameters.Values.PValue pval05 = menu01.Parameter("MaxReferenceClamp").Value;
                        Parameters.Values.PValue pval06 = menu01.Parameter("MinReferenceClamp").Value;
                        // MaximumSpeedEstimation
                        if (pval05.StatusOk && pval06.StatusOk)
                        {
                            // With the negative clamp on, the larger of the signed max and min
                            // clamp values is used; max 1500 with min 1800 gives 1800.
                            if (pval05.Value >= pval06.Value)
                            {
                                max = pval05.Value;
                            }
                            else
                            {
                                max = pval06.Value;
                            }
                        }
                    }
                    else if (pval01.AsBool && pval02.AsBool)
                    {
                        // (d) Negative reference clamped and select motor 2 on.
                        Menus.IMenu menu21 = device.Menu(21);
                        Parameters.Values.PValue pval07 = menu21.Parameter("M2MaxReferenceClamp").Value;
                        Parameters.Values.PValue pval08 = menu21.Parameter("M2MinReferenceClamp").Value;
                        // MaximumSpeedEstimation
                        if (pval07.StatusOk && pval08.StatusOk)
                        {
                            // The same choice is made here using the motor 2 clamps in menu 21.
                            if (pval07.Value >= pval08.Value)
                            {
                                max = pval07.Value;
                            }
                            else
                            {
                                max = pval08.Value;
                            }
                        }
                    }
                }

                // Every case ends here, including defaults: results outside [0, 599] or [0, 50000]
                // are pulled to the nearer bound, so a negative pick becomes 0 and 70000 in RfcS
                // becomes 50000.
                if (device.Mode.Value == GT8Mode.OpenLoop)
                {
                    VariableCommon.Clamp(ref max, 599.00M, 0.00M);
                }
                else if (device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
                {
                    VariableCommon.Clamp(ref max, 50000.00M, 0.00M);
                }
            }
            return max;
        }
    }
}
