/*
 * Gives the VM_AC_VOLTAGE variable a fixed minimum of 0 and a maximum picked from the model's
 * voltage rating.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE")]
    public class AcVoltage : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal acVoltageMaximum = new decimal(650);
            // Ratings 200, 400, 575 and 690 map to 325, 650, 780 and 930. Any other rating keeps
            // the 650 set above, the same value as 400.
            switch (device.Model.Voltage)
            {
                case 200:
                    acVoltageMaximum = new decimal(325);
                    break;

                case 400:
                    acVoltageMaximum = new decimal(650);
                    break;

                case 575:
                    acVoltageMaximum = new decimal(780);
                    break;

                case 690:
                    acVoltageMaximum = new decimal(930);
                    break;
            }

            return acVoltageMaximum;
        }
    }
}
