using FenveZa.Connection;
using FenveZa.PropertyCollection;

namespace FenveZa.Devices
{
    /// <summary>
    /// An option module, a device in a slot of its parent drive.
    /// </summary>
    public interface IOption : IDevice, IPropertyCollection
    {
        IDrive ParentDrive { get; }

        IOption OfflineOption { get; }

        ConnectionSettings ConnectionSettings { get; }
    }
}
