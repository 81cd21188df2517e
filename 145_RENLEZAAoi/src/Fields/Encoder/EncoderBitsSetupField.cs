/*
 * Names the comms bits, rotary turns bits and lines per rev settings, in P1, P2 and unprefixed
 * forms.
 */
namespace RENLEZA.Aoi.Fields.Encoder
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
        LinesPerRev
    }
}
