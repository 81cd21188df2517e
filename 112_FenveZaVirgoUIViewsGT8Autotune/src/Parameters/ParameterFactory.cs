namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters
{
    using System;

    using DriveViewCommon.Parameters.Contracts;
    using DriveViewCommon.Parameters.Utilities;
    using Services.UI.Views;

    /// <summary>
    /// Factory for creating parameter view models for the Autotune tool.
    /// </summary>
    internal class ParameterFactory : ParameterFactoryBase
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFactory"/> class.
        /// </summary>
        /// <param name="mainViewModel">The main view model of the tool.</param>
        internal ParameterFactory(DriveViewModelBase mainViewModel)
            : base(mainViewModel, false)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// Creates a config parameter with the given parameter name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <returns>An instance of the config parameter</returns>
        internal IToolParameter CreateConfigParameter(string parameterName)
        {
            // The base class is given a creation delegate, so it decides when and whether to call
            // it for a given name.
            Func<string, IToolParameter> createParameterMethod = name => new ConfigParameter(name, this.ViewData);
            var createdParameter = this.CreateParameter(parameterName, createParameterMethod);

            // The "as" cast yields null if the base returns an object of another type, so callers
            // should check for null.
            return createdParameter as IToolParameter;
        }

        /// <summary>
        /// Creates a revertible parameter with the given parameter name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <returns>An instance of a revertible parameter.</returns>
        internal RevertibleParameter CreateRevertibleParameter(string parameterName)
        {
            Func<string, IToolParameter> createParameterMethod = name => new RevertibleParameter(name, this.ViewData);
            var createdParameter = this.CreateParameter(parameterName, createParameterMethod);

            // A null is returned when the created object is not a RevertibleParameter.
            return createdParameter as RevertibleParameter;
        }

        /// <summary>
        /// Creates a tunable parameter with the given parameter name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <returns>An instance of a tunable parameter.</returns>
        internal IToolParameter CreateTunableParameter(string parameterName)
        {
            Func<string, IToolParameter> createParameterMethod = name => new TunableParameter(name, this.ViewData);
            var createdParameter = this.CreateParameter(parameterName, createParameterMethod);
            // The declared return type is the interface, so callers get only the interface members
            // unless they cast.
            return createdParameter as TunableParameter;
        }

        #endregion
    }
}
