/*
 * Concrete launch-command item for a device, adding nothing to its base.
 */
using FenveZa.Devices;

namespace FenveZa.Virgo.Project.BasicFeatures.DriveViews
{
    public class DriveViewData : DeviceViewData
    {
        public DriveViewData(IDevice device) : base(device)
        {
        }
    }
}
