namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

    /// <summary>
    /// Base class for parameter factories.
    /// </summary>
    public abstract class ParameterFactoryBase
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly DriveViewModelBase _mainViewModel;
        private readonly bool _includeUnavailableParameters;
        /// <summary>
        /// Names this factory instance has added. Omitted parameters are not recorded, so a later
        /// request for the same name runs the creator and the state check again.
        /// </summary>
        private readonly List<string> _addedParameterNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFactoryBase"/> class.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        protected ParameterFactoryBase(DriveViewModelBase mainViewModel)
            : this(mainViewModel, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFactoryBase"/> class.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        /// <param name="includeUnavailableParameters">if set to <c>true</c> parameters flagged as unavailable (due to device state, etc.) are also included, otherwise they are omitted from ViewParameters.</param>
        protected ParameterFactoryBase(DriveViewModelBase mainViewModel, bool includeUnavailableParameters)
        {
            _mainViewModel = mainViewModel;
            _includeUnavailableParameters = includeUnavailableParameters;
            // Every new factory empties the shared ViewParameters, discarding anything added
            // before it. A null view model throws NullReferenceException here.
            _mainViewModel.ViewParameters.Clear();

            _addedParameterNames = new List<string>();
        }

        /// <summary>
        /// Gets the view device.
        /// </summary>
        protected IDevice ViewData
        {
            get
            {
                return _mainViewModel.ViewDevice;
            }
        }

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="creator">The creator.</param>
        protected IParameter CreateParameter(string parameterName, Func<string, IToolParameter> creator)
        {
            if (string.IsNullOrEmpty(parameterName))
            {
                return null;
            }

            if (_addedParameterNames.Contains(parameterName))
            {
                Logger.Debug("Returning existing instance of parameter '{0}'", parameterName);
                // The name comparison is ordinal and case-sensitive. The result is null if the
                // entry is no longer in ViewParameters or is not an IToolParameter.
                return _mainViewModel.ViewParameters.FirstOrDefault(vp => vp.Name.Equals(parameterName)) as IToolParameter;
            }

            IToolParameter newParameter = creator(parameterName);
            UiValidStatus state = newParameter.CheckParameterState(_mainViewModel);
            // Manufacture and Valid count as available. Any other status drops the parameter
            // unless includeUnavailableParameters was set.
            var parameterIsAvailable = (state == UiValidStatus.Manufacture || state == UiValidStatus.Valid);

            var typeName = newParameter.GetType().Name;
            var parameterId = newParameter != null ? newParameter.Identifier : "???";
            var parameterAsString = string.Format("{0} '{1}' ({2})", typeName, parameterName, parameterId);

            if (_includeUnavailableParameters | parameterIsAvailable)
            {
                Logger.Debug("Adding {0} to ViewParameters", parameterAsString); 
                _mainViewModel.ViewParameters.Add(newParameter);

                _addedParameterNames.Add(parameterName);

                return newParameter;
            }

            Logger.Debug("Omitting '{0}' from ViewParameters because it is not available", parameterAsString); 
            // Unavailable parameters, like empty names, yield null, so callers must handle a null
            // result.
            return null;
        }
    }
}
