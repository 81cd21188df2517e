/*
 * Field key enum holding only the P1 error detection level entry.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderErrorDetectionField
    {
        P1ErrorDetectionLevel,
    }
}
