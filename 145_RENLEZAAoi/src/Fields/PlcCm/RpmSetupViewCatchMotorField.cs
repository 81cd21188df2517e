/*
 * Holds the catch-a-spinning-motor field for the RPM setup view, the same member as
 * CatchSpinningMotorField.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum RpmSetupViewCatchMotorField
    {
        CatchASpinningMotor,
    }
}
