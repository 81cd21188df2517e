/*
 * Names the control mode field as a single-member pumping mode key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PumpingMode
{
    public enum PumpingModeSetupField
    {
        CmdqControlMode
    }
}
