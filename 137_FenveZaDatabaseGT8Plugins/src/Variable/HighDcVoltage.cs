/*
 * Gives VM_HIGH_DC_VOLTAGE a fixed range of 0 to 1500. Unlike DcVoltage, this range does not vary
 * with the model's voltage rating.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_HIGH_DC_VOLTAGE")]
    public class HighDcVoltage : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return new decimal(1500);
        }
    }
}
