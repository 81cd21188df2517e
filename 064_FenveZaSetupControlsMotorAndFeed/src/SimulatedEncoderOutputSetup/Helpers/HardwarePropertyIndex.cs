/*
 * Hardware property indexes: Divider is implicitly 0, MarkerLock explicitly 1.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers
{
    public enum HardwarePropertyIndex
    {
        Divider,
        MarkerLock = 1
    }
}
