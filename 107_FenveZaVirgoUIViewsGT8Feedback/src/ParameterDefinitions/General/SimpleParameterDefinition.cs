namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.General
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;

    /// <summary>
    /// Specialized type of <see cref="ParameterDefinition"/> used when the parameter name does not depend on the current device.
    /// </summary>
    internal class SimpleParameterDefinition : ParameterDefinition
    {
        /// <summary>
        /// Name is fixed at construction and is used as given, with no interface or slot prefix.
        /// </summary>
        private readonly string _parameterName;

        /// <summary>
        /// Creates an instance of SimpleParameterDefinition for a specified parameter.
        /// </summary>
        /// <param name="viewData">Access to the device's parameters.</param>
        /// <param name="parameterName">The name of the parameter to create an instance of.</param>
        public SimpleParameterDefinition(IParameters viewData, string parameterName)
            : base(viewData)
        {
            _parameterName = parameterName;
        }

        /// <summary>
        /// Creates an instance of SimpleParameterDefinition.
        /// </summary>
        /// <param name="viewData">Access to the device's parameters.</param>
        /// <param name="parameterName">The name of the parameter to create an instance of.</param>
        /// <param name="interfaceCaption">Interface name.</param>
        public SimpleParameterDefinition(IParameters viewData, string parameterName, string interfaceCaption)
            : base(viewData)
        {
            _parameterName = parameterName;
            // Without this constructor the caption stays null.
            InterfaceCaption = interfaceCaption;
        }

        internal override string ParameterName
        {
            get
            {
                return _parameterName;
            }
        }

        /// <summary>
        /// Null when the two-argument constructor was used.
        /// </summary>
        protected string InterfaceCaption { get; private set; }

        internal override ICachedToolParameter CreateParameter()
        {
            // Always looks on the host by name; SlotNumber stays 0.
            return new SimpleFeedbackParameter(ParameterName, ViewData, InterfaceCaption);
        }
    }
}
