namespace FenveZa.Services.Devices.Parameters
{
    using System.Collections.Generic;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Parameters;

    /// <summary>
    /// Reads custom menu data from a device, either from the device alone or from the device
    /// together with its options.
    /// </summary>
    public interface ICustomMenuExtractor
    {
        /// <summary>
        /// Gets the custom menus and menu 0 overrides that are either in the device or in its options
        /// </summary>
        IParameterFile GetCustomMenusFromDeviceAndOptions(IDevice device);

        /// <summary>
        /// Gets the custom menus from the device
        /// </summary>
        IParameterFile GetCustomMenus(IDevice device);

        /// <summary>
        /// Gets the menu customisation data.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        IEnumerable<MenuCustomisationData> GetMenuCustomisationData(IDevice device);
    }
}
