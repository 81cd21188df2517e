/*
 * Names the manual clean input field as a single-member enum key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cleaning
{
    public enum ManualCleanIoField
    {
        CmdqCleanManualInput
    }
}
