/*
 * Describes the configuration of a file-based device taken from a parameter file header. The
 * constructor prefers a model and classifier passed in and otherwise derives them from the header;
 * mode and region come from the header's drive mode and defaults fields, language and version stay
 * null, and the state is set to Matched.
 */
using System;
using FenveZa.Common.Extensions;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Properties;

namespace FenveZa.Parameters.RawParameterFile
{
    class DeviceConfiguratonInfo : IDeviceConfiguration
    {
        public DeviceConfiguratonInfo(ParameterFileHeader hdr, IClassifier betterClassifier, IModel betterModel)
        {
            Type = DeviceType.FileBased;
            Mode = new Mode("", hdr.DriveMode);
            Region = new Region("", hdr.DefaultsPreviouslyLoaded);
            Language = null;
            Version = null;
            ConfigurationState = ConfigurationState.Matched;
            Model = betterModel ?? hdr.GetModel();
            Classifier = betterClassifier ?? new Classifier(hdr.DriveFamily, hdr.DriveDerivative, -1) { DeviceType = DeviceType.Device, ModelText = "" };

        }

        /// <summary>
        /// Mode and region cannot be changed on this configuration; the call always throws
        /// NotSupportedException.
        /// </summary>
        public bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
        {
            throw new NotSupportedException();
        }

        public IClassifier Classifier { get; internal set; }

        public DeviceType Type { get; private set; }

        public IMode Mode { get; set; }

        public IRegion Region { get; set; }

        public IModel Model { get; set; }

        public IEnum Language { get; set; }

        public IVersion Version { get; set; }

        public ConfigurationState ConfigurationState { get; private set; }

        public event ConfigurationStateChanged ConfigurationStateChanged;
    }
}
