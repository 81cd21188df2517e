/*
 * Gives VM_DC_VOLTAGE a floor of 0 and a ceiling chosen by the model's voltage rating. Minimum
 * does not read the device at all.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE")]
    public class DcVoltage : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal dcVoltageMaximum = new decimal(830);
            // Ratings 200, 400, 575 and 690 give 415, 830, 990 and 1190. Other ratings keep 830,
            // the 400 value.
            switch (device.Model.Voltage)
            {
                case 200:
                    dcVoltageMaximum = new decimal(415);
                    break;

                case 400:
                    dcVoltageMaximum = new decimal(830);
                    break;

                case 575:
                    dcVoltageMaximum = new decimal(990);
                    break;

                case 690:
                    dcVoltageMaximum = new decimal(1190);
                    break;
            }

            return dcVoltageMaximum;
        }
    }
}
