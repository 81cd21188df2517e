using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Scope;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// Provides a device to use as part of a parameter channel source.
    /// </summary>
    public class ParameterDevice : ChannelDevice
    {
        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterDevice"/> class.
        /// </summary>
        public ParameterDevice(IDevice device)
        {
            Device = device;
        }

        /// <summary>
        /// Computed on every read, so it follows changes to Device or its value provider; it is
        /// null when neither a parameter file nor a connection is present.
        /// </summary>
        public override SeriesAddress Address { get => GetDeviceAddress(); }

        private SeriesAddress GetDeviceAddress()
        {
            if (Device?.ValueProvider is IParameterFile fileValueProvider)
            {
                return new CommsSeriesAddress(fileValueProvider.CommsAddress);
            }
            if (Device?.ValueProvider is IConnection connection)
            {
                return new CommsSeriesAddress(connection.Settings.Address);
            }
            return null;
        }
    }
}
