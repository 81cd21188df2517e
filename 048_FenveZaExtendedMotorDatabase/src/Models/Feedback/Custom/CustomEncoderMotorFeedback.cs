/*
 * Encoder feedback entry that only adds the IEncoderCustomMotorFeedback marker to
 * EncoderMotorFeedback. Its internal constructor passes the builder to the base, and
 * DatabaseEntryBuilder.Build creates it for custom PositionFeedback entries.
 */
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Feedback.Custom;

namespace FenveZa.ExtendedMotorDatabase.Models.Feedback.Custom
{
    public class CustomEncoderMotorFeedback : EncoderMotorFeedback, IEncoderCustomMotorFeedback
    {
        #region Construction

        //---------------------------------------------------------------------
        //! \brief   Initializes a new instance of the CustomEncoderMotorFeedback class.
        //---------------------------------------------------------------------
        internal CustomEncoderMotorFeedback(IDatabaseEntryBuilder builder)
            : base(builder)
        {
        }

        #endregion
    }
}
