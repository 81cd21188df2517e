/*
 * Marks a feedback parameter as linear. The linear/rotary check in the base class then passes only
 * when the position interface also reports linear feedback, and this class supplies the error text
 * shown when it does not.
 */
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Strings;
using System.Windows.Controls;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters
{
    public class LinearFeedbackParameter : LinearOrRotaryFeedbackParameter
    {
        internal LinearFeedbackParameter(string parameterName, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : base(parameterName, data, interfaceCaption, encoderTypes)
        {
        }

        internal LinearFeedbackParameter(ParameterNumber parameterNumber, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : base(parameterNumber, data, interfaceCaption, encoderTypes)
        {
        }

        /// <summary>
        /// Always true. The base check compares this value with
        /// IsLinearFeedbackOnPositionInterface.
        /// </summary>
        public override bool IsLinearFeedback
        {
            get { return true; }
        }

        internal override string LogicErrorTextWhenNotValid
        {
            get { return SR.LinFeedbackParameterSelectedText; }
        }
    }
}
