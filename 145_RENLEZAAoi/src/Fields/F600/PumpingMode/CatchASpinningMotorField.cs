/*
 * Single-member enum naming the catch-a-spinning-motor field of pumping mode setup.
 */
namespace RENLEZA.Aoi.Fields.F600.PumpingMode
{
    public enum CatchASpinningMotorField
    {
        CatchASpinningMotor
    }

}
