using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Parameters.Values;

namespace FenveZa.Services.Devices.Connections
{
    /// <summary>
    /// Defines the communications interface for a product
    /// </summary>
    public interface IConnection : ICommsValueProvider, IConnectionStatusInfo, ICommsOperationsProvider, IValueMonitorProvider, ICommsNodeIdentification
    {
        /// <summary>
        /// Gets the connection settings, used to establish the connection.
        /// </summary>
        ConnectionSettings Settings { get; }

        /// <summary>
        /// Gets the parent of the connection, or <c>null</c> if this
        /// connectoon doesn't have a parent.
        /// </summary>
        IConnection Parent { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is online; otherwise, <c>false</c>.
        /// </value>
        bool IsOnline { get; }

        /// <summary>
        /// Start the connection.
        /// </summary>
        ConnectionStatus Go();


        /// <summary>
        /// Starts the connection updating to the specified address.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>A <see cref="ConnectionStatus"/> to indicate the success of the asynchronous connection attempt.</returns>
        ConnectionStatus Go(ConnectionSettings settings);

        /// <summary>
        /// Stops this instance.
        /// </summary>
        /// <returns>A <see cref="ConnectionStatus"/> to indicate the success of the asynchronous disconnection attempt.</returns>
        ConnectionStatus Stop();

        /// <summary>
        /// Terminates this product.
        /// </summary>
        /// <returns>A <see cref="ConnectionStatus"/> to indicate the success of the asynchronous connection termination attempt.</returns>
        ConnectionStatus Terminate();
    }
}
