/*
 * Field keys for encoder comms bits, rotary turns bits and lines per rev, for port P1 and P2 and
 * in unprefixed forms.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderBitsSetupField
    {
        P1CommsBits,
        P2CommsBits,
        P1RotaryTurnsBits,
        P2RotaryTurnsBits,
        TurnsBits,
        P1RotaryLinesPerRev,
        P2RotaryLinesPerRev,
        LinesPerRev,
    }
}
