/*
 * Lists the control input modes with explicit values 0 to 3, and NoSelection as -1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    public enum ControlInputModeType
    {
        NoSelection = -1,
        KeypadOrSwitchedInput = 0,
        SwitchedInput = 1,
        MomentaryInput = 2,
        ControlWordOrSwitchedInput = 3
    }
}
