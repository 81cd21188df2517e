using FenveZa.FeedbackSetup.Strings;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.Parameters
{
    /// <summary>
    /// Base class for Linear/Rotary positition feedback parameters
    /// </summary>
    public abstract class LinearOrRotaryFeedbackParameter : SimpleFeedbackParameter
    {
        protected LinearOrRotaryFeedbackParameter(IParameter parameter, string interfaceCaption, EncoderType[] encoderTypes) : 
            base(parameter, interfaceCaption, encoderTypes) { }

        /// <summary>
        /// Set from outside to say whether the position interface is configured for linear
        /// feedback; compared with IsLinearFeedback on every check.
        /// </summary>
        internal bool IsLinearFeedbackOnPositionInterface { get; set; }

        /// <summary>
        /// True if this is a Linear position interface parameter
        /// </summary>
        public abstract bool IsLinearFeedback { get; }

        /// <summary>
        /// Gets error text to display when IsValid is false
        /// </summary>
        internal abstract string LogicErrorTextWhenNotValid { get; }

        /// <summary>
        /// Checks that the parameter can be accepted. Updates UI State or text if necessary
        /// </summary>
        public override UiValidStatus CheckParameterState(object checkObject)
        {
            // The base check runs first so its range result is kept; only MinValueTooHigh and
            // MaxValueTooLow survive the linear/rotary check below.
            var originalState = base.CheckParameterState(checkObject);
            if (originalState != UiValidStatus.MinValueTooHigh && originalState != UiValidStatus.MaxValueTooLow)
            {
                // A linear/rotary mismatch is reported as MinValueTooHigh, which ParameterFactory
                // still accepts, so the parameter stays listed but is flagged.
                originalState = IsLinearFeedback == IsLinearFeedbackOnPositionInterface
                                    ? UiValidStatus.Valid
                                    : UiValidStatus.MinValueTooHigh;
                // The state is stored again here because the check above may have replaced the
                // base result.
                ParameterValidState = originalState; //need to update in case checkObject has been specified
            }
            // The error text follows the mismatch even when a range status was kept, so a range
            // failure can still show the linear/rotary message.
            LogicErrorText = IsLinearFeedback == IsLinearFeedbackOnPositionInterface ? string.Empty : LogicErrorTextWhenNotValid; 
            return originalState;
        }
    }
}
