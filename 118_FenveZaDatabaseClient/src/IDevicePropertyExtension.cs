namespace FenveZa.DatabaseClient
{
    using FenveZa.Devices;

    /// <summary>
    /// The interface for reading a less common property value 
    /// of a device on the server. The properties are 
    /// usually supplied with extra IDD information at this 
    /// layer and are thus less performant, but allow flexibility 
    /// in returning alternative functionality.
    /// </summary>
    public interface IDevicePropertyExtension
    {
        /// <summary>
        /// Gets the property of a device
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The property</returns>
        object GetProperty(IDevice device);

        /// <summary>
        /// Sets the property of a device
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="arg1">The argument for the setting.
        /// This can be a string or other class</param>
        /// <param name="arg2">The second argument for the setting.
        /// This can be a string or other class.</param>
        /// <param name="arg3">The third argument for the setting.
        /// This can be a string or other class.</param>
        /// <returns>Whether this worked</returns>
        /// <example>arg1 = Menu, arg2 = Parameter, and arg3 = ValueString</example>
        bool SetProperty(IDevice device, object arg1, object arg2, object arg3);
    }
}
