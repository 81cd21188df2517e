/*
 * Holds the single F600 PID feedback analogue input I/O field.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidFeedbackAnalogInputIo
    {
        CmdqPidFeedback
    }
}
