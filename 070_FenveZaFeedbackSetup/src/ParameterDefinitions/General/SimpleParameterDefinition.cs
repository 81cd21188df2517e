/*
 * Looks up a parameter by its exact name, with no interface prefix or slot number, and wraps it in
 * a SimpleFeedbackParameter that carries an optional caption.
 */
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.FeedbackSetup.Parameters;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.General
{
    internal class SimpleParameterDefinition : ParameterDefinition
    {
        private readonly string _parameterName;

        public SimpleParameterDefinition(IDeviceParameterAccessor parameterSource, string parameterName, string interfaceCaption = null) : base(parameterSource)
        {
            _parameterName = parameterName;
            InterfaceCaption = interfaceCaption;
        }

        internal override string ParameterName => _parameterName;

        protected string InterfaceCaption { get; private set; }

        internal override IParameter CreateParameter()
        {
            // A null accessor or a failed lookup both give null, so the caller gets no parameter
            // rather than an exception.
            var param = ParameterSource?.Parameter(ParameterName);

            return param == null ? null : new SimpleFeedbackParameter(param, InterfaceCaption);
        }
    }
}
