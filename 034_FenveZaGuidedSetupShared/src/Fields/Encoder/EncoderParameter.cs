/*
 * Maps encoder port settings to fixed integer parameter numbers: P1 settings fall from 3033 to
 * 3051 and P2 settings from 3133 to 3151.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderParameter : int
    {
        P1RotaryTurnsBits = 3033,
        P1RotaryLinesPerRev = 3034,
        P1CommsBits = 3035,
        P1SupplyVoltage = 3036,
        P1CommsBaudRate = 3037,
        P1DeviceType = 3038, // I/O MODE
        P1TerminationSelect = 3039, // Termination
        P1ErrorDetectionLevel = 3040,
        P1AutoConfigSelect = 3041,
        P1FeedbackFilter = 3042,
        /// <summary>
        /// The P1 numbers skip 3043 to 3048 and 3050; no entry here takes them.
        /// </summary>
        P1AdditionalPowerUpDelay = 3049,
        P1LinearFeedback = 3051,

        /// <summary>
        /// Each P2 entry is its P1 counterpart plus 100; for example, P1CommsBits 3035 gives
        /// P2CommsBits 3135, and the pairs follow this offset.
        /// </summary>
        P2RotaryTurnsBits = 3133,
        P2RotaryLinesPerRev = 3134,
        P2CommsBits = 3135,
        P2SupplyVoltage = 3136,
        P2CommsBaudRate = 3137,
        P2DeviceType = 3138,
        P2TerminationSelect = 3139,
        P2ErrorDetectionLevel = 3140,
        P2AutoConfigSelect = 3141,
        P2FeedbackFilter = 3142,
        P2AdditionalPowerUpDelay = 3149,
        P2LinearFeedback = 3151,
    }
}
