using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Virgo.UI.Views.Scope.Parameters;
using NLog;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    /// <summary>
    /// The view model for the trigger setup tab.
    /// </summary>
    public class TriggerSetupViewModel : ViewModelBase
    {
        #region Static Fields

        /// <summary>
        /// Gets the logger.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
   
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerSetupViewModel"/> class.
        /// </summary>
        public TriggerSetupViewModel()
        {
            // Fills the imported _triggerSourceParameterWrapper. TriggerSourceParameterWrapper,
            // IsTriggerManual and Initialise all use it, so this has to happen in the constructor.
            IoC.SatisfyImports(this);
        }
        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when a device reset is needed.
        /// </summary>
        public event EventHandler DeviceResetNeeded;

        #endregion

        #region Imported/Exported Properties

        /// <summary>
        /// Gets the trigger source parameter wrapper.
        /// </summary>
        [Import]
        private ParameterSelectionWrapper _triggerSourceParameterWrapper;

        /// <summary>
        /// Gets the trigger source parameter wrapper.
        /// </summary>
        public ParameterSelectionWrapper TriggerSourceParameterWrapper
        {
            get { return _triggerSourceParameterWrapper; }
        }

        /// <summary>
        /// Gets the trigger threshold parameter.
        /// </summary>
        public IToolParameter TriggerThresholdParameter { get; private set; }

        /// <summary>
        /// Gets the trigger invert parameter.
        /// </summary>
        public IToolParameter TriggerInvertParameter { get; private set; }

        /// <summary>
        /// Gets the trigger delay parameter.
        /// </summary>
        public IToolParameter TriggerDelayParameter { get; set; }

        /// <summary>
        /// Gets a value specifying if the trigger is manual (i.e) Trigger Source is not selected yet.
        /// </summary>
        public bool IsTriggerManual
        {
            // True whenever the wrapper has no target selected, including before any source is
            // chosen.
            get { return !TriggerSourceParameterWrapper.IsTargetSelected; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the specified main view model.
        /// </summary>
        /// <param name="mainViewModel">
        /// The main view model.
        /// </param>
        internal void Initialise(MainViewModel mainViewModel)
        {
            var triggerSourceParameter = new LiveScopeParameter("ScopeTriggerSource", mainViewModel.ViewDevice);
            // When the trigger source is not accepted, the wrapper is never initialised and its
            // selection handler is never attached. IsTriggerManual is then not re-raised, and the
            // other trigger values are never zeroed by it.
            if (mainViewModel.AddValidParameter(triggerSourceParameter))
            {
                triggerSourceParameter.ParameterValueChanged += OnParameterNeedingReset_ParameterValueChanged;
                // Built first because the wrapper takes the collection during initialisation.
                var favoriteCollection = CreateFavoriteParameters(mainViewModel);
                TriggerSourceParameterWrapper.Initialise(mainViewModel.ViewDevice, triggerSourceParameter, favoriteCollection);
                TriggerSourceParameterWrapper.IsTargetSelectedChanged += OnTriggerSourceParameterWrapper_IsTargetSelectedChanged;
            }

            // Threshold, invert and delay are always constructed, even when not accepted. Only
            // accepted ones request a device reset on change.
            TriggerThresholdParameter = new LiveScopeParameter("ScopeTriggerThreshold", mainViewModel.ViewDevice);

            if (mainViewModel.AddValidParameter(TriggerThresholdParameter))
            {
                TriggerThresholdParameter.ParameterValueChanged += OnParameterNeedingReset_ParameterValueChanged;
            }

            TriggerInvertParameter = new LiveScopeParameter("ScopeTriggerInvert", mainViewModel.ViewDevice);

            if (mainViewModel.AddValidParameter(TriggerInvertParameter))
            {
                TriggerInvertParameter.ParameterValueChanged += OnParameterNeedingReset_ParameterValueChanged;
            }

            TriggerDelayParameter = new LiveScopeParameter("ScopeTriggerDelay", mainViewModel.ViewDevice);

            if (mainViewModel.AddValidParameter(TriggerDelayParameter))
            {
                TriggerDelayParameter.ParameterValueChanged += OnParameterNeedingReset_ParameterValueChanged;
            }

            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// It creates the favorite parameters.
        /// </summary>
        /// <param name="mainViewModel">The MainViewModel.</param>
        /// <returns>Collection of favorite parameters</returns>
        private static ObservableCollection<IParameter> CreateFavoriteParameters(MainViewModel mainViewModel)
        {
            var favorites = new List<string>();

            favorites.Add("P1MarkerFlag");
            favorites.Add("F1FreezeFlag");
            favorites.Add("F2FreezeFlag");
            favorites.Add("P2MarkerFlag");
                  
            // Adds Dio01State to Dio06State. The fixed "0" prefix only gives two-digit names for
            // numbers 1 to 9.
            for (int dioNo = 1; dioNo <= 6; dioNo++)
            {
                var dioName = string.Format("Dio0{0}State", dioNo);
                var dioParameter = dioName;
                favorites.Add(dioParameter);
            }

            favorites.Add("DriveHealthy");
            favorites.Add("DriveActive");
            favorites.Add("AtSpeed");

            return mainViewModel.CreateFavoriteParameters(favorites);
        }

        /// <summary>
        /// Called when the IsTargetSelected property is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnTriggerSourceParameterWrapper_IsTargetSelectedChanged(object sender, EventArgs e)
        {
            // Notifies the view before the values change. Delay, invert and threshold are then
            // cleared because they are not used while no source is selected.
            RaisePropertyChanged(() => IsTriggerManual);
            if (IsTriggerManual == true)
            {
                TriggerDelayParameter.Value = new PValue(0);
                TriggerInvertParameter.Value = new PValue(0);
                TriggerThresholdParameter.Value = new PValue(0);
            }
        }

        /// <summary>
        /// Called when the parameter value changed event happens on any of the 'need reset' parameters.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnParameterNeedingReset_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            if (DeviceResetNeeded != null) 
            {
                DeviceResetNeeded(this, new EventArgs());
            }
        }
        #endregion
    }
}
