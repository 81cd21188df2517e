using FenveZa.Parameters;

namespace FenveZa.Devices
{
    /// <summary>
    /// Makes devices: an empty device of a classifier, or the device a parameter file describes.
    /// </summary>
    public interface IDeviceProvider
    {
        IDevice GetDevice(IClassifier classifier);

        IDevice GetDevice(IParameterFile parameterFile);
    }
}
