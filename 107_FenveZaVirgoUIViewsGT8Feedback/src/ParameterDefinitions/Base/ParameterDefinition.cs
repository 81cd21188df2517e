namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base
{
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

    /// <summary>
    /// Base class for tool parameter definitions.
    /// </summary>
    /// <remarks>
    /// Derive from this class, or a derived class, when it is unknown whether the tool parameter exists on the current device.
    /// To create a derived class, derive from one of the classes in
    /// FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base instead.
    /// </remarks>
    internal abstract class ParameterDefinition
    {
        /// <summary>
        /// Parameter access for the device; derived classes reach it through ViewData.
        /// </summary>
        private readonly IParameters _viewData;

        /// <summary>
        /// Gets the name of the definition's tool parameter.
        /// </summary>
        internal abstract string ParameterName { get; }

        /// <summary>
        /// Creates an instance of the tool parameter.
        /// </summary>
        /// <returns>An instance of the definition's tool parameter, as an ICachedToolParameter.</returns>
        internal abstract ICachedToolParameter CreateParameter();

        /// <summary>
        /// Creates an instance of the ParameterDefinition class.
        /// </summary>
        /// <param name="viewData">Access to the device's parameters.</param>
        protected ParameterDefinition(IParameters viewData)
        {
            _viewData = viewData;
        }

        /// <summary>
        /// Gets the number of the slot containing the device the parameter is on, or 0 if the parameter is on the host device.
        /// </summary>
        internal virtual int SlotNumber
        {
            // Defaults to the host device; definitions tied to a slot override this.
            get { return 0; }
        }

        protected IParameters ViewData
        {
            get { return _viewData; }
        }
    }
}
