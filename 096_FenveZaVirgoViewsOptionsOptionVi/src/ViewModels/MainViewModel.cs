using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using NLog;

namespace FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels
{
    #region using

    #endregion using

    /// <summary>
    /// Base model for all the main view models.
    /// This is the entry point that defines how a main view model should behave.
    /// </summary>
    public abstract class MainViewModel : DriveViewModelBase
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Fields

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public sealed override void Initialise()
        {
            Logger.Debug("Initialising");

            base.Initialise();

            // Parameters are cleared before InitialiseMain so that a repeated initialise does not
            // keep entries from an earlier pass.
            this.ViewParameters.Clear();

            this.InitialiseMain();
            // Property change notifications are raised before IsInitialised is set, so bindings
            // refresh while the model still reports itself as not initialised.
            this.RaiseAllPropertiesChanged();
            this.IsInitialised = true;
            // PostInitialise runs last, when IsInitialised is already true and the parameter list
            // is complete.
            PostInitialise();

            Logger.Debug("Initialised");
        }

        /// <summary>
        /// Validates the default parameter state,
        /// and adds to the ViewParameters list if the parameter is valid, else drops it.
        /// </summary>
        /// <param name="toolParameter">The tool parameter.</param>
        /// <returns>the validity of the parameter</returns>
        public bool AddValidParameter(ICachedToolParameter toolParameter)
        {
            // Only parameters whose state is Valid are kept; the parameter is still validated
            // against this view model even when it is dropped.
            var result = toolParameter.CheckParameterState(this) == UiValidStatus.Valid;
            if (result)
            {
                this.ViewParameters.Add(toolParameter);
            }

            return result;
        }

        /// <summary>
        /// Creates an ObservableCollection of favorite parameters.
        /// </summary>
        /// <param name="parameterNames">The parameter names.</param>
        /// <returns></returns>
        public ObservableCollection<IParameter> CreateFavoriteParameters(IEnumerable<string> parameterNames)
        {
            var favoriteParameters = new ObservableCollection<IParameter>();
            this.AddFavoriteParameters(favoriteParameters, parameterNames);
            return favoriteParameters;
        }

        public override void Dispose()
        {
            // ViewParameters are disposed after the base dispose, so the base must leave the list
            // readable.
            base.Dispose();

            foreach (var viewParameter in this.ViewParameters.OfType<IDisposable>())
            {
                viewParameter.Dispose();
            }
        }

        /// <summary>
        /// Post initialisation routine, called after the Initialising of the main view.
        /// </summary>
        protected virtual void PostInitialise()
        {
        }

        /// <summary>
        /// Once the requested values have arrived, every cached parameter raises a value change so
        /// that views bound to it read the new value.
        /// </summary>
        protected override void OnViewData_RequestValuesComplete()
        {
            base.OnViewData_RequestValuesComplete();
            foreach (var param in this.ViewParameters.OfType<ICachedToolParameter>())
            {
                param.RaiseParameterValueChanged();
            }
        }

        /// <summary>
        /// Call to refresh all ICachedToolParameter objects in the view parameters set
        /// </summary>
        protected void RefreshParameterValidity()
        {
            Logger.Debug("Refreshing validity of view parameters");
            foreach (var parameter in this.ViewParameters.OfType<ICachedToolParameter>())
            {
                // The returned status is ignored; only each parameter's own cached state is
                // updated, and none are added or removed.
                parameter.CheckParameterState(this);
            }

            Logger.Debug("Refreshed validity of view parameters");
        }

        /// <summary>
        /// Helper method to throw an event if it is not null
        /// </summary>
        /// <param name="ev">Event to invoke</param>
        protected void RaiseEvent(EventHandler ev)
        {
            ev?.Invoke(this, EventArgs.Empty);
        }

        private void AddFavoriteParameters(ObservableCollection<IParameter> favoriteParameters, IEnumerable<string> parameterNames)
        {
            // Any exception stops the loop, so favourites added before the failure stay in the
            // collection and the caller gets a partial list instead of an exception.
            try
            {
                foreach (var parameterName in parameterNames)
                {
                    var parameter = this.ViewDevice.Parameter(parameterName);
                    // Names the device does not know are left out, so the result can be shorter
                    // than the list of names, or empty.
                    if (parameter != null)
                    {
                        favoriteParameters.Add(parameter);
                        Logger.Trace("Added favourite parameter '{0}'", parameterName);
                    }
                    else
                    {
                        Logger.Trace("Omitted non-existent parameter '{0}' from favourites", parameterName);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to add favourite parameters: " + ex.Message);
            }
        }

        /// <summary>
        /// Initialisation routine for this MainViewModel.
        /// </summary>
        /// <remarks>
        /// This method will be called when sub class should initialise itself.
        /// </remarks>
        protected abstract void InitialiseMain();

        private bool _enableUserUnits;

        /// <summary>
        /// While on, each view parameter that takes a user unit (<see cref="IUserUnitObject"/>) is given the one the
        /// user unit manager holds for it: those in the view and those added later.
        /// </summary>
        public bool EnableUserUnits
        {
            get { return _enableUserUnits; }
            set
            {
                if (_enableUserUnits == value)
                {
                    return;
                }

                _enableUserUnits = value;
                if (value)
                {
                    this.ViewParameters.CollectionChanged += OnViewParametersChanged;
                    ApplyUserUnits(this.ViewParameters);
                }
                else
                {
                    this.ViewParameters.CollectionChanged -= OnViewParametersChanged;
                }
            }
        }

        private void OnViewParametersChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ApplyUserUnits(e.NewItems?.OfType<IParameter>());
        }

        private static void ApplyUserUnits(IEnumerable<IParameter> parameters)
        {
            IUserUnitManager userUnitManager = FenveZa.Core.IoC.TryGetInstance<IUserUnitManager>();
            if (userUnitManager == null || parameters == null)
            {
                return;
            }

            foreach (IParameter parameter in parameters.Where(p => p is IUserUnitObject).ToList())
            {
                ((IUserUnitObject)parameter).UserUnit = userUnitManager.GetUserUnit(parameter);
            }
        }
    }
}
