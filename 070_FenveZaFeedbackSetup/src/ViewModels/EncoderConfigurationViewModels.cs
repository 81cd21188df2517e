/*
 * Exposes one drive position interface to the UI and keeps its encoder configuration in step with
 * drive parameters. Four configuration view models (type, basic, error detection, advanced) each
 * wrap a model built by reflection from the slot number, interface number and Si-encoder flag, and
 * every model reports its property changes back here. A change of encoder type or linear flag on
 * the type model is pushed into the other three view models. Parameter value changes raise
 * ConfigurationStateChanged, except while values from an encoder entity are being written. A
 * second class turns an RFC feedback-mode model into a sensorless/feedback toggle.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using FenveZa.Common;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using PositionInterfaces = FenveZa.FeedbackSetup.PositionInterfaces;
using SR = FenveZa.FeedbackSetup.Strings.SR;
using FenveZa.Parameters.Values;
using FenveZa.FeedbackSetup.Models;
using FenveZa.FeedbackSetup.Strings;
using FenveZa.DeviceSelectionControls.Models;
using FenveZa.Devices;

namespace FenveZa.FeedbackSetup.ViewModels
{
	public class PositionInterfaceViewModel : BindableBase
	{
		/// <summary>
		/// Compared with the host device classifier in the constructor to set IsSiEncoder, which is
		/// passed to every configuration model.
		/// </summary>
		private const int SiEncoderClassifier = 65641;

		private readonly FeedbackViewModel _feedbackViewModel;

		private readonly IDevice _device;

		private bool _manualConfigurationMode;
		/// <summary>
		/// Set only while UpdateParameterValuesFromEncoderEntity writes parameters, so those writes
		/// do not raise ConfigurationStateChanged.
		/// </summary>
		private bool _isApplyingFeedbackValuesToParameters;

		/// <summary>
		/// Makes Initialise run its body at most once.
		/// </summary>
		private bool _isInitialised;

		#region Constructors

		/// <summary>
		///     Initialises a new instance of the <see cref="PositionInterfaceViewModel" /> class.
		/// </summary>
		internal PositionInterfaceViewModel(
			PositionInterfaces.PositionInterfaceLocation positionInterfaceLocation,
			FeedbackViewModel feedbackViewModel,
			IDevice hostDevice,
			string displayName,
			string description,
			Uri imageUri)
		{
			PositionInterfaceLocation = positionInterfaceLocation;
			_feedbackViewModel = feedbackViewModel;
			_feedbackViewModel.PropertyChanged += OnFeedbackViewModelPropertyChanged;
			DisplayName = displayName;
			Description = description;
			ImageUri = imageUri;
			IsSiEncoder = hostDevice.Classifier.IsOneOf(SiEncoderClassifier);
			_device = hostDevice;
			ParameterSource = feedbackViewModel.ParameterSource;

			// Only the type configuration exists after construction; the basic, error detection
			// and advanced view models stay null until Initialise runs, which also rebuilds the
			// type configuration.
			InitialiseTypeConfiguration();
		}
		#endregion Constructors

		public IDeviceParameterAccessor ParameterSource { get; }
		internal bool IsSiEncoder { get; }
		internal IDevice HostDevice => _device;

		public override string ToString()
		{
			return DisplayName;
		}

		/// <summary>
		/// True when any device in the feedback collection uses this instance as its interface; a
		/// null collection or device list gives false.
		/// </summary>
		public bool InUseByDevice => _feedbackViewModel?.DeviceCollection?.Devices?.Select(feedbackDevice => feedbackDevice?.Interface).Contains(this) == true;

		public bool InterfaceIsSelected { get; set; }

		public event EventHandler ConfigurationStateChanged;

		#region EncoderTypeConfigurationVm simple wrappers:

		/// <summary>
		/// -1 is the "no type" value that FeedbackType returns when there is no type view model; a
		/// value not defined in EncoderType also counts as no selection.
		/// </summary>
		public bool HasSelectedFeedbackDevice =>
			FeedbackType != (EncoderType)(-1)
			&& System.Enum.IsDefined(typeof(EncoderType), FeedbackType);

		public EncoderType FeedbackType => EncoderTypeConfigurationVm?.EncoderType ?? (EncoderType)(-1);

		public bool IsLinear => EncoderTypeConfigurationVm?.IsLinear ?? false;

		public string FeedbackTypeName => EncoderTypeConfigurationVm?.SelectedEncoderTypeName;

		public bool SupportsFeedbackType(EncoderType type)
		{
			return EncoderTypeConfigurationVm?.SupportedTypes?.Contains(type) == true;
		}

		public string FeedbackDeviceTypeInformationText
		{
			get
			{
				// The switch is on a nullable value, so a missing type view model falls to the
				// default branch and gives an empty string, which collapses the information text.
				switch (EncoderTypeConfigurationVm?.EncoderType)
				{
					case EncoderType.SquareWaveType:
					case EncoderType.SinCosType:
					case EncoderType.SimplifiedEndatType:
						return FeedbackInformationStrings.FeedbackWiringStandard;

					case EncoderType.AquadrabAutoType:
					case EncoderType.Aquadrab5vType:
					case EncoderType.Aquadrab24vType:
						return FeedbackInformationStrings.FeedbackWiringAlt;

					default:
						return string.Empty;
				}
			}
		}

		public Visibility FeedbackDeviceTypeInformationVisibility =>
			string.IsNullOrEmpty(FeedbackDeviceTypeInformationText) ? Visibility.Collapsed : Visibility.Visible;

		#endregion

		public PositionInterfaces.PositionInterfaceLocation PositionInterfaceLocation { get; }

		public string DisplayName { get; }

		public string Description { get; }

		public string ToolTip => Description;

		public Uri ImageUri { get; }

		public bool ManualConfigurationMode
		{
			get => _manualConfigurationMode;
			set
			{
				// Writes are ignored unless this interface belongs to the currently selected
				// feedback device, so only one interface can enter manual mode at a time.
				if (_feedbackViewModel?.DeviceCollection?.SelectedDevice?.Interface != this)
				{
					return;
				}

				if (_manualConfigurationMode == value)
				{
					return;
				}

				_manualConfigurationMode = value;
				RaisePropertyChanged(nameof(ManualConfigurationMode));
			}
		}

		public MotorDatabaseControlViewModel<FeedbackSelectionViewModel, EncoderViewModel> DatabaseControlViewModel
		{
			get
			{
				// Only the interface of the selected device exposes the database control; every
				// other interface returns null.
				if (_feedbackViewModel?.DeviceCollection?.SelectedDevice?.Interface == this)
				{
					return _feedbackViewModel?.DeviceCollection?.SelectedDevice?.DatabaseControlViewModel;
				}

				return null;
			}
		}

		public string SetupHeadingText
		{
			get
			{
				// Reads the type view model without a null check; it is created in the
				// constructor, so it is present here.
				var encoderDirectionIndicator = EncoderTypeConfigurationVm.IsLinear
					? SR.Linear
					: SR.Rotary;

				var selectedEncoderTypeName = EncoderTypeConfigurationVm.SelectedEncoderTypeName;

				return string.Format(SR.SetupHeadingText, encoderDirectionIndicator, selectedEncoderTypeName);
			}
		}

		/// <summary>
		/// Compares by reference; OnFeedbackViewModelPropertyChanged raises the change whenever the
		/// feedback view model switches interface.
		/// </summary>
		public bool IsMotorControlFeedbackInterface => this == _feedbackViewModel.MotorControlFeedbackInterface;

		public EncoderTypeConfigurationViewModel EncoderTypeConfigurationVm { get; private set; }

		public EncoderBasicConfigurationViewModel EncoderBasicConfigurationVm { get; private set; }

		public EncoderErrorDetectionConfigurationViewModel EncoderErrorDetectionConfigurationVm { get; private set; }

		public EncoderAdvancedConfigurationViewModel EncoderAdvancedConfigurationVm { get; private set; }
        #region Disable functionality

        /// <summary>
        /// Needs Initialise to have run, because it reaches all four configuration view models.
        /// Pending edits are undone first, then the type index is reset to 0 and all error
        /// detection is turned off.
        /// </summary>
        public void Disable()
		{
			UndoChanges();
			EncoderTypeConfigurationVm.EncoderTypeIndex = 0;
			EncoderErrorDetectionConfigurationVm.DisableAllErrorDetection();
		}

		public void UndoChanges()
		{
			EncoderTypeConfigurationVm.UndoChangesToParameters();
			EncoderBasicConfigurationVm.UndoChangesToParameters();
			EncoderErrorDetectionConfigurationVm.UndoChangesToParameters();
			EncoderAdvancedConfigurationVm.UndoChangesToParameters();
		}
        #endregion

        /// <summary>
        /// Copies an encoder entity's settings into the drive parameters. A value is taken only
        /// when the encoder lists an item with the matching name and the basic model has that
        /// parameter. For example, with no "Baud Rate" item the baud-rate parameter is left as it
        /// is.
        /// </summary>
        public void UpdateParameterValuesFromEncoderEntity(IEncoderMotorFeedback encoder)
		{
			if (encoder == null)
			{
				return;
			}
            // Binds the encoder to this device and interface number before any of its values are
            // read.
            encoder.SetDevice(_device, PositionInterfaceLocation.InterfaceNumber);

			var basicConfigModel = EncoderBasicConfigurationVm.Model;
			var modelParameterValues = new Dictionary<IParameter, object>();
			var itemNames = encoder.Items.Select(item => item.Name).ToList();
            if (itemNames.Contains("Supply Voltage") && basicConfigModel.SupplyVoltageParameter != null)
            {
                modelParameterValues.Add(basicConfigModel.SupplyVoltageParameter, encoder.SupplyVoltageIndex);
            }

            if (itemNames.Contains("AutoConfiguration") && basicConfigModel.AutoConfigSelectParameter != null)
            {
                modelParameterValues.Add(basicConfigModel.AutoConfigSelectParameter, encoder.AutoConfiguration);
            }

            if (itemNames.Contains("RotaryTurnsBits") && basicConfigModel.RotaryTurnsBitsParameter != null)
            {
                modelParameterValues.Add(basicConfigModel.RotaryTurnsBitsParameter, encoder.RotaryTurnBits);
            }
			
			if (itemNames.Contains("LinesperRevolution") && basicConfigModel.RotaryLinesPerRevParameter != null)
			{
				modelParameterValues.Add(basicConfigModel.RotaryLinesPerRevParameter, encoder.LinesPerRevolution);
			}

			if (itemNames.Contains("CommsBits") && basicConfigModel.CommsBitsParameter != null)
			{
				modelParameterValues.Add(basicConfigModel.CommsBitsParameter, encoder.CommsBits);
			}

			if (itemNames.Contains("Baud Rate") && basicConfigModel.CommsBaudRateParameter != null)
			{
				modelParameterValues.Add(basicConfigModel.CommsBaudRateParameter, encoder.CommsBaudRateIndex);
			}

			if (itemNames.Contains("TerminationSelect") && basicConfigModel.TerminationSelectParameter != null)
			{
				modelParameterValues.Add(basicConfigModel.TerminationSelectParameter, encoder.TerminationSelect);
			}

			if (itemNames.Contains("Resolver Poles") && basicConfigModel.ResolverPolesParameter != null)
			{
				modelParameterValues.Add(basicConfigModel.ResolverPolesParameter, encoder.ResolverPoles);
			}

			if (itemNames.Contains("Resolver Excitation") && basicConfigModel.ResolverExcitationParameter != null)
			{
				modelParameterValues.Add(basicConfigModel.ResolverExcitationParameter, encoder.ResolverExcitationIndex);
			}

			// Every write from here on, including the type and linear changes that may propagate
			// to the other view models, is kept from raising ConfigurationStateChanged.
			_isApplyingFeedbackValuesToParameters = true;

			EncoderTypeConfigurationVm.EncoderTypeIndex = encoder.EncoderTypeIndex;
			EncoderTypeConfigurationVm.IsLinear = encoder.IsLinear.GetValueOrDefault();

			foreach (var modelParameterValue in modelParameterValues)
			{
				var parameter = modelParameterValue.Key;
				// Each value goes through decimal before becoming a PValue. For example, an int of
				// 2048 becomes 2048m, and a bool becomes 1 or 0.
				var value = Convert.ToDecimal(modelParameterValue.Value);
				if (parameter != null)
				{
					parameter.Value = (PValue)value;
				}
			}

			// The flag is cleared only after all writes, so the state-changed event is suppressed
			// for the whole batch.
			_isApplyingFeedbackValuesToParameters = false;
		}

		internal void Initialise()
		{
			if (_isInitialised)
			{
				return;
			}

			_isInitialised = true;

			// Builds a fresh type configuration and model, replacing the one made in the
			// constructor, before the other three are created.
			InitialiseTypeConfiguration();
			InitialiseBasicConfiguration();
			InitialiseErrorDetectionConfiguration();
			InitialiseAdvancedConfiguration();

            // Pushes the current encoder type and linear flag into the newly created view models.
            UpdateConfigurationModelsForFeedbackType();
		}

		private void InitialiseTypeConfiguration()
		{
			var typeConfigurationModel = BuildConfigurationModel<EncoderTypeConfigurationModel>();
			EncoderTypeConfigurationVm = new EncoderTypeConfigurationViewModel(typeConfigurationModel);
		}

		private void InitialiseBasicConfiguration()
		{
			var basicConfigurationModel = BuildConfigurationModel<EncoderBasicConfigurationModel>();
			EncoderBasicConfigurationVm = new EncoderBasicConfigurationViewModel(basicConfigurationModel);
		}

		private void InitialiseErrorDetectionConfiguration()
		{
			var model = BuildConfigurationModel<EncoderErrorDetectionConfigurationModel>();
			EncoderErrorDetectionConfigurationVm = new EncoderErrorDetectionConfigurationViewModel(model);
		}

		private void InitialiseAdvancedConfiguration()
		{
			var model = BuildConfigurationModel<EncoderAdvancedConfigurationModel>();
			EncoderAdvancedConfigurationVm = new EncoderAdvancedConfigurationViewModel(model);
		}

		/// <summary>
		/// Activator.CreateInstance needs T to have a public constructor taking the slot number,
		/// interface number and Si flag in that order; otherwise it throws. Every model is given
		/// the drive, the parameter source and this class's change handler.
		/// </summary>
		private T BuildConfigurationModel<T>() where T : EncoderConfigurationModelBase
		{
			var modelConstructorParameters = new object[]
			{
				PositionInterfaceLocation.SlotNumber,
				PositionInterfaceLocation.InterfaceNumber,
				IsSiEncoder
			};

			var model = (T)Activator.CreateInstance(typeof(T), modelConstructorParameters);
			model.ParentDrive = _feedbackViewModel.Device;
			model.ParameterSource = ParameterSource;
			model.PropertyChanged += EncoderConfigurationModel_PropertyChanged;
			return model;
		}

		private void EncoderConfigurationModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the type model's EncoderType and IsLinear changes drive propagation; the same
			// property names from the other models are ignored.
			if (sender is EncoderTypeConfigurationModel)
			{
				if (e.PropertyName == nameof(EncoderTypeConfigurationModel.EncoderType))
				{
					UpdateConfigurationModelsForFeedbackType();
				}

				if (e.PropertyName == nameof(EncoderTypeConfigurationModel.IsLinear))
				{
					UpdateConfigurationModelsForFeedbackType();
				}
			}

			// A Value change from any of the models counts as a configuration change, unless an
			// encoder entity is being applied.
			if (e.PropertyName == nameof(IParameter.Value) && !_isApplyingFeedbackValuesToParameters)
			{
				ConfigurationStateChanged?.Invoke(this, new EventArgs());
			}
		}

		private void OnFeedbackViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(FeedbackViewModel.MotorControlFeedbackInterface))
			{
				RaisePropertyChanged(nameof(IsMotorControlFeedbackInterface));
			}
		}

		/// <summary>
		/// Returns false at the first difference, and true when nothing differs. The encoder type
		/// index is checked first; the linear flag is not compared.
		/// </summary>
		public bool ConfigurationMatchesEncoder(IEncoderMotorFeedback encoder)
		{
			if (encoder == null)
			{
				return false;
			}
			encoder.SetDevice(_device, PositionInterfaceLocation.InterfaceNumber);

			if (EncoderTypeConfigurationVm.EncoderTypeIndex != encoder.EncoderTypeIndex)
			{
				return false;
			}

			var basicConfigModel = EncoderBasicConfigurationVm.Model;
			// Unlike UpdateParameterValuesFromEncoderEntity, every pair is checked whatever items
			// the encoder lists; pairs with a null parameter or a null value are skipped.
			var modelParameterValues = new (IParameter Key, object Value)[]
			{
				( basicConfigModel.SupplyVoltageParameter, encoder.SupplyVoltageIndex ),
				( basicConfigModel.AutoConfigSelectParameter, encoder.AutoConfiguration ),
				( basicConfigModel.RotaryTurnsBitsParameter, encoder.RotaryTurnBits ),
				( basicConfigModel.RotaryLinesPerRevParameter, encoder.LinesPerRevolution ),
				( basicConfigModel.CommsBitsParameter, encoder.CommsBits ),
				( basicConfigModel.CommsBaudRateParameter, encoder.CommsBaudRateIndex ),
				( basicConfigModel.TerminationSelectParameter, encoder.TerminationSelect ),
				( basicConfigModel.ResolverPolesParameter, encoder.ResolverPoles ),
				( basicConfigModel.ResolverExcitationParameter, encoder.ResolverExcitationIndex )
			};

			foreach (var modelParameterValue in modelParameterValues)
			{
				var parameter = modelParameterValue.Key;
				var value = modelParameterValue.Value;
				if (parameter != null && value != null)
				{
					object convertedValue;
					// Only int, bool and decimal values are compared. Values of any other type are
					// skipped, so they can never cause a mismatch. For example, an int CommsBits
					// of 25 matches a parameter holding PValue(25).
					switch (value)
					{
						case int iV:
							convertedValue = new PValue(iV);
							break;

						case bool bV:
							convertedValue = new PValue(bV);
							break;

						case decimal dV:
							convertedValue = new PValue(dV);
							break;

						default:
							continue;
					}

					if (parameter.Value != (PValue)convertedValue)
					{
						return false;
					}
				}
			}

			return true;
		}
		private void UpdateConfigurationModelsForFeedbackType()
		{
			// Returns early when there is no type view model, so calls made before it exists do
			// nothing.
			if (EncoderTypeConfigurationVm == null)
			{
				return;
			}

			RaisePropertyChanged(nameof(HasSelectedFeedbackDevice));

			var encoderType = EncoderTypeConfigurationVm.EncoderType;
			var isLinear = EncoderTypeConfigurationVm.IsLinear;

			// Compared with the basic view model before the push below, so FeedbackType is raised
			// only on a real change; while the basic view model is still null, the comparison
			// always differs and the change is raised.
			if (encoderType != EncoderBasicConfigurationVm?.EncoderType)
			{
				RaisePropertyChanged(nameof(FeedbackType));
			}

			if (isLinear != EncoderBasicConfigurationVm?.IsLinear)
			{
				RaisePropertyChanged(nameof(IsLinear));
			}

			var vms = new IEncoderConfigurationViewModel[]
				{ EncoderBasicConfigurationVm, EncoderErrorDetectionConfigurationVm, EncoderAdvancedConfigurationVm };

			foreach (var vm in vms)
			{
				if (vm != null)
				{
					vm.EncoderType = encoderType;
					vm.IsLinear = isLinear;
				}
			}

			// These texts are built from the type view model, so they are refreshed after every
			// propagation.
			RaisePropertyChanged(nameof(FeedbackTypeName));
			RaisePropertyChanged(nameof(SetupHeadingText));
            RaisePropertyChanged(nameof(FeedbackDeviceTypeInformationText));
            RaisePropertyChanged(nameof(FeedbackDeviceTypeInformationVisibility));
		}
	}
	public class FeedbackModeConfigurationViewModel : EncoderConfigurationViewModelBase<RfcFeedbackModeConfigurationModel>
	{
		/// <summary>
		/// Read through Model, so it follows whichever parameter instance the model holds at the
		/// moment.
		/// </summary>
		private IParameter RfcFeedbackModeParameter => Model?.RfcFeedbackModeParameter;

		public IParameter SensorlessModeFilterParameter => Model?.SensorlessModeFilterParameter;

		public bool FeedbackModeSelectionAvailable => Model?.RfcFeedbackModeParameter != null;

		public bool Sensorless
		{
			// Returns false when there is no model; the setter has no such guard and needs Model
			// to be present.
			get => Model?.Sensorless ?? false;
			set
			{
				if (Model.Sensorless != value)
				{
					Model.Sensorless = value;
					RaisePropertyChanged(nameof(Sensorless));
					// Feedback is the inverse of Sensorless, so both are raised together.
					RaisePropertyChanged(nameof(Feedback));
				}
			}
		}

		public bool Feedback => !Sensorless;

		public FeedbackModeConfigurationViewModel(RfcFeedbackModeConfigurationModel model) : base(model)
		{
			Model.PropertyChanged += ModelPropertyChanged;
		}

		private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(RfcFeedbackModeConfigurationModel.RfcFeedbackModeParameter))
			{
				// Subscribes to the parameter the model now holds, so changes to its value refresh
				// Sensorless and Feedback.
				RfcFeedbackModeParameter.PropertyChanged += RfcFeedbackModeParameter_PropertyChanged;
				RaisePropertyChanged(nameof(FeedbackModeSelectionAvailable));
			}
		}

		private void RfcFeedbackModeParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Value changes matter here, because Sensorless is worked out from this parameter
			// through the model.
			if (e.PropertyName == nameof(Parameter.Value))
			{
				RaisePropertyChanged(nameof(Sensorless));
				RaisePropertyChanged(nameof(Feedback));
			}
		}
	}
}
