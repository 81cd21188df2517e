/*
 * Defines two variable ranges. VM_LOW_UNDER_VOLTS takes its ceiling from the standard
 * under-voltage floor. VM_STD_UNDER_VOLTS has a floor that depends on the voltage rating and a
 * ceiling that comes from DcVoltageSet. Both ceilings go through VariableCommon.Clamp.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Parameters.Values;
using FenveZa.Menus;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_LOW_UNDER_VOLTS")]
    public class LowUnderVoltage : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return new decimal(24);
        }

        public decimal Maximum(IDevice device)
        {
            // 1150 is returned unchanged in Regen mode, or when BackUpSupplyModeEnable cannot be
            // read.
            decimal lowUnderVoltageMaximum = new decimal(1150);

            long mode = device.Mode.Value;
            if (mode == GT8Mode.OpenLoop
                || mode == GT8Mode.RfcA
                || mode == GT8Mode.RfcS)
            {
                PValue valueBackUpSupplyModeEnable = device.Menu(6).Parameter("BackUpSupplyModeEnable").Value;

                if (valueBackUpSupplyModeEnable.StatusOk)
                {
                    StandardUnderVoltage standardUnderVoltage = new StandardUnderVoltage();

                    if (valueBackUpSupplyModeEnable.AsBool)
                    {
                        // new decimal(11, 0, 0, false, 1) is 1.1. On a 400 model this gives 330 /
                        // 1.1 = 300, while the disabled case gives 330.
                        lowUnderVoltageMaximum = standardUnderVoltage.Minimum(device) / new decimal(11, 0, 0, false, 1);
                    }
                    else
                    {
                        lowUnderVoltageMaximum = standardUnderVoltage.Minimum(device);
                    }

                    // Clamp receives 1150 and 24, which matches the fixed Minimum of 24.
                    VariableCommon.Clamp(ref lowUnderVoltageMaximum, new decimal(1150), new decimal(24));
                }
            }

            return lowUnderVoltageMaximum;
        }
    }

    [DeviceVariableMetadataAttributes("VM_STD_UNDER_VOLTS")]
    public class StandardUnderVoltage : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            decimal stdUnderVoltageMinimum = new decimal(330);
            // Rating 200 gives 175, 400 gives 330, and 575 and 690 both give 435. Any other rating
            // keeps 330.
            switch (device.Model.Voltage)
            {
                case 200:
                    stdUnderVoltageMinimum = new decimal(175);
                    break;

                case 400:
                    stdUnderVoltageMinimum = new decimal(330);
                    break;

                case 575:
                    stdUnderVoltageMinimum = new decimal(435);
                    break;

                case 690:
                    stdUnderVoltageMinimum = new decimal(435);
                    break;
            }

            return stdUnderVoltageMinimum;
        }

        public decimal Maximum(IDevice device)
        {
			decimal stdUnderVoltageMaximum;
            
            DcVoltageSet valueDcVoltageSet = new DcVoltageSet();

            // Divides the DC set ceiling by 1.1. For example, 800 / 1.1 is about 727.27 on a 400
            // model, and 1150 / 1.1 is about 1045.45 on a 690 model.
            stdUnderVoltageMaximum = valueDcVoltageSet.Maximum(device) / new decimal(11, 0, 0, false, 1);

            VariableCommon.Clamp(ref stdUnderVoltageMaximum, new decimal(1150), 0);

            return stdUnderVoltageMaximum;
        }
    }
}
