using FenveZa.Devices;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers
{
    /// <summary>
    /// The option modules the encoder simulation offers as sources. FM037's product id is given nowhere:
    /// taken as the universal encoder option (chosen).
    /// </summary>
    internal static class DeviceClassifier
    {
        public const int FM037 = Products.SiUniversalEncoder;
    }
}
