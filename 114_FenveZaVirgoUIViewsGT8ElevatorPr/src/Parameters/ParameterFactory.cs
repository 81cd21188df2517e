using System;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters
{
    /// <summary>
    /// Creates the profile's drive parameters (as the elevator machine's and tuning's factories do): each a
    /// <see cref="ProfileParameter"/> over the view's data.
    /// </summary>
    public class ParameterFactory : ParameterFactoryBase
    {
        public ParameterFactory(DriveViewModelBase mainViewModel) : base(mainViewModel, true)
        {
        }

        public ICachedToolParameter CreateParameter(string parameterName)
        {
            Func<string, IToolParameter> createFunction = name => new ProfileParameter(name, ViewData);
            return CreateParameter(parameterName, createFunction) as ICachedToolParameter;
        }
    }
}
