/*
 * Declares integer-backed field identifier enums for the status and volume-and-flow screens. Every
 * member takes its implicit zero-based value, so the same member name stands for different numbers
 * in different enums.
 */
using FenveZa.GuidedSetup.SolarPump.Fields.VolumeAndFlow;

namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum VolumeAndFlowIndicationField
    {
        Flow,
        Volume
    }

    public enum VolumeAndFlowIndicationDigitalField
    {
        VolumeResetInput
    }
}

namespace FenveZa.GuidedSetup.SolarPump.Fields.VolumeAndFlow
{
    public enum VolumeAndFlowMonitoringField
    {
        AveragePower,
        FinalDemandRef,
        FinalSpeedRef,
        /// <summary>
        /// Flow is 3 here, 0 in VolumeAndFlowIndicationField and 2 in
        /// VolumeAndFlowMonitoringFieldOL_GT8. Casting the integer across these enums picks a
        /// different member or an undefined value, so convert between them by name.
        /// </summary>
        Flow,
        Volume
    }

    public enum VolumeAndFlowMonitoringFieldOL_GT8
    {
        AveragePower,
        PostRampReference,
        Flow,
        Volume
    }

    public enum VolumeAndFlowMonitoringBitsField
    {
        VolumeResetInput,
        StoppedDueToVolumePumped
    }

    public enum EstimatedFlowField
    {
        EstimatedFlowPowerAtNoFlow,
        EstimatedFlowPowerAtMaxFrequency,
        EstimatedFlowFlowAtMaxFrequency
    }

    public enum EstimatedFlowIOField
    {
        VolumeResetInput
    }

    public enum StopOnVolumeField
    {
        VolumePumpedStopthreshold
    }
}
