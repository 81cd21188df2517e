namespace FenveZa.Services.Devices.Commands
{
    using FenveZa.Devices;

    /// <summary>
    /// Handles one named command for a device; callers check CanExecute before calling Execute.
    /// </summary>
    public interface IDeviceCommandHandler
    {
        /// <summary>
        /// Determines whether command can be executed for the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute] the specified device; otherwise, <c>false</c>.
        /// </returns>
        bool CanExecute(IDevice device);

        /// <summary>
        /// Executes the command on the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if successful; <c>false</c> otherwise.</returns>
        bool Execute(IDevice device);
    }

    /// <summary>
    /// Metadata that pairs a handler with a command name and the product ids it applies to, so a
    /// handler can be chosen without creating it first.
    /// </summary>
    public interface IDeviceCommandHandlerMetadataView
    {
        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>
        /// The name of the command.
        /// </value>
        string CommandName { get; }

        /// <summary>
        /// Gets the product ids.
        /// </summary>
        /// <value>
        /// The product ids.
        /// </value>
        int[] ProductIds { get; } 
    }

    /// <summary>
    /// Picks the handler that matches both the device and the command name.
    /// </summary>
    public interface IDeviceCommandHandlerService
    {
        /// <summary>
        /// Gets the handler for the specified device and command
        /// </summary>
        IDeviceCommandHandler GetHandler(IDevice device, string commandName);
    }
}
