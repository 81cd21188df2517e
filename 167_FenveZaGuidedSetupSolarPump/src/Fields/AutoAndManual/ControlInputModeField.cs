/*
 * Single key for the control input mode parameter, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum ControlInputModeField
    {
        ControlInputMode
    }
}
