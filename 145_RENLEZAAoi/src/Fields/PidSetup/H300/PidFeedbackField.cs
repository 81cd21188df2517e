/*
 * Names the H300 PID feedback fields, analogue input 1 mode and feedback scaling.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.H300
{
    public enum PidFeedbackField
    {
        AnalogueInput1Mode,
        Pid1FbkScaling
    }
}
