/*
 * Names the AMC hard-stop torque threshold and delay time fields for the homing setup view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum HomingSetupViewHardStopField
    {
        AmcHardStopTorqueThreshold,
        AmcHardStopDelayTime
    }
}
