using FenveZa.Parameters;
using FenveZa.Properties;

namespace FenveZa.Devices
{
    /// <summary>
    /// A device model (rating); Value encodes frame size and rated current.
    /// </summary>
    public interface IModel : IEnum, IPropertyAccessor
    {
        int Multiplier { get; }

        int Voltage { get; }

        int FrameSize { get; }

        string HDDriveRatedCurrentA { get; }

        string NDDriveRatedCurrentA { get; }

        string FullScaleCurrentKc { get; }

        /// <summary>
        /// The base rated current in tenths of an ampere.
        /// </summary>
        int RatedCurrentX10 { get; }
    }
}
