/*
 * Eight operational keys numbered 0 to 7: seven outputs from AutoOperationalOutput to
 * SleepRequiredOutput, then RunDelayActive.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum OperationalIndicationField
    {
        AutoOperationalOutput,
        ManualOperationalOutput,
        CleaningRunningOutput,
        PumpRunningOutput,
        AtMaximumDriveReferenceOutput,
        PipeFillDoneOutput,
        SleepRequiredOutput,
        RunDelayActive
    }
}
