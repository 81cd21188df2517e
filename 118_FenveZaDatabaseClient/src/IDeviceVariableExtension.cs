namespace FenveZa.DatabaseClient
{
    using FenveZa.Devices;

    /// <summary>
    /// Provides a method for extending the way the model
    /// provides the limits of a variable
    /// </summary>
    public interface IDeviceVariableExtension
    {
        /// <summary>
        /// Gets the minimum value of this variable.
        /// </summary>
        /// <param name="device">The device on which the method is run</param>
        /// <returns>The minimum in the units of the IDevice.</returns>
        decimal Minimum(IDevice device);

        /// <summary>
        /// Gets the maximum value of this variable.
        /// The object implementing this should have used the IDD calculations
        /// to determine the maximum.
        /// </summary>
        /// <param name="device">The device on which the method is run</param>
        /// <returns>The maximum in the units of the IDevice.</returns>
        decimal Maximum(IDevice device);
    }
}
