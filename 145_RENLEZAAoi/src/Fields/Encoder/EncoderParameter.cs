/*
 * Maps encoder setting names to fixed numeric identifiers, with P1 settings between 3033 and 3051
 * and P2 settings between 3133 and 3151.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderParameter
    {
        /// <summary>
        /// Values are explicit, so casting a member to int yields its identifier; for example,
        /// (int)P1CommsBits is 3035.
        /// </summary>
        P1RotaryTurnsBits               = 3033,
        P1RotaryLinesPerRev             = 3034,
        P1CommsBits                     = 3035,
        P1SupplyVoltage                 = 3036,
        P1CommsBaudRate                 = 3037,
        P1DeviceType                    = 3038,
        P1TerminationSelect             = 3039,
        P1ErrorDetectionLevel           = 3040,
        P1AutoConfigSelect              = 3041,
        P1FeedbackFilter                = 3042,
        P1AdditionalPowerUpDelay        = 3049,
        P1LinearFeedback                = 3051,

        /// <summary>
        /// Each P2 value is its P1 counterpart plus 100: P1FeedbackFilter is 3042 and
        /// P2FeedbackFilter is 3142.
        /// </summary>
        P2RotaryTurnsBits               = 3133,
        P2RotaryLinesPerRev             = 3134,
        P2CommsBits                     = 3135,
        P2SupplyVoltage                 = 3136,
        P2CommsBaudRate                 = 3137,
        P2DeviceType                    = 3138,
        P2TerminationSelect             = 3139,
        P2ErrorDetectionLevel           = 3140,
        P2AutoConfigSelect              = 3141,
        P2FeedbackFilter                = 3142,
        P2AdditionalPowerUpDelay        = 3149,
        P2LinearFeedback                = 3151
    }
}
