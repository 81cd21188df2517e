/*
 * Presents one feedback device for selection and ties it to a single position interface drawn from
 * a shared collection of interfaces. The constructor subscribes to this object's own changes, to
 * the database control and to its selection view model, and dictionaries keyed by property name
 * route those PropertyChanged events to callbacks. Choosing an encoder copies its manufacturer and
 * model into the database control, picks an interface whose permitted encoder types include it,
 * and pushes the encoder's parameters into that interface; IsUpdatingFeedback stays true during
 * that copy so the name callbacks ignore it. Edits to the interface's feedback type, linearity or
 * the names replace the selection with a new encoder built from the interface's current parameter
 * values and switch to manual mode.
 */
using FenveZa.DeviceSelectionControls.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.FeedbackSetup.FeedbackParametersModels;
using FenveZa.FeedbackSetup.Strings;
using FenveZa.Mechanical.Feedback;
using System.Windows;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public class FeedbackDeviceViewModel : BindableBase
    {
        /// <summary>
        /// Assigned only by the constructor that takes interfaces; AvailableInterfaces filters it
        /// on every read.
        /// </summary>
        private readonly ObservableCollection<PositionInterfaceViewModel> _interfaces;
        /// <summary>
        /// Read only by Interface_ConfigurationStateChanged, which returns early when this or
        /// IsUpdatingFeedback is true.
        /// </summary>
        public bool IsCommitting;
        /// <summary>
        /// While true, ConfigureTheSelectedInterface leaves the interface's values alone, and
        /// clearing the encoder does not call DisableSelectedInterface.
        /// </summary>
        public bool IsSettingFeedbackDeviceFromSettings;
        private string _customFeedbackName;

        /// <summary>
        /// OnPropertyChanged looks up each raised name here, so a change to
        /// SelectedEncoderViewModel runs SelectedEncoderChangedCallback; names with no entry do
        /// nothing.
        /// </summary>
        private readonly Dictionary<string, Action<FeedbackDeviceViewModel>> _propertyChangedCallbacks =
            new Dictionary<string, Action<FeedbackDeviceViewModel>>
            {
                {
                    "SelectedEncoderViewModel",
                    (instance) => instance.SelectedEncoderChangedCallback()
                }
            };

        /// <summary>
        /// Changes to either name on the database control run NameChangedCallback.
        /// </summary>
        private readonly Dictionary<string, Action<FeedbackDeviceViewModel>> _databaseControlPropertyChangedCallbacks =
            new Dictionary<string, Action<FeedbackDeviceViewModel>>
            {
                {
                    "Model",
                    (instance) => instance.NameChangedCallback()
                },
                {
                    "Manufacturer",
                    (instance) => instance.NameChangedCallback()
                }
            };

        public MotorDatabaseControlViewModel<FeedbackSelectionViewModel, EncoderViewModel> DatabaseControlViewModel { get; } =
            new MotorDatabaseControlViewModel<FeedbackSelectionViewModel, EncoderViewModel>();

        /// <summary>
        /// Subscribes to nothing, so none of the callbacks below run for an instance built this
        /// way.
        /// </summary>
        public FeedbackDeviceViewModel()
        {
        }

        /// <summary>
        /// True only for a stock selection on an interface that is not in manual mode. The setter
        /// clears manual mode, marks the selection stock and re-raises all three mode flags, since
        /// each is derived from the same state.
        /// </summary>
        public bool IsStock
        {
            get
            {
                return DatabaseControlViewModel.SelectionViewModel.IsStock && Interface != null && !Interface.ManualConfigurationMode;
            }
            set
            {
                if (Interface != null)
                {
                    Interface.ManualConfigurationMode = false;
                }
                DatabaseControlViewModel.SelectionViewModel.IsStock = true;
                RaisePropertyChanged(nameof(IsStock));
                RaisePropertyChanged(nameof(IsCustom));
                RaisePropertyChanged(nameof(IsManual));
            }
        }

        public bool IsCustom
        {
            get
            {
                return DatabaseControlViewModel.SelectionViewModel.IsCustom && Interface != null && !Interface.ManualConfigurationMode;
            }
            set
            {
                if (Interface != null)
                {
                    Interface.ManualConfigurationMode = false;
                }
                DatabaseControlViewModel.SelectionViewModel.IsCustom = true;
                RaisePropertyChanged(nameof(IsStock));
                RaisePropertyChanged(nameof(IsCustom));
                RaisePropertyChanged(nameof(IsManual));
            }
        }

        /// <summary>
        /// With no interface this is true, and IsStock and IsCustom are both false.
        /// </summary>
        public bool IsManual
        {
            get
            {
                return Interface == null || Interface.ManualConfigurationMode;
            }
            set
            {
                if (Interface != null)
                {
                    Interface.ManualConfigurationMode = true;
                }
                RaisePropertyChanged(nameof(IsStock));
                RaisePropertyChanged(nameof(IsCustom));
                RaisePropertyChanged(nameof(IsManual));
            }
        }

        public bool SelectingExistingFeedbackDevice
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Each assignment rebuilds the selected feedback from the current interface with custom
        /// set.
        /// </summary>
        public string CustomFeedbackName
        {
            get
            {
                return _customFeedbackName;
            }
            set
            {
                _customFeedbackName = value;
                CreateCustomFeedbackFromCurrentConfiguration(Interface, true);
            }
        }

        /// <summary>
        /// The compatibility evaluator and the preview handler both use
        /// FeedbackIsPermittedOnAvailableInterfaces, so the list and the selection only accept
        /// types some available interface can take.
        /// </summary>
        public FeedbackDeviceViewModel(ObservableCollection<PositionInterfaceViewModel> interfaces)
        {
            this._interfaces = interfaces;
            UpdateInterfaceUsage();
            PropertyChanged += OnPropertyChanged;

            DatabaseControlViewModel.PropertyChanged += DatabaseControlViewModelOnPropertyChanged;
            // A null feedback is tested as EncoderType.None.
            DatabaseControlViewModel.SelectionViewModel.CompatibilityEvaluator = (feedback) => FeedbackIsPermittedOnAvailableInterfaces(feedback?.EncoderType ?? EncoderType.None);

            DatabaseControlViewModel.SelectionViewModel.PropertyChanged += FeedbackSelectionViewModel_PropertyChanged;
            DatabaseControlViewModel.SelectionViewModel.SelectionChangingPreview += FeedbackSelectionViewModel_SelectionChangingPreview;
        }

        /// <summary>
        /// IsUpdatingFeedback is held true while Manufacturer and Model are copied, so
        /// NameChangedCallback does not turn the chosen stock encoder into a custom one. On every
        /// path the device then ends in manual mode and SelectingExistingFeedbackDevice is cleared.
        /// </summary>
        private void SelectedEncoderChangedCallback()
        {
            if (FeedbackDeviceIsSelected)
            {
                IsUpdatingFeedback = true;
                DatabaseControlViewModel.Manufacturer = SelectedEncoder?.Manufacturer;
                DatabaseControlViewModel.Model = SelectedEncoder?.Model;
                SelectSuitableInterfaceForSelectedFeedback();
                ConfigureTheSelectedInterface();
                IsUpdatingFeedback = false;
            }
            else
            {
                if (!IsSettingFeedbackDeviceFromSettings)
                {
                    DisableSelectedInterface();
                }
                Interface = null;
            }

            RaisePropertyChanged(nameof(Title));
            UpdateInterfaceUsage();
            IsManual = true;
            SelectingExistingFeedbackDevice = false;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _propertyChangedCallbacks.TryGetValue(e.PropertyName, out var callback);
            callback?.Invoke(this);
        }

        /// <summary>
        /// GetValueOrDefault turns a null AvailableInterfaces into false.
        /// </summary>
        private bool InterfacesAreAvailable => (AvailableInterfaces?.Any()).GetValueOrDefault();

        public Visibility FeedbackSelectorVisibility => InterfacesAreAvailable
            ? Visibility.Visible : Visibility.Collapsed;

        public Visibility InterfaceSelectorVisibility => (InterfacesAreAvailable && FeedbackDeviceIsSelected)
            ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Collapsed only when the selected interface is a motor control feedback interface;
        /// visible when none is selected.
        /// </summary>
        public Visibility SelectorVisibility => (Interface?.IsMotorControlFeedbackInterface).GetValueOrDefault()
            ? Visibility.Collapsed : Visibility.Visible;

        public bool FeedbackDeviceIsSelected => DatabaseControlViewModel.SelectionViewModel?.SelectedItem != null;

        public Visibility InterfaceVisibility => InterfaceIsSelected
            ? Visibility.Visible : Visibility.Collapsed;

        private bool InterfaceIsSelected => Interface != null;

        public bool ManualConfigurationMode { get; set; }

        /// <summary>
        /// The setter writes only on a real change. FeedbackSelectionViewModel_PropertyChanged
        /// relays the selection's SelectedItem change back under this name, which through
        /// _propertyChangedCallbacks runs SelectedEncoderChangedCallback.
        /// </summary>
        public EncoderViewModel SelectedEncoderViewModel
        {
            get
            {
                return DatabaseControlViewModel.SelectionViewModel.SelectedItem;
            }
            set
            {
                if (value != SelectedEncoderViewModel)
                {
                    DatabaseControlViewModel.SelectionViewModel.SelectedItem = value;
                }
            }
        }

        public IEncoderMotorFeedback SelectedEncoder => SelectedEncoderViewModel?.Encoder;

        /// <summary>
        /// Skips null entries and interfaces used by a device, except the current Interface, which
        /// stays listed although it is in use. The result is ordered by location value and
        /// recomputed on each read.
        /// </summary>
        public IEnumerable<PositionInterfaceViewModel> AvailableInterfaces => _interfaces
            .Where(@interface =>
            {
                if (@interface == null)
                {
                    return false;
                }
                else if (@interface == Interface)
                {
                    return true;
                }

                return !@interface.InUseByDevice;
            })
            .OrderBy(i => i.PositionInterfaceLocation.ParValueAsInt);

        /// <summary>
        /// Assigning the current value returns at once, so the interface is not initialised twice.
        /// The old interface is unsubscribed and disabled before the new one is initialised.
        /// Handlers are attached only after ConfigureTheSelectedInterface, so changes raised while
        /// configuring do not reach Interface_PropertyChanged and do not rebuild a custom encoder.
        /// </summary>
        public PositionInterfaceViewModel Interface
        {
            get
            {
                return Get<PositionInterfaceViewModel>();
            }
            set
            {
                if (value == Interface)
                {
                    return;
                }

                if (Interface != null)
                {
                    Interface.PropertyChanged -= Interface_PropertyChanged;
                    Interface.ConfigurationStateChanged -= Interface_ConfigurationStateChanged;
                    Interface.Disable();
                }

                value?.Initialise();

                Set(value);
                
                if (Interface != null)
                {
                    ConfigureTheSelectedInterface();
                    Interface.PropertyChanged += Interface_PropertyChanged;
                    Interface.ConfigurationStateChanged += Interface_ConfigurationStateChanged;
                }

                RaisePropertyChanged(nameof(Interface));
                RaisePropertyChanged(nameof(FeedbackSelectorVisibility));
                RaisePropertyChanged(nameof(SelectorVisibility));
                RaisePropertyChanged(nameof(InterfaceVisibility));
                RaisePropertyChanged(nameof(Title));

                RaisePropertyChanged(nameof(IsStock));
                RaisePropertyChanged(nameof(IsCustom));
                RaisePropertyChanged(nameof(IsManual));
            }
        }

        public string Title => BriefDescription();

        public bool IsUpdatingFeedback { get => Get<bool>(); private set => Set(value); }

        /// <summary>
        /// AvailableInterfaces raises nothing itself, so this re-raises it and the visibilities
        /// that depend on it.
        /// </summary>
        public void UpdateInterfaceUsage()
        {
            RaisePropertyChanged(nameof(InterfaceSelectorVisibility));
            RaisePropertyChanged(nameof(FeedbackSelectorVisibility));
            RaisePropertyChanged(nameof(AvailableInterfaces));
        }

        public void DisableSelectedInterface()
        {
            Interface?.Disable();
        }

        /// <summary>
        /// Three cases: no interface, an interface without a feedback device, or one with a device,
        /// whose encoder type name leads the title. The interface itself is passed as a format
        /// argument.
        /// </summary>
        public string BriefDescription()
        {
            if(Interface == null)
            {
                return SR.FeedbackDeviceTitle_Unconfigured;
            }

            if (!Interface.HasSelectedFeedbackDevice)
            {
                return string.Format(SR.FeedbackDeviceTitle_NoFeedbackSelected, Interface);
            }

            return string.Format(SR.FeedbackDeviceTitle, Interface.EncoderTypeConfigurationVm.SelectedEncoderTypeName, Interface);
        }

        /// <summary>
        /// The != false test also counts an interface whose configuration or permitted list is null
        /// as permitting every type. With no available interfaces the result is false.
        /// </summary>
        private bool FeedbackIsPermittedOnAvailableInterfaces(EncoderType feedbackType)
        {
            return AvailableInterfaces.Any(availableInterface => availableInterface?.EncoderTypeConfigurationVm?.PermittedTypes?.Contains(feedbackType) != false);
        }

        private void DatabaseControlViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _databaseControlPropertyChangedCallbacks.TryGetValue(e.PropertyName, out var callback);
            callback?.Invoke(this);
        }

        /// <summary>
        /// Skipped during SelectedEncoderChangedCallback's copy; any other name edit rebuilds the
        /// selection as a custom encoder.
        /// </summary>
        private void NameChangedCallback()
        {
            if (IsUpdatingFeedback)
            {
                return;
            }

            CreateCustomFeedbackFromCurrentConfiguration(Interface, custom: true);
        }

        private void Interface_ConfigurationStateChanged(object sender, EventArgs e)
        {
            if (IsCommitting || IsUpdatingFeedback)
            {
                return;
            }
        }

        /// <summary>
        /// Whatever property changed, the three mode flags are re-raised at the end.
        /// </summary>
        private void Interface_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(PositionInterfaceViewModel.FeedbackType):
                    RaisePropertyChanged(nameof(Title));
                    CreateCustomFeedbackFromCurrentConfiguration(Interface);
                    UpdateInterfaceUsage();
                    break;
                case nameof(PositionInterfaceViewModel.IsLinear):
                    CreateCustomFeedbackFromCurrentConfiguration(Interface);
                    break;
                case nameof(PositionInterfaceViewModel.ManualConfigurationMode):
                    // Copied here so that ConfigureTheSelectedInterface can apply it to the next
                    // interface configured.
                    ManualConfigurationMode = Interface.ManualConfigurationMode;
                    break;
                case nameof(PositionInterfaceViewModel.IsMotorControlFeedbackInterface):
                    RaisePropertyChanged(nameof(SelectorVisibility));
                    break;
            }

            RaisePropertyChanged(nameof(IsStock));
            RaisePropertyChanged(nameof(IsCustom));
            RaisePropertyChanged(nameof(IsManual));
        }

        /// <summary>
        /// Builds an encoder from the interface's parameter values through
        /// FeedbackParametersFactory and makes it the selected feedback.
        /// </summary>
        private void CreateCustomFeedbackFromCurrentConfiguration(PositionInterfaceViewModel interfaceViewModel, bool custom = false)
        {
            bool wasManual = false;
            // The switch to manual happens before the null and None check, so even a call that
            // builds nothing leaves the device manual. wasManual is true only when this call made
            // the switch.
            if (!IsManual)
            {
                IsManual = true;
                wasManual = true;
            }

            if (interfaceViewModel == null || interfaceViewModel.FeedbackType == EncoderType.None)
            {
                return;
            }

            var parametersModel = FeedbackParametersFactory.GetFeedbackParametersModel(interfaceViewModel);
            // Example: already manual and custom false gives manufacturer "Manual" and model "";
            // just switched gives the database control's manufacturer and model.
            var manufacturer = wasManual || custom ? DatabaseControlViewModel.Manufacturer : "Manual";
            var model = wasManual ? DatabaseControlViewModel.Model : custom ? DatabaseControlViewModel.SelectionViewModel.SelectedItem.EncoderType : "";
            var newEncoder = parametersModel.GetNewEncoderFromParameterValues(manufacturer, model);
            DatabaseControlViewModel.SelectionViewModel.SelectedFeedback = newEncoder;
            // IsManual is true by this point, so the interface is left in manual configuration
            // mode.
            interfaceViewModel.ManualConfigurationMode = IsManual;
            if (model != null)
            {
                RaisePropertyChanged(model);
            }

            RaisePropertyChanged(nameof(IsStock));
            RaisePropertyChanged(nameof(IsCustom));
            RaisePropertyChanged(nameof(IsManual));
        }

        /// <summary>
        /// With no interface every proposal passes. Otherwise a proposal whose encoder type no
        /// available interface permits is cancelled; proposals that are not EncoderViewModel or
        /// have no encoder pass.
        /// </summary>
        private void FeedbackSelectionViewModel_SelectionChangingPreview(object sender, SelectionChangingArgs args)
        {
            if (Interface == null)
            {
                return;
            }
            var encoderType = (args.Proposed as EncoderViewModel)?.Encoder?.EncoderType;
            if (encoderType != null)
            {
                if (!FeedbackIsPermittedOnAvailableInterfaces(encoderType.Value))
                {
                    args.Cancel = true;
                }
            }
        }

        private void FeedbackSelectionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FeedbackSelectionViewModel.SelectedItem))
            {
                RaisePropertyChanged(nameof(SelectedEncoderViewModel));
            }
        }

        /// <summary>
        /// Keeps the current interface when it permits the encoder's type. Otherwise it takes the
        /// first permitting interface in location order, or null if none does, and the Interface
        /// setter disables the old one.
        /// </summary>
        private void SelectSuitableInterfaceForSelectedFeedback()
        {
            if (!FeedbackDeviceIsSelected || SelectedEncoder == null)
            {
                return;
            }

            //If the current interface isn't appropriate for the selected encoder, find one that is.
            if (Interface?.EncoderTypeConfigurationVm.PermittedTypes.Contains(SelectedEncoder.EncoderType) == true)
            {
                return;
            }
            Interface = AvailableInterfaces.FirstOrDefault(@interface => @interface.EncoderTypeConfigurationVm.PermittedTypes.Contains(SelectedEncoder.EncoderType));
        }

        /// <summary>
        /// Does nothing without an interface or while loading from settings. Otherwise it applies
        /// ManualConfigurationMode and then the selected encoder's parameters; with no selection a
        /// null encoder is passed.
        /// </summary>
        private void ConfigureTheSelectedInterface()
        {
            if (!InterfaceIsSelected)
            {
                return;
            }

            if (IsSettingFeedbackDeviceFromSettings)
            {
                return;
            }

            Interface.ManualConfigurationMode = ManualConfigurationMode;
            Interface.UpdateParameterValuesFromEncoderEntity(DatabaseControlViewModel.SelectionViewModel.SelectedItem?.Encoder);

            RaisePropertyChanged(nameof(IsStock));
            RaisePropertyChanged(nameof(IsCustom));
            RaisePropertyChanged(nameof(IsManual));
        }
    }
}
