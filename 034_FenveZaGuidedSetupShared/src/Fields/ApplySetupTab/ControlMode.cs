/*
 * Apply setup tab field keys for control mode and open-loop control mode.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.ApplySetupTab
{
    public enum ControlMode
    {
        ControlMode,
        OpenLoopControlMode,
    }
}
