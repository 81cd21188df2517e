/*
 * Enumerations naming PID setup fields, one enum per section: differential and
 * proportional-integral gains, enable, feedback scaling, filter and loss action, the preset
 * reference tied to feedback loss, IO setpoint selection inputs, four setpoints indexed 0 to 3,
 * and reference and feedback inversion.
 */
namespace RENLEZA.Aoi.Fields.F600.PidSetup
{
    public enum PidDiffGainsField
    {
        Pid1DifferentialGain
    }

    public enum PidEnableField
    {
        Pid1Enable
    }

    public enum PidFeedbackField
    {
        CmdqPidFeedbackMinScalingUu,
        CmdqPidFeedbackMaxScalingUu,
        CmdqPidFeedbackFilterTc,
        CmdqPidFeedbackLossAction
    }

    public enum PidFeedbackLossField
    {
        PresetReference3
    }

    public enum PidIoReferenceField
    {
        CmdqPidSetpointSelectIn0,
        CmdqPidSetpointSelectIn1
    }

    public enum PidPropIntGainsField
    {
        Pid1ProportionalGain,
        Pid1IntegralGain
    }

    public enum PidSetpointField
    {
        CmdqPidSetpoint0Uu,
        CmdqPidSetpoint1Uu,
        CmdqPidSetpoint2Uu,
        CmdqPidSetpoint3Uu
    }

    public enum PidSetupInvertField
    {
        Pid1RefInvert,
        Pid1FbkInvert
    }
}
