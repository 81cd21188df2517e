namespace FenveZa.Services.Devices.Parameters
{
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Slots;
    using System;

    /// <summary>
    /// A parameter file that also carries slot data and a parameter manager; it is IDisposable, so
    /// its owner must dispose it.
    /// </summary>
    public interface IExtendedParameterFile : IParameterFile, IFileSlotData, IParameterManagerProvider, IDisposable
    {
        /// <summary>
        /// Attaches this instance to the specified parameter file.
        /// </summary>
        /// <param name="parameterFile">The parameter file.</param>
        void AttachTo(IParameterFile parameterFile);

        /// <summary>
        /// Gets the base parameter file i.e. the loaded parameter file.
        /// This may different from the purged parameter file.
        /// </summary>
        IParameterFile BaseParameterFile { get; }

        /// <summary>
        /// Defaults this instance set the given default scope.
        /// </summary>
        /// <param name="defaultScope">The default scope.</param>
        /// <returns></returns>
        bool Default(DefaultScope defaultScope);

        /// <summary>
        /// Defaults the layer to set the given default scope.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="defaultScope">The default scope.</param>
        /// <returns></returns>
        bool Default(IRegion region, DefaultScope defaultScope);

        /// <summary>
        /// Adds the option at the given slot number.
        /// </summary>
        /// <param name="slotNumber">The slot number.</param>
        /// <param name="classifier">The classifier.</param>
        /// <param name="addAllParameters">if set to <c>true</c> adds all parameter.</param>
        /// <returns>The file slot data for the new option</returns>
        IFileSlotData AddOption(int slotNumber, IClassifier classifier, bool addAllParameters);

        /// <summary>
        /// Loads parameters into this instance for the device.
        /// </summary>
        ParameterFileStatus LoadForDevice(string filepath, IDevice device);
    }
}
