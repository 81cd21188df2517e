/*
 * Gives VM_USER_CURRENT_HIGH_RES the same range as VM_USER_CURRENT, read from the same
 * UserCurrentMaxScale parameter in menu 4.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Parameters.Values;
using FenveZa.Menus;

namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_USER_CURRENT_HIGH_RES")]
    public class UserCurrentHighResolution : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            decimal userCurrentMaximum = new decimal(1000);

            PValue valueUserCurrentMaxScale = device.Menu(4).Parameter("UserCurrentMaxScale").Value;

            if (valueUserCurrentMaxScale.StatusOk)
            {
                userCurrentMaximum = valueUserCurrentMaxScale.Value;

                // Clamp gets 1000 and 0. Minimum calls Maximum again, so a query for the full
                // range reads the parameter twice.
                VariableCommon.Clamp(ref userCurrentMaximum, new decimal(1000), 0);
            }

            return userCurrentMaximum;
        }
    }
}
