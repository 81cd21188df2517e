/*
 * Unknown is zero, so an unset MotorType reads as Unknown.
 */
namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes
{
    public enum MotorType
    {
        Unknown = 0,
        Asynchronous = 1,
        Servo = 2,
        RPM = 3,
        RPMNoEnc = 4,
        Elevator = 5,
        ElevatorNA = 6
    }
}
