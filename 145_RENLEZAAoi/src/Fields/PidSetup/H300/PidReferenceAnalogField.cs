/*
 * Names the H300 analogue PID reference fields, analogue input 2 mode and reference scaling.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.H300
{
    public enum PidReferenceAnalogField
    {
        AnalogueInput2Mode,
        Pid1RefScaling
    }
}
