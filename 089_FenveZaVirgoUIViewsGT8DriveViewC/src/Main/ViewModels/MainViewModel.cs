/*
 * Abstract base for drive views that owns the shared ViewParameters list. Initialise clears the
 * list, lets the subclass fill it through InitialiseMain (which may use AddValidParameter), then
 * raises change notification for every property and marks the view initialised. When device values
 * finish arriving, every tool parameter in the list is told to raise its value-changed event.
 * Favourite lists are built by looking names up on ViewDevice, and Dispose releases any list
 * entries that are disposable.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Parameters;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
    using NLog;

    public abstract class MainViewModel : DriveViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        protected abstract void InitialiseMain();

        /// <summary>
        /// Sealed so subclasses hook in only through InitialiseMain; clearing before InitialiseMain
        /// keeps a second Initialise from leaving duplicate parameters in the list.
        /// </summary>
        public sealed override void Initialise()
        {
            Logger.Debug("Initialising");

            base.Initialise();

            ViewParameters.Clear();
            InitialiseMain();
            RaiseAllPropertiesChanged();

            IsInitialised = true;
            Logger.Debug("Initialised");
        }

        public bool AddValidParameter(IToolParameter toolParameter)
        {
            // Only Valid is accepted; any other status leaves the parameter out and returns false
            // so the caller can react.
            bool isValid = toolParameter.CheckParameterState(this) == UiValidStatus.Valid;

            if (isValid)
            {
                ViewParameters.Add(toolParameter);
            }

            return isValid;
        }

        public ObservableCollection<IParameter> CreateFavoriteParameters(IEnumerable<string> parameterNames)
        {
            var newFavorites = new ObservableCollection<IParameter>();

            AddFavoriteParameters(newFavorites, parameterNames);

            return newFavorites;
        }

        /// <summary>
        /// Names with no matching device parameter are skipped. An exception stops the loop and is
        /// logged but not rethrown, so favourites added before the failure stay in the collection.
        /// </summary>
        public void AddFavoriteParameters(ObservableCollection<IParameter> favoriteParameters, IEnumerable<string> parameterNames)
        {
            try
            {
                foreach (var parameterName in parameterNames)
                {
                    var parameter = ViewDevice.Parameter(parameterName);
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

        public override void Dispose()
        {
            base.Dispose();

            // Entries are disposed only after base.Dispose has run, and only those that implement
            // IDisposable.
            foreach (IDisposable disposable in ViewParameters.OfType<IDisposable>())
            {
                disposable.Dispose();
            }
        }

        protected override void OnViewData_RequestValuesComplete()
        {
            base.OnViewData_RequestValuesComplete();

            // Runs after the base handling so each parameter's listeners are told of a value
            // change once the new values are in place.
            foreach (var toolParameter in ViewParameters.OfType<IToolParameter>())
            {
                toolParameter.RaiseParameterValueChanged();
            }
        }

        protected void RefreshParameterValidity()
        {
            Logger.Debug("Refreshing validity of view parameters");
            foreach (var toolParameter in ViewParameters.OfType<IToolParameter>())
            {
                // The returned status is discarded; the call is made so each parameter
                // re-evaluates its state against this view model.
                toolParameter.CheckParameterState(this);
            }
            Logger.Debug("Refreshed validity of view parameters");
        }

        /// <summary>
        /// Raises the given handler with this view model as sender and empty arguments; a handler
        /// with no subscribers is null and is skipped.
        /// </summary>
        protected void RaiseEvent(EventHandler ev)
        {
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }
    }
}
