/*
 * Internal list of advanced encoder setting names; P1 and P2 variants sit next to unprefixed ones
 * such as FeedbackFilter, FeedbackReverse and the reference settings.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderAdvancedSetupField
    {
        P1ErrorDetectionLevel,
        P2ErrorDetectionLevel,
        P1AdditionalPowerUpDelay,
        P2AdditionalPowerUpDelay,
        P1FeedbackFilter,
        P2FeedbackFilter,
        FeedbackFilter,
        P2FeedbackReverse,
        FeedbackReverse,
        MaximumReference,
        ReferenceScaling,
        ReferenceDestination
    }
}
