namespace FenveZa.DatabaseClient
{
    using FenveZa.Devices;

    /// <summary>
    /// Provides the ability to call some methods when wrapping devices
    /// </summary>
    public interface IDeviceMethodExtension
    {
        /// <summary>
        /// A method for evaluating.
        /// </summary>
        /// <param name="device">The device that the method is run on</param>
        /// <param name="arg1">The argument for the method</param>
        /// <param name="arg2">The second argument for the method</param>
        /// <returns>The results of the function</returns>
        object Method(IDevice device, object arg1, object arg2);
    }
}
