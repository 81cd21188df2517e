/*
 * Values a status-and-alarms indicator can take, from Offline to Info.
 */
namespace FenveZa.Setup.Services.Devices.Monitors
{
    public enum StatusAndAlarmsState
    {
        Offline,
        Ok,
        Trip,
        Alarm,
        Info
    }
}
