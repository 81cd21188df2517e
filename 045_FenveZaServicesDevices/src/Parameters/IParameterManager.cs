namespace FenveZa.Services.Devices.Parameters
{
    using FenveZa.Devices;
    using FenveZa.Parameters.Values;
    using System;

    /// <summary>
    /// A parameter manager that is itself an IDevice and also wraps a Device; it is IDisposable, so
    /// its owner must dispose it.
    /// </summary>
    public interface IParameterManager : IDevice, IDisposable
    {
        /// <summary>
        /// Gets the override file.
        /// </summary>
        /// <value>
        /// The override file.
        /// </value>
        string OverrideFile { get; }

        /// <summary>
        /// Connects the specified value provider.
        /// </summary>
        /// <param name="valueProvider">The value provider.</param>
        void Connect(IValueProvider valueProvider);
        /// <summary>
        /// Connects the manager to a classifier.
        /// </summary>
        void Connect(IClassifier classifier);
        /// <summary>
        /// Connects the manager to an existing device.
        /// </summary>
        void Connect(IDevice device);

        /// <summary>
        /// Connects the specified configuration of the device is used to construct the parameter manager.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        void ConnectWithConfiguration(IDeviceConfiguration configuration);

        /// <summary>
        /// Whether the specified parameter can be overridden
        /// </summary>
        /// <param name="menu">The menu number</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="field">The field</param>
        bool CanOverride(int menu, int parameter, string field);

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        IDevice Device { get; }
    }
}
