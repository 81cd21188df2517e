/*
 * Field keys for advanced encoder setup. Port P1 and P2 entries sit beside unprefixed ones such as
 * FeedbackFilter and FeedbackReverse, and values follow declaration order from zero.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderAdvancedSetupField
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
        ReferenceDestination,
    }
}
