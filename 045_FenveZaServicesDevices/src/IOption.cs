/*
 * Device tied to a parent drive, flagged hidden or internal, with an offline counterpart.
 */
using FenveZa.Devices;
using FenveZa.PropertyCollection;

namespace FenveZa.Devices
{
    public interface IOption : IDeviceBase, IDevice, IPropertyCollection
    {
        IDrive ParentDrive { get; }

        bool IsHidden { get; }
		
		bool IsInternal { get; }

        IOption OfflineOption { get; }

    }
}
