/*
 * Lists the H300 hand-off-auto fields tied to the auto-mode reference: reference selection,
 * analogue input mode, PID 1 source, destination, enable and lower limit, ramp rates and network
 * protocol.
 */
namespace RENLEZA.Aoi.Fields.HandOffAuto.H300
{
    public enum AutoModeReferenceField
    {
        ReferenceSelector,
        AnalogueInput1Mode,
        Pid1FbkSource,
        Pid1Destination,
        AccelRate1,
        DecelRate1,
        NetworkProtocol,
        Pid1Enable,
        Pid1OutputLowerLimit
    }
}
