/*
 * Gives VM_TORQUE_CURRENT a range symmetric about 0. The ceiling is the current limit of whichever
 * motor parameter set menu 11 selects.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Parameters.Values;
using FenveZa.Menus;

namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT")]
    public class TorqueCurrent : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            // 1000 is returned without Clamp when SelectMotor2Parameters cannot be read.
            decimal torqueCurrentMaximum = new decimal(1000);

            PValue valueSelectMotor2Parameters = device.Menu(11).Parameter("SelectMotor2Parameters").Value;

            if (valueSelectMotor2Parameters.StatusOk)
            {
                // True takes Motor2CurrentLimit and false takes Motor1CurrentLimit. Both shown
                // classes return 1000, so either branch yields 1000 after Clamp with 1000 and 0.
                if (valueSelectMotor2Parameters.AsBool)
                {
                    Motor2CurrentLimit motor2CurrentLimit = new Motor2CurrentLimit();
                    torqueCurrentMaximum = motor2CurrentLimit.Maximum(device);
                }
                else
                {
                    Motor1CurrentLimit motor1CurrentLimit = new Motor1CurrentLimit();
                    torqueCurrentMaximum = motor1CurrentLimit.Maximum(device);
                }

                VariableCommon.Clamp(ref torqueCurrentMaximum, new decimal(1000), 0);
            }

            return torqueCurrentMaximum;
        }
    }
}
