/*
 * Like CascadeMonitoringField, but PostRampReference replaces both final references, leaving three
 * keys.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Cascade
{
    public enum CascadeMonitoringFieldOL_GT8
    {
        OperatingStatus,
        PostRampReference,
        PresetReference2
    }
}
