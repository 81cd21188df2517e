/*
 * Names the single hand mode timeout field for hand-off-auto setup.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto
{
    public enum HandOffAutoHandModeTimeoutField
    {
        CmdqHandModeTimeout
    }
}
