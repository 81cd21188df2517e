/*
 * Cascade leader IO keys: final demand reference is 0 and final speed reference is 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Cascade
{
    public enum CascadeLeaderIOField
    {
        FinalDemandRef,
        FinalSpeedRef
    }
}
