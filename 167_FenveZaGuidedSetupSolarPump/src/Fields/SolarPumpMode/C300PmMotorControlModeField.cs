/*
 * Single key, ControlMode, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.SolarPumpMode
{
    public enum C300PmMotorControlModeField
    {
        ControlMode
    }
}
