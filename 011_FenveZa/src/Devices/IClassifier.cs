using System;

namespace FenveZa.Devices
{
    /// <summary>
    /// Identifies a kind of device by family, product and version.
    /// </summary>
    public interface IClassifier : IEquatable<IClassifier>
    {
        IFamily Family { get; }

        IProduct Product { get; }

        IVersion Version { get; set; }

        DeviceType DeviceType { get; }

        string DeviceName { get; }

        string Image { get; }

        int FirmwareVersion { get; }

        bool EqualsIgnoreVersion(IClassifier other);

        // The catalogue's family and product ids that the drive properties panel (077) tells virtual drives by.
        ClassifierFamilies Families { get; }

        ClassifierProducts Products { get; }
    }
}
