/*
 * Hosts the autotune workflow in WPF. Once both the inherited ConnectViewHost and SettingsProvider
 * are set, it creates an AutotuneCoordinator. It then exposes the view model of the current step,
 * and of every step, through two read-only dependency properties that the template binds to.
 * Changes arrive through weak PropertyChanged subscriptions on the coordinator and its process,
 * and each relevant change calls RenderStep to refresh both properties.
 */
using System.Windows;
using FenveZa.Connect.Extensions;
using System.Collections;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Coordinators;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Processes;
using FenveZa.SDK.Extensions.Controls.Autotune.Steps;
using FenveZa.SDK.Extensions.Controls.Autotune.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.SDK.Extensions.Controls.Autotune
{
    /// <summary>
    /// Autotune Control
    /// </summary>
    [ToolboxItem(true)]
    public class Autotune : BaseControl
    {
        #region Properties

        /// <summary>
        /// Matched against this control's own PropertyChanged event; both must equal the inherited
        /// property names, or Initialize never runs.
        /// </summary>
        private const string ConnectViewHostPropertyName = "ConnectViewHost";
        private const string SettingsProviderPropertyName = "SettingsProvider";
        /// <summary>
        /// Null until Initialize succeeds; RenderStep uses it without a null check and only runs
        /// after it is created.
        /// </summary>
        private IAutotuneCoordinator _coordinator;
        private bool _initialised;

        #region StepViewModel

        /// <summary>
        /// Registered read-only, so bindings can observe the value but only this class and
        /// subclasses can set it, through the private key.
        /// </summary>
        private static readonly DependencyPropertyKey StepViewModelPropertyKey =
            DependencyProperty.RegisterReadOnly("StepViewModel", typeof(IStepViewModel), typeof(Autotune),
                new PropertyMetadata(null));

        public static readonly DependencyProperty StepViewModelProperty = StepViewModelPropertyKey.DependencyProperty;

        public IStepViewModel StepViewModel
        {
            get => (IStepViewModel)GetValue(StepViewModelProperty);
            protected set => SetValue(StepViewModelPropertyKey, value);
        }

        #endregion

        #region StepViewModels

        private static readonly DependencyPropertyKey StepViewModelsPropertyKey =
            DependencyProperty.RegisterReadOnly("StepViewModels", typeof(IEnumerable<IStepViewModel>), typeof(Autotune),
                new PropertyMetadata(null));

        public static readonly DependencyProperty StepViewModelsProperty = StepViewModelsPropertyKey.DependencyProperty;

        public IEnumerable<IStepViewModel> StepViewModels
        {
            get => (IEnumerable<IStepViewModel>)GetValue(StepViewModelsProperty);
            protected set => SetValue(StepViewModelsPropertyKey, value);
        }

        #endregion

        #endregion

        #region Initialization

        /// <summary>
        /// Keys the default style to this type so WPF applies the Autotune theme style.
        /// </summary>
        static Autotune()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Autotune),
                new FrameworkPropertyMetadata(typeof(Autotune)));
        }

        #endregion

        #region Base Control Methods
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Values set before this subscription raise nothing it sees, so initialisation waits
            // for a later change to either property.
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ConnectViewHostPropertyName || e.PropertyName == SettingsProviderPropertyName)
                Initialize();
            
        }

        #endregion

        #region Methods

        private void Initialize()
        {
            // Whichever dependency is set second does the work: if SettingsProvider is set and
            // then ConnectViewHost, only the second call builds the coordinator, and _initialised
            // stops any rebuild after that.
            if (ConnectViewHost == null || SettingsProvider == null || _initialised)
                return;

            _coordinator = new AutotuneCoordinator(ConnectViewHost, SettingsProvider);
            
            // Weak subscriptions keep the coordinator and process from holding this control alive;
            // an empty property name means every property change is delivered.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(_coordinator, CoordinatorOnPropertyChanged, "");
            System.ComponentModel.PropertyChangedEventManager.AddHandler(_coordinator.Process, ProcessOnPropertyChanged, "");
            
            RenderStep();
            
            _initialised = true;
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A replaced process needs its own subscription before its current step is rendered.
            if (e.PropertyName == "Process")
            {
                System.ComponentModel.PropertyChangedEventManager.AddHandler(_coordinator.Process, ProcessOnPropertyChanged, "");
                RenderStep();
            }
        }

        private void ProcessOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Steps":
                case "CurrentStep":
                    RenderStep();
                    break;
                default:
                    break;
            }
        }

        private void RenderStep()
        {
            StepViewModel = _coordinator.Process?.CurrentStep?.ViewModel;
            // Select is deferred, so each step's ViewModel is read when the binding enumerates the
            // sequence; a null Process leaves both properties null.
            StepViewModels = _coordinator.Process?.Steps.Select(s => s.ViewModel);
        }

        #endregion
    }
}
