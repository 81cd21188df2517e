using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.Base
{
    /// <summary>
    /// Intermediate class that needs its hands on two paramters - P1XX and P1X
    /// </summary>
    internal abstract class ParameterPairDefinition : ParameterDefinition
    {
        /// <summary>
        /// Adds only the base name that subclasses combine with an interface number or slot to form
        /// the full parameter name.
        /// </summary>
        protected ParameterPairDefinition(IDeviceParameterAccessor parameterSource)
            : base(parameterSource)
        {
        }

        /// <summary>
        /// Gets the base parameter name.  This will be for a 'standard' encoder, so need a prefix to select different
        /// parameter for the slot specific SI encoder and extended comms options.
        /// </summary>
        protected abstract string BaseParameterName { get; }
    }

    /// <summary>
    /// Intermediate class to obtain IParameters from an IDeviceParameterAccessor
    /// </summary>
    internal abstract class ParameterDefinition
    {
        /// <summary>
        /// Construct an instance of a parameter definition to create a DSL <see cref="IParameter"/>
        /// </summary>
        /// <param name="parameterSource">A <see cref="IDeviceParameterAccessor"/> to create an <see cref="IParameter"/> from</param>
        protected ParameterDefinition(IDeviceParameterAccessor parameterSource) =>
            ParameterSource = parameterSource;

        /// <summary>
        /// Gets the name of the parameter to obtain
        /// </summary>
        internal abstract string ParameterName { get; }

        /// <summary>
        /// Zero unless a subclass overrides it; passed to the accessor along with the name when a
        /// parameter is looked up.
        /// </summary>
        internal virtual int SlotNumber { get; } = 0;

        /// <summary>
        /// Gets the <see cref="IDeviceParameterAccessor"/> that provides DSL <see cref="IParameter"/> for this definition
        /// </summary>
        protected IDeviceParameterAccessor ParameterSource { get; }

        /// <summary>
        /// Creates an instance of this parameter
        /// </summary>
        internal abstract IParameter CreateParameter();
    }
}
