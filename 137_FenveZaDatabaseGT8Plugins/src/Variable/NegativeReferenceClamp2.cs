/*
 * Computes the range of the second negative reference clamp variable. It matches
 * NegativeReferenceClamp1 except that, when neither menu 1 flag is set, the maximum comes from
 * menu 21's "M2MaxReferenceClamp" and not from menu 1's "MaxReferenceClamp". Only OpenLoop, RfcA
 * and RfcS give a non-zero range, starting from ±599 and ±50000 before the flags narrow it.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    //  This type of the gauge represents Parameter 02.021
    [DatabaseClient.DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP2")]
    public class NegativeReferenceClamp2 : DatabaseClient.IDeviceVariableExtension
    {
        public decimal Minimum(Devices.IDevice device)
        {
            decimal min;
            min = 0.00M;
            // Any other mode returns 0, giving a 0..0 range.
            if (device.Mode.Value == GT8Mode.OpenLoop || device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
            {
                if (device.Mode.Value == GT8Mode.OpenLoop)
                {
                    min = -599.00M;
                }
                else if (device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
                {
                    min = -50000.00M;
                }

                Parameters.Values.PValue pval = device.Menu(1).Parameter("NegReferenceClampEnable").Value;
                // An unreadable clamp-enable flag leaves the mode default, -599 or -50000.
                if (pval.StatusOk)
                {
                    if (pval.AsBool)
                    {
                        // (a) Negative reference not clamped
                        Variable.PositiveReferenceClamp speedRef = new Variable.PositiveReferenceClamp();
                        // The negated PositiveReferenceClamp maximum is kept within [-599, 0] or
                        // [-50000, 0]; a maximum of 60000 in RfcS gives -60000, which becomes
                        // -50000.
                        min = -speedRef.Maximum(device);
                        if (device.Mode.Value == GT8Mode.OpenLoop)
                        {
                            VariableCommon.Clamp(ref min, 0.00M, -599.00M);
                        }
                        else if (device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
                        {
                            VariableCommon.Clamp(ref min, 0.00M, -50000.00M);
                        }
                    }
                    else
                    {
                        // (b) Negative reference clamped		
                        min = 0.00M;
                    }
                }
            }
            return min;
        }
        public decimal Maximum(Devices.IDevice device)
        {
            decimal max;
            max = 0.00M;
            if (device.Mode.Value == GT8Mode.OpenLoop || device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
            {
                if (device.Mode.Value == GT8Mode.OpenLoop)
                {
                    max = 599.00M;
                }
                else if (device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
                {
                    max = 50000.00M;
                }

                Menus.IMenu menu01 = device.Menu(1);
                Parameters.Values.PValue pval01 = menu01.Parameter("NegReferenceClampEnable").Value;
                Parameters.Values.PValue pval02 = menu01.Parameter("BipolarReferenceEnable").Value;
                // Both menu 1 flags must be readable; otherwise the default of 599 or 50000 is
                // returned.
                if (pval01.StatusOk && pval02.StatusOk)
                {
                    // Only when neither flag is set is the motor 2 clamp consulted; if either is
                    // set, the maximum is 0.
                    if (!pval01.AsBool && !pval02.AsBool)
                    {
                        // (a) Negative reference not clamped.
                        Parameters.Values.PValue pval03 = device.Menu(21).Parameter("M2MaxReferenceClamp").Value;
                        if (pval03.StatusOk)
                        {
                            // M2MaxReferenceClamp is clamped into the mode range, so 800 in open
                            // loop gives 599; an unreadable value keeps the default.
                            max = pval03.Value;
                            if (device.Mode.Value == GT8Mode.OpenLoop)
                            {
                                VariableCommon.Clamp(ref max, 599.00M, 0.00M);
                            }
                            else if (device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
                            {
                                VariableCommon.Clamp(ref max, 50000.00M, 0.00M);
                            }
                        }
                    }
                    else
                    {
                        // (b) Negative reference clamped.     		
                        max = 0.00M;
                    }
                }
            }
            return max;
        }
    }
}
