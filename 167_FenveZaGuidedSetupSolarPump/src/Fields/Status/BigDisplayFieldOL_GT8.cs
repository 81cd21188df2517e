/*
 * Like BigDisplayField, but PostRampReference replaces both final references, so AverageLoad is 6.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum BigDisplayFieldOL_GT8
    {
        OperatingStatus,
        DriveStatus,
        ActiveAlarm,
        PostRampReference,
        DcLinkVoltage,
        AveragePower,
        AverageLoad
    }
}
