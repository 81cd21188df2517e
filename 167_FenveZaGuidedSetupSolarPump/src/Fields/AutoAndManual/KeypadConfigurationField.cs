/*
 * Two keypad keys: button function is 0 and power-up in auto is 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum KeypadConfigurationField
    {
        KeypadButtonFunction,
        KeypadPowerUpInAuto
    }
}
