/*
 * Maps the rated voltage to the upper bound for VM_DC_VOLTAGE_SET: 400, 800, 955 or 1150 for
 * ratings 200, 400, 575 and 690, and 800 for any other rating.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE_SET", 0)]
    public class DcVoltageSet : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 800;

            // The device and its Model are dereferenced directly, so neither may be null.
            int ratingVoltage = device.Model.Voltage;
            switch (ratingVoltage)
            {
                case 200:
                    maximum = 400;
                    break;
                case 400:
                    maximum = 800;
                    break;
                case 575:
                    maximum = 955;
                    break;
                case 690:
                    maximum = 1150;
                    break;
            }

            return maximum;
        }
    }
}
