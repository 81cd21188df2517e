/*
 * Marks a feedback parameter as rotary. The base linear/rotary check then passes only when the
 * position interface does not report linear feedback, and this class gives the text shown on a
 * mismatch.
 */
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters
{
    public class RotaryFeedbackParameter : LinearOrRotaryFeedbackParameter
    {
        internal RotaryFeedbackParameter(string parameterName, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : base(parameterName, data, interfaceCaption, encoderTypes)
        {
        }

        internal RotaryFeedbackParameter(ParameterNumber parameterNumber, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : base(parameterNumber, data, interfaceCaption, encoderTypes)
        {
        }

        /// <summary>
        /// Always false, so a mismatch arises whenever IsLinearFeedbackOnPositionInterface is true.
        /// </summary>
        public override bool IsLinearFeedback
        {
            get { return false; }
        }

        internal override string LogicErrorTextWhenNotValid
        {
            get { return SR.RevFeedbackLinearSelected; }
        }
    }
}
