/*
 * Decides whether a feedback source has an encoder attached by testing its encoder type value
 * against one of two sentinels, with the rule chosen by the source.
 */
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Helpers
{
    public static class EncoderInUseChecker
    {
        /// <summary>
        /// Sentinel encoder type values compared against encTypeValue: -1 and 0.
        /// </summary>
        public enum NotInUseEncTypes
        {
            Discovery = -1,
            None = 0
        }

        /// <summary>
        /// Slot P1 sources always count as attached, DriveP1 unless the value is -1, and the P2
        /// sources unless it is 0; other sources give false. Example: 0 on DriveP1 gives true, on
        /// DriveP2 false.
        /// </summary>
        public static bool IsEncoderInUse(int encTypeValue, FeedbackSource source)
        {
            bool isAttached = false;

            switch (source)
            {
                case FeedbackSource.Slot1P1:
                case FeedbackSource.Slot2P1:
                case FeedbackSource.Slot3P1:
                    isAttached = true;
                    break;
                case FeedbackSource.DriveP1:
                    isAttached = !(encTypeValue == (long)NotInUseEncTypes.Discovery);
                    break;
                case FeedbackSource.DriveP2:
                case FeedbackSource.Slot1P2:
                case FeedbackSource.Slot2P2:
                case FeedbackSource.Slot3P2:
                    isAttached = (encTypeValue != (long)NotInUseEncTypes.None);
                    break;
                default:
                    break;
            }

            return isAttached;
        }
    }
}
