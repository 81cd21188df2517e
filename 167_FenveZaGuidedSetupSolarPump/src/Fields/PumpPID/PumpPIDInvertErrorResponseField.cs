/*
 * Single key, PID_InvertCharacteristic, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDInvertErrorResponseField
    {
        PID_InvertCharacteristic
    }
}
