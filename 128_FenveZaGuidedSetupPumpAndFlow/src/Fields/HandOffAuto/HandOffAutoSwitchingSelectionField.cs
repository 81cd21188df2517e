/*
 * Names the hand-off-auto input mode field as a single-member key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto
{
    public enum HandOffAutoSwitchingSelectionField
    {
        CmdqHandOffAutoInputMode
    }

}
