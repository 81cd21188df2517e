/*
 * Adds a linear-versus-rotary match check on top of the encoder check inherited from
 * RefreshUiFeedbackParameter. Each subclass states whether it is linear, and the caller sets
 * IsLinearFeedbackOnPositionInterface. CheckParameterState compares the two only when checked
 * against a FeedbackViewModel.
 */
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters
{
    public abstract class LinearOrRotaryFeedbackParameter : RefreshUiFeedbackParameter
    {
        protected LinearOrRotaryFeedbackParameter(string parameterName, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : base(parameterName, data, interfaceCaption, encoderTypes)
        {
        }

        protected LinearOrRotaryFeedbackParameter(ParameterNumber parameterNumber, IParameters data, string interfaceCaption, EncoderType[] encoderTypes)
            : base(parameterNumber, data, interfaceCaption, encoderTypes)
        {
        }

        /// <summary>
        /// Must be set before CheckParameterState runs. It defaults to false, so a linear subclass
        /// reports a mismatch until this is set.
        /// </summary>
        internal bool IsLinearFeedbackOnPositionInterface { get; set; }

        public override UiValidStatus CheckParameterState(object checkObject)
        {
            UiValidStatus result = base.CheckParameterState(checkObject);

            if (checkObject is FeedbackViewModel)
            {
                // A ParameterFailed or ParameterMigrationFailed result from the base is kept.
                // Otherwise the match decides; for example, a rotary parameter on a linear
                // interface turns Valid into ParameterMigrationFailed.
                if (result != UiValidStatus.ParameterMigrationFailed && result != UiValidStatus.ParameterFailed)
                {
                    result = IsLinearFeedback == IsLinearFeedbackOnPositionInterface
                                 ? UiValidStatus.Valid
                                 : UiValidStatus.ParameterMigrationFailed;
                    ParameterValidState = result;
                }

                // The error text depends on the match alone, so it is set even when the base
                // failure result is kept.
                LogicErrorText = IsLinearFeedback == IsLinearFeedbackOnPositionInterface
                                     ? string.Empty
                                     : LogicErrorTextWhenNotValid;
            }

            return result;
        }

        public abstract bool IsLinearFeedback { get; }

        internal abstract string LogicErrorTextWhenNotValid { get; }
    }
}
