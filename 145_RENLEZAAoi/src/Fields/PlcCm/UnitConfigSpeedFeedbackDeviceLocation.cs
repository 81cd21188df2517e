/*
 * Holds the motor control feedback field, the same member as MotorControlFeedbackField.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum UnitConfigSpeedFeedbackDeviceLocation
    {
        MotorControlFbck,
    }
}
