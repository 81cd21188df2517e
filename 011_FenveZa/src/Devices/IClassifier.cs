using System;

namespace FenveZa.Devices
{
    /// <summary>
    /// Identifies a kind of device by family, product and version.
    /// </summary>
    public interface IClassifier : IEquatable<IClassifier>
    {
        IFamily Family { get; set; }

        IProduct Product { get; set; }

        IVersion Version { get; set; }

        DeviceType DeviceType { get; set; }

        string DeviceName { get; set; }

        string Image { get; set; }

        int FirmwareVersion { get; set; }

        /// <summary>
        /// True when neither family nor product is set.
        /// </summary>
        bool IsNone { get; }

        bool EqualsIgnoreVersion(IClassifier other);
    }
}
