/*
 * Gives VM_SUPPLY_LOSS_LEVEL a rating-dependent floor and a ceiling taken from DcVoltageSet. The
 * ceiling is passed through VariableCommon.Clamp with 1150 and 0.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Parameters.Values;
using FenveZa.Menus;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_SUPPLY_LOSS_LEVEL")]
    public class SupplyLossLevel : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            decimal supplyLossLevelMinimum = new decimal(410);
            // Rating 200 gives 205, 400 gives 410, and 575 and 690 both give 540. Other ratings
            // keep 410.
            switch (device.Model.Voltage)
            {
                case 200:
                    supplyLossLevelMinimum = new decimal(205);
                    break;

                case 400:
                    supplyLossLevelMinimum = new decimal(410);
                    break;

                case 575:
                    supplyLossLevelMinimum = new decimal(540);
                    break;

                case 690:
                    supplyLossLevelMinimum = new decimal(540);
                    break;
            }

            return supplyLossLevelMinimum;
        }

        public decimal Maximum(IDevice device)
        {
			decimal supplyLossLevelMaximum;
            
            DcVoltageSet dcVoltageSet = new DcVoltageSet();

            // On a 400 model the ceiling is 800 and the floor 410. On a 690 model they are 1150
            // and 540, so the floor stays below the ceiling for every listed rating.
            supplyLossLevelMaximum = dcVoltageSet.Maximum(device);

            VariableCommon.Clamp(ref supplyLossLevelMaximum, new decimal(1150), 0);

            return supplyLossLevelMaximum;
        }
    }
}
