/*
 * Holds only PostRampReference, in place of both final references in CascadeLeaderIOField.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Cascade
{
    public enum CascadeLeaderIOFieldOL_GT8
    {
        PostRampReference
    }
}
