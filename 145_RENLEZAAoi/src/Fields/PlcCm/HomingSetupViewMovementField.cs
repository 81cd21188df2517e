/*
 * Names the AMC maximum allowed move and home complete window fields for homing.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum HomingSetupViewMovementField
    {
        AmcMaximumAllowedMove,
        AmcHomeCompleteWindow
    }
}
