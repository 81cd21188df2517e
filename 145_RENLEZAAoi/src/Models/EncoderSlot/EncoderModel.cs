/*
 * Holds one encoder port for the encoder slot page: slot and port numbers derived from the port
 * order, selection and availability flags, and groups of parameter models. Visibility, full name
 * and the linear-feedback and homing-freeze flags are computed by the functions object. The model
 * registers itself with that object and forwards its change notifications under the same property
 * names. Assigning any model group subscribes to its models, and each Value change among them is
 * re-raised as EncoderModelParameterChanged with the parameter's name.
 */
namespace RENLEZA.Aoi.Models.EncoderSlot
{
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using RENLEZA.Aoi.Constants;
	using RENLEZA.Aoi.Fields.Encoder;
	using RENLEZA.Aoi.Functions.EncoderSlot;
	using RENLEZA.Aoi.Helpers;
	using RENLEZA.Aoi.ViewModels;
	using RENLEZA.Aoi.Events;
	using FenveZa.Parameters;
	using RENLEZA.Aoi;
	using RENLEZA.Aoi.Models;

	#endregion

	/// <summary>
	/// <see cref="IEncoderModel"/>
	/// </summary>
	public class EncoderModel : BindableBase, IEncoderModel
	{
		#region Fields
		
		/// <summary>
		/// Shared logic object; each computed property passes this model to it.
		/// </summary>
		private readonly IEncoderModelFunctions _encoderModelFunctions;
		private bool _isAvailable;
		private bool _isSelected;
		private DevicePortNumber _devicePortNumber;
		private EncoderType _selectedEncoderType;
		/// <summary>
		/// All groups start empty rather than null, so bindings enumerate nothing before the first
		/// assignment.
		/// </summary>
		private IEnumerable<IParameterModel> _encoderSetupModels = Enumerable.Empty<IParameterModel>();
		private IEnumerable<IParameterModel> _encoderTypeModels = Enumerable.Empty<IParameterModel>();
		private IEnumerable<IParameterModel> _linearFeedbackModels = Enumerable.Empty<IParameterModel>();
		private IEnumerable<IParameterModel> _advancedSetupModels = Enumerable.Empty<IParameterModel>();
		private IEnumerable<IParameterModel> _thermistorSetupModels = Enumerable.Empty<IParameterModel>();
		private IEnumerable<IParameterModel> _autoConfigurationModels = Enumerable.Empty<IParameterModel>();
		private IEnumerable<IParameterModel> _encoderBitsModels = Enumerable.Empty<IParameterModel>();

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor that assigns the functions of the model
		/// </summary>
		public EncoderModel(EncoderDrivePortOrder encoderDrivePortOrder, string defaultName, Func<string, IParameter> findParameterByNameFunc, IEncoderModelFunctions encoderModelFunctions)
		{
			_encoderModelFunctions = encoderModelFunctions;
			// Slot and port are derived once from the port order and never change afterwards.
			SlotNumber = EncoderDrivePortOrderHelper.GetSlotNumber(encoderDrivePortOrder);
			PortNumber = EncoderDrivePortOrderHelper.GetPortNumber(encoderDrivePortOrder);
			EncoderDrivePortOrder = encoderDrivePortOrder;
			DefaultName = defaultName;
			FindParameterByNameFunc = findParameterByNameFunc;
			// Called after every get-only property is assigned, so the functions object sees them
			// filled in.
			encoderModelFunctions.RegisterEvents(this);
			encoderModelFunctions.PropertyChanged += EncoderModelFunctionsOnPropertyChanged;
		}

		#endregion

		#region Public processes

		/// <summary>
		/// <see cref="IEncoderModel.SelectedEncoderType"/>
		/// </summary>
		public EncoderType SelectedEncoderType
		{
			get => _selectedEncoderType;
			set => SetProperty(ref _selectedEncoderType, value);
		}

		/// <summary>
		/// <see cref="IEncoderModel.DevicePortNumber"/>
		/// </summary>
		public DevicePortNumber DevicePortNumber
		{
			get => _devicePortNumber;
			set => SetProperty(ref _devicePortNumber, value);
		}

		/// <summary>
		/// <see cref="IEncoderModel.EncoderDrivePortOrder"/>
		/// </summary>
		public EncoderDrivePortOrder EncoderDrivePortOrder { get; }

		/// <summary>
		/// <see cref="IEncoderModel.SlotNumber"/>
		/// </summary>
		public int SlotNumber { get; }

		/// <summary>
		/// <see cref="IEncoderModel.PortNumber"/>
		/// </summary>
		public int PortNumber { get; }

		/// <summary>
		/// <see cref="IEncoderModel.DefaultName"/>
		/// </summary>
		public string DefaultName { get; }

		/// <summary>
		/// <see cref="IEncoderModel.FullName"/>
		/// </summary>
		public string FullName => _encoderModelFunctions.FullName(this);

		/// <summary>
		/// Raised only for Value changes of models in the groups, and only when the sender is an
		/// IParameter.
		/// </summary>
		public event EventHandler<EncoderModelParameterChangedEventArgs> EncoderModelParameterChanged;

		/// <summary>
		/// <see cref="IEncoderModel.FindParameterByNameFunc"/>
		/// </summary>
		public Func<string, IParameter> FindParameterByNameFunc { get; }

		/// <summary>
		/// <see cref="IEncoderModel.IsAvailable"/>
		/// </summary>
		public bool IsAvailable
		{
			get => _isAvailable;
			set => SetProperty(ref _isAvailable, value);
		}

		/// <summary>
		/// <see cref="IEncoderModel.IsVisible"/>
		/// </summary>
		public bool IsVisible => _encoderModelFunctions.IsVisible(this);

		/// <summary>
		/// <see cref="IEncoderModel.IsSelected"/>
		/// </summary>
		public bool IsSelected
		{
			get => _isSelected;
			set => SetProperty(ref _isSelected, value);
		}

		/// <summary>
		/// <see cref="IEncoderModel.ThermistorSetupModels"/>
		/// </summary>
		public  IEnumerable<IParameterModel> ThermistorSetupModels
		{
			get => _thermistorSetupModels;
			// The callback subscribes the models of the newly assigned group; the other groups
			// follow the same pattern.
			set => SetProperty(ref _thermistorSetupModels, value, nameof(ThermistorSetupModels), () => RegisterEvents(value));
		}

		/// <summary>
		/// <see cref="IEncoderModel.AdvancedSetupModels"/>
		/// </summary>
		public IEnumerable<IParameterModel> AdvancedSetupModels
		{
			get => _advancedSetupModels;
			set => SetProperty(ref _advancedSetupModels, value, nameof(AdvancedSetupModels), () => RegisterEvents(value));
		}

		/// <summary>
		/// <see cref="IEncoderModel.SetupModels"/>
		/// </summary>
		public IEnumerable<IParameterModel> SetupModels
		{
			get => _encoderSetupModels;
			set => SetProperty(ref _encoderSetupModels, value, nameof(SetupModels), () => RegisterEvents(value));
		}

		/// <summary>
		/// <see cref="IEncoderModel.TypeModels"/>
		/// </summary>
		public IEnumerable<IParameterModel> TypeModels
		{
			get => _encoderTypeModels;
			set => SetProperty(ref _encoderTypeModels, value, nameof(TypeModels), () => RegisterEvents(value));
		}

		/// <summary>
		/// <see cref="IEncoderModel.LinearFeedbackModels"/>
		/// </summary>
		public IEnumerable<IParameterModel> LinearFeedbackModels
		{
			get => _linearFeedbackModels;
			set => SetProperty(ref _linearFeedbackModels, value, nameof(LinearFeedbackModels), () => RegisterEvents(value));
		}

		/// <summary>
		/// <see cref="IEncoderModel.LinearFeedbackConfigurationApplicable"/>
		/// </summary>
		public bool LinearFeedbackConfigurationApplicable => _encoderModelFunctions.LinearFeedbackConfigurationApplicable(this);

		/// <summary>
		/// <see cref="IEncoderModel.HomingFreezeConfigurationApplicable"/>
		/// </summary>
		public bool HomingFreezeConfigurationApplicable => _encoderModelFunctions.HomingFreezeConfigurationApplicable(this);

		/// <summary>
		/// <see cref="IEncoderModel.AutoConfigurationModels"/>
		/// </summary>
		public IEnumerable<IParameterModel> AutoConfigurationModels
		{
			get => _autoConfigurationModels;
			set => SetProperty(ref _autoConfigurationModels, value, nameof(AutoConfigurationModels), () => RegisterEvents(value));
		}

		/// <summary>
		/// <see cref="IEncoderModel.EncoderBitsModels"/>
		/// </summary>
		public IEnumerable<IParameterModel> EncoderBitsModels
		{
			get => _encoderBitsModels;
			set => SetProperty(ref _encoderBitsModels, value, nameof(EncoderBitsModels), () => RegisterEvents(value));
		}

		#endregion

		/// <summary>
		/// Regist events on the parameter models
		/// </summary>
		/// <param name="parameters">The parameters that will be registered</param>
		protected void RegisterEvents(IEnumerable<IParameterModel> parameters)
		{
			// A null group is accepted and subscribes nothing.
			if (parameters == null)
			{
				return;
			}

			foreach (var parameterModel in parameters)
			{
				// Every model must implement INotifyPropertyChanged, otherwise the cast throws
				// InvalidCastException.
				var inme = (INotifyPropertyChanged)parameterModel;
				// Removing before adding leaves one subscription per model. A model in both
				// SetupModels and AdvancedSetupModels, or a group assigned twice, still raises one
				// event per change.
				inme.PropertyChanged -= ParameterModelOnPropertyChanged;
				inme.PropertyChanged += ParameterModelOnPropertyChanged;
			}
		}

		private void ParameterModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Changes to other properties, such as captions, are not forwarded.
			if (e.PropertyName != nameof(IParameter.Value))
			{
				return;
			}

			// Models that are not IParameter stay subscribed but are silently ignored here.
			if (!(sender is IParameter parameter))
			{
				return;
			}

			// The event args carry only the parameter name, not its new value.
			var args = new EncoderModelParameterChangedEventArgs(parameter.Name);
			EncoderModelParameterChanged?.Invoke(this, args);
		}

		/// <summary>
		/// Each name is checked on its own, and the names are this model's own property names, so
		/// the functions object must raise exactly these names; any other name is ignored.
		/// </summary>
		private void EncoderModelFunctionsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Equals(e.PropertyName, nameof(LinearFeedbackConfigurationApplicable)))
			{
				RaisePropertyChanged(nameof(LinearFeedbackConfigurationApplicable));
			}
			

			if (Equals(e.PropertyName, nameof(HomingFreezeConfigurationApplicable)))
			{
				RaisePropertyChanged(nameof(HomingFreezeConfigurationApplicable));
			}

			if (Equals(e.PropertyName, nameof(IsVisible)))
			{
				RaisePropertyChanged(nameof(IsVisible));
			}

			if (Equals(e.PropertyName, nameof(FullName)))
			{
				RaisePropertyChanged(nameof(FullName));
			}
		}
	}
}
