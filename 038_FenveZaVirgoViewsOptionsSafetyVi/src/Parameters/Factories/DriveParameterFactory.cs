/*
 * Builds and tracks the set of drive parameters for an option's parent drive, and reports edits to
 * them. The constructor takes the parent drive from the view device when that device is an IOption
 * and listens for its configuration state changes. It also creates an empty ViewParameters
 * collection whose add and remove events attach or detach a value-change handler on each safety
 * parameter. When a parameter's Value changes, its cached value is refreshed and
 * DriveEncoderEdited is raised. When the drive goes offline, every cached value is refreshed.
 * Dispose removes these subscriptions and empties the collection.
 */
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Parameters;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories
{
    /// <summary>
    /// Responsible for generating the set of drive parameters required to correctly
    /// configure an option, when a drive is selected.
    /// </summary>
    internal class DriveParameterFactory : ParameterFactory, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveParameterFactory"/> class.
        /// </summary>
        public DriveParameterFactory(SetupMainViewModel mainViewModel)
            : base("drive")
        {
            Requires.NotNull(mainViewModel, nameof(mainViewModel));
            Requires.NotNull(mainViewModel.ViewDevice, "mainViewModel.ViewData");

            // If the view device is not an IOption, ViewData keeps whatever the base class set and
            // no state subscription is made.
            var typedViewData = mainViewModel.ViewDevice as IOption;
            if (typedViewData != null)
            {
                this.ViewData = typedViewData.ParentDrive;
                if(this.ViewData != null)
                {
                    this.ViewData.ConfigurationStateChanged += this.OnViewData_ConfigurationStateChanged;
                }
            }

            this.ViewParameters = new ObservableCollection<IParameter>();
            // This must be wired before any parameters are added, or those parameters would never
            // get a value-change handler.
            this.ViewParameters.CollectionChanged += this.ViewParameters_CollectionChanged;
        }

        #region Events

        /// <summary>
        /// Raised for a Value change in any safety parameter in ViewParameters.
        /// </summary>
        internal event EventHandler? DriveEncoderEdited;

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Logger.Info("Disposing");
            this.ViewParameters.CollectionChanged -= this.ViewParameters_CollectionChanged;
            // Clear raises a Reset action rather than Remove, and the collection handler was
            // already detached above, so each handler is removed explicitly here.
            foreach (var parameter in this.ViewParameters.OfType<ISafetyParameter>())
            {
                Logger.Debug("Removed drive parameter {0} ({1})", parameter.Identifier, parameter.Name);
                parameter.PropertyChanged -= this.Parameter_PropertyChanged;
            }

            this.ViewParameters.Clear();
            // Only unsubscribes when the constructor could have subscribed, which required a
            // non-null parent drive.
            if (this.ViewData != null)
            {
                this.ViewData.ConfigurationStateChanged -= this.OnViewData_ConfigurationStateChanged;
            }
        }

        #endregion

        #region Collection Events


        /// <summary>
        /// Called when items are added/removed from the ViewParameters collection.
        /// </summary>
        private void ViewParameters_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove actions change subscriptions.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                // Register for notification when parameter values change
                foreach (var item in e.NewItems.OfType<ISafetyParameter>())
                {
                    Logger.Debug("Added drive parameter {0} ({1})", item.Identifier, item.Name);
                    item.PropertyChanged += this.Parameter_PropertyChanged;

                    // The value is read after subscribing, so any Value change that this read
                    // causes reaches the handler.
                    item.GetValue();
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                // Deregister from notification when parameter value changes
                foreach (var item in e.OldItems.OfType<ISafetyParameter>())
                {
                    Logger.Debug("Removed drive parameter {0} ({1})", item.Identifier, item.Name);
                    item.PropertyChanged -= this.Parameter_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Called when a parameter's value changes.
        /// </summary>
        private void Parameter_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Changes to other properties of the parameter are ignored.
            if (e.PropertyName == nameof(ISafetyParameter.Value))
            {
                if (sender is ISafetyParameter parameter)
                {
                    Logger.Debug("Value changed in drive parameter {0} ({1}) to {2}", parameter.Identifier, parameter.Name, parameter.Value);
                    parameter.RefreshCachedValue();
                    // Multi-selection parameters also re-raise their selection state, so their
                    // selected state follows the new value.
                    if (sender is IMultipleSelectionParameter multiSelectionParameter)
                    {
                        multiSelectionParameter.RaiseIsSelectedChanged();
                    }
                    this.DriveEncoderEdited?.Invoke(this, new EventArgs());
                }
            }
        }

        #endregion

        private void OnViewData_ConfigurationStateChanged(ConfigurationState state)
        {
            // Cached values are refreshed only when the drive reaches the Offline state; other
            // states do nothing.
            if (state == ConfigurationState.Offline)
            {
                Logger.Debug("Refreshing cached values of drive encoder parameters");
                foreach (var panel in this.ViewParameters)
                {
                    // Parameters that are not ISafetyParameter have no cached value and are
                    // skipped.
                    if (panel is ISafetyParameter parameter)
                    {
                        parameter.RefreshCachedValue();
                    }
                }
            }
        }
    }
}
