/*
 * Sets the supply loss level variable's range. The minimum depends on the model's voltage class,
 * and the maximum is taken from the DcVoltageSet variable.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_SUPPLY_LOSS_LEVEL", 3)]
    public class SupplyLossLevel : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            var minimum = new decimal(540);
            // device is dereferenced here without a null check, so a null device throws, unlike
            // the variables that use device?.
            var voltage = device.Model.Voltage;
            switch (voltage)
            {
                // 110 and 200 share 205, 400 gives 410, 575 and 690 give 540, and any other
                // voltage keeps the 540 default after a warning.
                case 110:
                case 200:
                    {
                        minimum = new decimal(205);
                        break;
                    }
                case 400:
                    {
                        minimum = new decimal(410);
                        break;
                    }
                case 575:
                    {
                        minimum = new decimal(540);
                        break;
                    }
                case 690:
                    {
                        minimum = new decimal(540);
                        break;
                    }
                default:
                    {
                        Log.Warn("Voltage " + device.Model.Voltage + " not expected, cannot evaluate VM_SUPPLY_LOSS_LEVEL, using default range");
                        break;
                    }
            }

            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            DcVoltageSet dcVoltageSet = new DcVoltageSet();
            return dcVoltageSet.Maximum(device);
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
