/*
 * Holds the motor control feedback field, the same member as
 * UnitConfigSpeedFeedbackDeviceLocation.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum MotorControlFeedbackField
    {
        MotorControlFbck,
    }
}
