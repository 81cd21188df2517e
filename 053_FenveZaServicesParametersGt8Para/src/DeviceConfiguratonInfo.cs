/*
 * Presents the drive settings held in a parameter file header through the device configuration
 * interface. The constructor copies the drive mode and region values from the header and marks the
 * configuration as saved. It takes the model and classifier from the caller when they are given,
 * and otherwise builds them from the header's own fields. Changing the mode through SetMode throws
 * NotSupportedException.
 */
namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    using FenveZa.Devices;
    using FenveZa.Devices.Implementation;
    using FenveZa.Parameters;
    using System;

    internal class DeviceConfiguratonInfo : IDeviceConfiguration
    {
        public DeviceConfiguratonInfo(ParameterFileHeader hdr,
            IClassifier betterClassifier, IModel betterModel)
        {
            this.Type = DeviceType.Drive;
            this.Mode = new Mode(string.Empty, hdr.DriveMode);
            this.Region = new Region(string.Empty, hdr.DefaultsPreviouslyLoaded);
            this.Model = betterModel ?? hdr.GetModel();
            // Without a caller's classifier, one is built from the header's family and derivative
            // with -1 as its third argument, and its device type is set to Drive so that it agrees
            // with Type.
            this.Classifier = betterClassifier ??
                new Classifier((int)hdr.DriveFamily, (int)hdr.DriveDerivative, -1)
            {
                DeviceType = DeviceType.Drive
            };
            this.Language = null;
            this.Version = null;
            this.ConfigurationState = ConfigurationState.Saved;
        }

        #region IDeviceConfiguration Members

        public ConfigurationState ConfigurationState { get; private set; }

        public event ConfigurationStateChanged ConfigurationStateChanged;

        #endregion
        #region IPropertyHolder Members

        public IClassifier Classifier { get; internal set; }

        public DeviceType Type { get; private set; }

        #endregion

        public IMode Mode { get; set; }

        public IRegion Region { get; set; }

        public IModel Model { get; set; }

        public IEnum Language { get; set; }

        public IVersion Version { get; set; }

        public bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
        {
            throw new NotSupportedException();
        }
    }
}
