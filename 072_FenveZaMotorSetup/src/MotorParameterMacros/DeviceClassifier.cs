using FenveZa.Devices;

namespace FenveZa.MotorSetup.MotorParameterMacros
{
    /// <summary>
    /// Classifiers of the drives whose motor pole count the macros treat differently.
    /// </summary>
    public enum DeviceClassifier
    {
        // The Commander C PM drive (product id assumed; the tree names no ClassicPMAC product).
        ClassicPMAC = Products.CommanderC300PM
    }
}
