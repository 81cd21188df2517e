using FenveZa.Devices;
using FenveZa.Connection;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// A feature for displaying a trip notification.
    /// </summary>
    public interface ITripNotification
    {
        /// <summary>
        /// Initialises the specified connection.
        /// </summary>
        /// <param name="con">The <see cref="IConnection"/>.</param>
        /// <param name="device">The <see cref="IDevice"/>.</param>
        void Initialise(IConnection con, IDevice device);
    }
}
