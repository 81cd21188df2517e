/*
 * Eight big display keys numbered 0 to 7, running from OperatingStatus to AverageLoad.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum BigDisplayField
    {
        OperatingStatus,
        DriveStatus,
        ActiveAlarm,
        FinalDemandRef,
        FinalSpeedRef,
        DcLinkVoltage,
        AveragePower,
        AverageLoad
    }
}
