/*
 * Field keys for normalisation turns on P1 and P2, plus an unprefixed form.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderNormalisationTurnsField
    {
        P1NormalisationTurns,
        P2NormalisationTurns,
        NormalisationTurns,
    }
}
