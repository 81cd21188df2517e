/*
 * Names the maximum reference clamp and AMC position control speed clamp fields.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum UnitConfigSpeedFieldSpeedLimit
    {
        MaxReferenceClamp,
        AmcPositionControlSpeedClamp
    }
}
