/*
 * Maps the device's rated voltage to a fixed upper bound for VM_DC_VOLTAGE, with zero as the lower
 * bound. Ratings not in the switch keep 830.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE", 0)]
    public class DcVoltage : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 830;

            // The device and its Model are dereferenced without null checks, so neither may be
            // null.
            int ratingVoltage = device.Model.Voltage;
            switch (ratingVoltage)
            {
                case 200:
                    maximum = 415;
                    break;
                case 400:
                    // This is the same value as the default.
                    maximum = 830;
                    break;
                case 575:
                    maximum = 990;
                    break;
                case 690:
                    maximum = 1190;
                    break;
            }

            return maximum;
        }
    }
}
