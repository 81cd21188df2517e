using FenveZa.Parameters;

namespace FenveZa.Devices
{
    /// <summary>
    /// The configuration of a device: what it is (classifier, type) and how it is set up (model,
    /// mode, region, language).
    /// </summary>
    public interface IDeviceConfiguration
    {
        IClassifier Classifier { get; }

        DeviceType Type { get; }

        IVersion Version { get; set; }

        IModel Model { get; set; }

        IMode Mode { get; set; }

        IRegion Region { get; set; }

        IEnum Language { get; set; }

        ConfigurationState ConfigurationState { get; }

        event ConfigurationStateChanged ConfigurationStateChanged;

        bool SetMode(IEnum mode, IEnum region, DefaultScope scope = DefaultScope.Drive);

        string GetDiagnosticsIdentifier();
    }
}
