/*
 * Internal enum naming the P1, P2 and unprefixed normalisation turns settings.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderNormalisationTurnsField
    {
        P1NormalisationTurns,
        P2NormalisationTurns,
        NormalisationTurns
    }
}
