/*
 * Computes the user reference range. The maximum is taken from SpeedFrequencyReference. The
 * minimum depends on the drive mode and on the menu 1 bipolar and negative clamp flags, and it
 * falls to the motor 1 or motor 2 minimum clamp when neither flag is set. In OpenLoop, RfcA and
 * RfcS the minimum is always bounded by the mode's negative limit and 0; in other modes it is 0.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    [DatabaseClient.DeviceVariableMetadataAttributes("VM_SPEED_FREQ_USER_REFS")]
    public class SpeedFrequencyUserReference : DatabaseClient.IDeviceVariableExtension
    {
        public decimal Minimum(Devices.IDevice device)
        {
            decimal min;
            min = 0.00M;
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

                Menus.IMenu menu01 = device.Menu(1);
                Parameters.Values.PValue pval01 = menu01.Parameter("NegReferenceClampEnable").Value;
                Parameters.Values.PValue pval02 = menu01.Parameter("BipolarReferenceEnable").Value;
                // If either flag can't be read, the mode default stays, -599 or -50000.
                if (pval01.StatusOk && pval02.StatusOk)
                {
                    // Bipolar takes precedence: when it is set, the negative clamp flag is not
                    // consulted, and the minimum mirrors the reference maximum.
                    if (pval02.AsBool)
                    {
                        // bipolar reference enabled
                        Variable.SpeedFrequencyReference speedRef = new Variable.SpeedFrequencyReference();
                        min = -speedRef.Maximum(device);
                    }
                    else if (pval01.AsBool)
                    {
                        // negative reference clamped to zero      
                        min = 0.00M;
                    }
                    else
                    {
                        // neither bipolar reference enabled nor negative reference clamped.
                        Parameters.Values.PValue pval03 = device.Menu(11).Parameter("SelectMotor2Parameters").Value;
                        // If the motor 2 selection can't be read, the mode default stays.
                        if (pval03.StatusOk)
                        {
                            if (pval03.AsBool)
                            {
                                Parameters.Values.PValue pval04 = device.Menu(21).Parameter("M2MinReferenceClamp").Value;
                                // The motor 2 minimum clamp is used only when it can be read.
                                if (pval04.StatusOk)
                                {
                                    min = pval04.Value;
                                }
                            }
                            else
                            {
                                // This value is used without a status check, unlike the motor 2
                                // branch.
                                min = menu01.Parameter("MinReferenceClamp").Value.Value;
                            }
                        }
                    }
                }

                // A positive minimum clamp such as 100 ends at 0, and -700 in open loop ends at
                // -599.
                if (device.Mode.Value == GT8Mode.OpenLoop)
                {
                    VariableCommon.Clamp(ref min, 0.00M, -599.00M);
                }
                else if (device.Mode.Value == GT8Mode.RfcA || device.Mode.Value == GT8Mode.RfcS)
                {
                    VariableCommon.Clamp(ref min, 0.00M, -50000.00M);
                }
            }
            return min;
        }

        public decimal Maximum(Devices.IDevice device)
        {
            Variable.SpeedFrequencyReference speedRef = new Variable.SpeedFrequencyReference();
            return speedRef.Maximum(device);
        }
    }
}
