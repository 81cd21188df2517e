/*
 * Names the control mode and open loop control mode settings.
 */
namespace RENLEZA.Aoi.Fields.ApplySetupTab
{
    public enum ControlMode
    {
        ControlMode,
        OpenLoopControlMode,
    }
}
