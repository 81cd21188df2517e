/*
 * Gives the VM_AC_VOLTAGE_SET variable a range from 0 up to a ceiling chosen by the model's
 * voltage rating.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE_SET")]
    public class AcVoltageSet : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal acVoltageSetMaximum = new decimal(530);
            // Ratings 200, 400, 575 and 690 give 265, 530, 635 and 765, and an unlisted rating
            // falls back to 530. Each value sits below the matching AcVoltage maximum.
            switch (device.Model.Voltage)
            {
                case 200:
                    acVoltageSetMaximum = new decimal(265);
                    break;

                case 400:
                    acVoltageSetMaximum = new decimal(530);
                    break;

                case 575:
                    acVoltageSetMaximum = new decimal(635);
                    break;

                case 690:
                    acVoltageSetMaximum = new decimal(765);
                    break;
            }

            return acVoltageSetMaximum;
        }
    }
}
