using FenveZa.Devices;
using FenveZa.Devices.Implementation;

namespace FenveZa.Parameters.Raw
{
    /// <summary>
    /// Device Configuration stored in a RawParameterFile that is used when interpreting
    /// parameters.
    /// </summary>
    internal partial class DeviceConfiguratonInfo : IDeviceConfiguration
    {
        /// <summary>
        /// Cosntructs a new DeviceConfiguraton object
        /// </summary>
        /// <param name="hdr">Header of the parameter file</param>
        /// <param name="betterClassifier">Optional classifier</param>
        /// <param name="betterModel">Optional model</param>
        public DeviceConfiguratonInfo(RawParameterFileHeader hdr, IClassifier betterClassifier, IModel betterModel)
        {
            // The header only describes drives, so type and configuration state are fixed.
            Type = DeviceType.Drive;
            Mode = new Mode(string.Empty, hdr.DriveMode);
            Region = new Region(string.Empty, hdr.DefaultsPreviouslyLoaded);
            Language = null;

            // Version is unknown from .RDP files if the DatabaseVersion is zero
            if (hdr.DatabaseVersion == 0)
                Version = null;
            else
                Version = new Version(string.Empty, hdr.FullDatabaseVersion);

            ConfigurationState = ConfigurationState.Configured;

            // use betterModel where possible
            Model = betterModel ?? hdr.GetModel();

            // if betterClassifier is NULL generate one using the ClassId field of the file header.
            Classifier = betterClassifier ?? new Classifier((int)hdr.DriveFamily, (int)hdr.DriveDerivative, -1) { DeviceType = DeviceType.Drive };
        }

        public bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
        {
            // Configuration read from a file cannot be changed, so mode changes are rejected.
            throw new System.NotSupportedException();
        }

        #region IDeviceConfiguration Members
        /// <summary>
        /// Gets this Device Classifiers.
        /// </summary>
        public IClassifier Classifier { get; internal set; }

        /// <summary>
        /// Gets the actual device type.
        /// </summary>
        public DeviceType Type { get; private set; }

        /// <summary>
        /// Gets and sets the operating mode.
        /// </summary>
        public IMode Mode { get; set; }

        /// <summary>
        /// Gets the defaults region.
        /// </summary>
        public IRegion Region { get; set; }

        /// <summary>
        /// Gets the actual drive model.
        /// </summary>
        public IModel Model { get; set; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        public IEnum Language { get; set; }

        /// <summary>
        /// Gets version of the device.
        /// </summary>
        public IVersion Version { get; set; }

        /// <summary>
        /// Gets the devices configuration state.
        /// </summary>
        public ConfigurationState ConfigurationState { get; private set; }

        /// <summary>
        /// Fires when the configuration state of this device changes.
        /// </summary>
        public event ConfigurationStateChanged ConfigurationStateChanged;
        #endregion
    }
}
