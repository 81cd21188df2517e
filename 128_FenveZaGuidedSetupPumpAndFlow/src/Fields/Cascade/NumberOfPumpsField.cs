/*
 * Names the single cascade number-of-pumps field as an enum key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cascade
{
    public enum NumberOfPumpsField
    {
        CmdqNumberOfPumps
    }
}
