/*
 * Gives VM_USER_CURRENT a range symmetric about 0, with the ceiling read from UserCurrentMaxScale
 * in menu 4.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Parameters.Values;
using FenveZa.Menus;

namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_USER_CURRENT")]
    public class UserCurrent : IDeviceVariableExtension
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
                 // A scale of 250 yields a range of -250 to 250. If the read fails, 1000 is
                 // returned without Clamp.
                 userCurrentMaximum = valueUserCurrentMaxScale.Value;

                 VariableCommon.Clamp(ref userCurrentMaximum, new decimal(1000), 0);
            }

            return userCurrentMaximum;
        }
    }
}
