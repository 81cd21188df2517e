/*
 * Cascade monitoring keys: operating status, final demand and speed references, and
 * PresetReference2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Cascade
{
    public enum CascadeMonitoringField
    {
        OperatingStatus,
        FinalDemandRef,
        FinalSpeedRef,
        PresetReference2
    }
}
