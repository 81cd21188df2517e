/*
 * Creates simulated encoder parameters for the main view model in two forms, cached and live, by
 * passing the shared base CreateParameter a creator delegate that wraps the parameter name
 * together with ViewData.
 */
using System;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters
{
    /// <summary>
    /// Builds the simulated encoder parameters of the view's device into the main view model's
    /// ViewParameters; unavailable parameters are omitted (null).
    /// </summary>
    internal class ParameterFactory : ParameterFactoryBase
    {
        public ParameterFactory(DriveViewModelBase mainViewModel) : base(mainViewModel)
        {
        }

        public ICachedToolParameter CreateCachedParameter(string parameterName)
        {
            // The two public methods differ only in this creator, which decides which parameter
            // type wraps the name.
            Func<string, IToolParameter> creator = name => new CachedSimulatedEncoderParameter(name, ViewData);
            // The as cast yields null instead of throwing when the result is not an
            // ICachedToolParameter.
            return CreateParameter(parameterName, creator) as ICachedToolParameter;
        }

        public IToolParameter CreateLiveParameter(string parameterName)
        {
            Func<string, IToolParameter> creator = name => new LiveSimulatedEncoderParameter(name, ViewData);
            return CreateParameter(parameterName, creator) as IToolParameter;
        }
    }
}
