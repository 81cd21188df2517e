/*
 * PostRampReference replaces the two final references here and comes before AverageLoad.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.DryWell
{
    public enum DryWellMonitoringFieldOL_GT8
    {
        PostRampReference,
        AverageLoad
    }
}
