/*
 * Bounds VM_DC_VOLTAGE_SET from 0 to a rating-dependent ceiling. StandardUnderVoltage and
 * SupplyLossLevel both build on this ceiling.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE_SET")]
    public class DcVoltageSet : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal dcVoltageSetMaximum = new decimal(800);
            // Ratings 200, 400, 575 and 690 give 400, 800, 955 and 1150, and any other rating
            // keeps 800. The 690 figure equals the 1150 bound those callers pass to Clamp.
            switch (device.Model.Voltage)
            {
                case 200:
                    dcVoltageSetMaximum = new decimal(400);
                    break;

                case 400:
                    dcVoltageSetMaximum = new decimal(800);
                    break;

                case 575:
                    dcVoltageSetMaximum = new decimal(955);
                    break;

                case 690:
                    dcVoltageSetMaximum = new decimal(1150);
                    break;
            }

            return dcVoltageSetMaximum;
        }
    }
}
