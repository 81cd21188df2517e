/*
 * Names the PID feedback low mode, delay and threshold, plus the at-setpoint band.
 */
namespace RENLEZA.Aoi.Fields.F600.PidThresholds
{
    public enum PidThresholdsLowSetupField
    {
        CmdqPidFeedbackLowMode,
        CmdqPidFeedbackLowDelay,
        CmdqPidFeedbackLowThresholdUu,
        CmdqPidAtSetpointBandUu,
    }
}
