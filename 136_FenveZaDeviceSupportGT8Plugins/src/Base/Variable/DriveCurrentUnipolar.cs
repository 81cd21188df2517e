/*
 * Reuses DriveCurrent's maximum with zero as the lower bound. A new DriveCurrent is created on
 * each call, and its warnings name VM_DRIVE_CURRENT.
 */
using FenveZa.Devices;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{

    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT_UNIPOLAR", 0)]
    public class DriveCurrentUnipolar : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum;
            DriveCurrent extension = new DriveCurrent();
            maximum = extension.Maximum(device);
            maximum.Clamp(99999.999m, 0);
            return maximum;
        }
    }
}
