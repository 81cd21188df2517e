/*
 * Internal enum holding only the P1 error detection level name.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderErrorDetectionField
    {
        P1ErrorDetectionLevel
    }
}
