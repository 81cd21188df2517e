/*
 * Names the keypad power-up-in-auto field as a single-member key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto
{
    public enum HandOffAutoPowerUpInAutoField
    {
        CmdqKeypadPowerupInAuto
    }
}
