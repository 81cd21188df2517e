using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.FeedbackSetup.Strings;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.FeedbackSetup.Parameters
{
    /// <summary>
    /// Responsible for translating between an IParameter (from DSL or PiView) and a form of parameter ready for the UI to render.
    /// </summary>
    internal class ParameterFactory
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public IDeviceParameterAccessor ParameterSource { get; }

        /// <summary>
        /// Construct a new ParameterFactory
        /// </summary>
        /// <param name="parameterSource">A <see cref="IDeviceParameterAccessor"/> to get IParameters from</param>
        internal ParameterFactory(IDeviceParameterAccessor parameterSource) => ParameterSource = parameterSource;

        /// <summary>
        /// Create a parameter
        /// </summary>
        /// <param name="parameterDefinition">A definition of the parameter to obtain</param>
        internal IParameter CreateParameter(ParameterDefinition parameterDefinition)
        {
            // A definition with a null or empty name yields no parameter rather than an error.
            var parameterName = parameterDefinition.ParameterName;

            if (string.IsNullOrEmpty(parameterName))
                return null;

            var parameter = parameterDefinition.CreateParameter();

            // Only feedback parameter wrappers can be validated, so any other IParameter is
            // dropped.
            var sfp = parameter as SimpleFeedbackParameter;
            if (sfp == null)
                return null;

            // A null check object validates against the parameter's current state.
            var state = sfp.CheckParameterState(null);

            // MinValueTooHigh is let through because it also marks a linear/rotary mismatch, which
            // must still be shown with its error text.
            if (state != UiValidStatus.Valid && state != UiValidStatus.MinValueTooHigh)
                return null;

            var logString = $"{parameter.GetType().Name} '{parameterName}'";

            Logger.Debug("Adding {0} to Parameters", logString);

            return parameter;
        }
    }

    /// <summary>
    /// Rotary wrapper: valid only while the position interface is not set for linear feedback.
    /// </summary>
    public class RotaryFeedbackParameter : LinearOrRotaryFeedbackParameter
    {
        public RotaryFeedbackParameter(IParameter parameter, string interfaceCaption, EncoderType[] encoderTypes) : base(parameter, interfaceCaption, encoderTypes) { }
        public override bool IsLinearFeedback => false;
        internal override string LogicErrorTextWhenNotValid => SR.RevFeedbackLinearSelected;
    }
}
