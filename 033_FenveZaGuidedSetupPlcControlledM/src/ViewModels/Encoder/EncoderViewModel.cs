/*
 * Presents one encoder slot to the view: it passes through the encoder model's flags and turns its
 * parameter groups into content view models. A handler on the model's PropertyChanged maps each
 * model property name to the notice for the matching view-model property, so bindings re-read it.
 * Parameter content view models are not stored; every read asks the content service again and maps
 * the result afresh. The auto-configuration control is built lazily and dropped when the
 * auto-configuration models change.
 */
using System;
using System.ComponentModel;
using System.Text;
using AutoMapper;
using FenveZa.Common.TraceUtils;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories.Controls;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder
{
    [TraceEnabled("Encoder ViewModel", true)]
    public sealed class EncoderViewModel : BindableBase, IEncoderViewModel
    {
        #region Private members

        /// <summary>
        /// Source of every pass-through property; also handed to the content service and the
        /// auto-configuration factory.
        /// </summary>
        private readonly IEncoderWithAmcModel _encoderModel;
        private readonly IEncoderViewModelContentService _encoderViewModelContentService;
        private readonly IMapper _mapper;
        private readonly IAutoConfigurationControlViewModelFactory _autoConfigurationControlViewModelFactory;

        /// <summary>
        /// Lazy cache: null until AutoConfigurationControlViewModel is first read, and again after
        /// AutoConfigurationModels changes.
        /// </summary>
        private IEncoderAutoConfigurationControlViewModel _autoConfigurationControlViewModel;
        private IHomingFreezeConfigurationControlViewModel _homingFreezeConfigurationControlViewModel;

        #endregion Private mebers

        #region Public methods and constructors

        /// <summary>
        /// The homing freeze control is built only here and only for the drive's first port (P1). It stays null for
        /// other ports and is not rebuilt if the port order changes later.
        /// </summary>
        public EncoderViewModel(
            IEncoderWithAmcModel encoderModel,
            IEncoderViewModelContentService encoderViewModelContentService,
            IContextHelpService contextHelpService,
            IMapper mapper,
            IAutoConfigurationControlViewModelFactory autoConfigurationControlViewModelFactory,
            IHomingFreezeConfigurationControlViewModelFactory homingFreezeConfigurationControlViewModelFactory
            )
        {
            _encoderModel = encoderModel;
            _encoderViewModelContentService = encoderViewModelContentService;

            ContextHelpService = contextHelpService;
            _mapper = mapper;
            _autoConfigurationControlViewModelFactory = autoConfigurationControlViewModelFactory;
            _encoderViewModelContentService = encoderViewModelContentService;
            // Subscribing in the constructor makes model changes raise view notices from
            // construction on.
            encoderModel.PropertyChanged += EncoderModelOnPropertyChanged;

            if (encoderModel.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1)
                HomingFreezeConfigurationControlViewModel =
                    homingFreezeConfigurationControlViewModelFactory.Build(encoderModel.FindParameterByNameFunc);
        }

        private void EncoderModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each check is independent and compares strings by value; a property name with no
            // match raises nothing.
            if (Equals(e.PropertyName, nameof(IEncoderModel.EncoderDrivePortOrder)))
                RaisePropertyChanged(nameof(EncoderDrivePortOrder));

            if (Equals(e.PropertyName, nameof(IEncoderModel.FullName)))
                RaisePropertyChanged(nameof(FullName));

            if (Equals(e.PropertyName, nameof(IEncoderModel.LinearFeedbackConfigurationApplicable)))
                RaisePropertyChanged(nameof(LinearFeedbackConfigurationApplicable));

            if (Equals(e.PropertyName, nameof(IEncoderModel.AnalogueThermistorConfigurationApplicable)))
                RaisePropertyChanged(nameof(AnalogueThermistorConfigurationApplicable));

            if (Equals(e.PropertyName, nameof(IEncoderModel.IsVisible)))
                RaisePropertyChanged(nameof(IsVisible));

            // Model and view names differ here, for example AdvancedAmcSetupModels raises
            // AmcSetupContentViewModel.
            if (Equals(e.PropertyName, nameof(IEncoderWithAmcModel.AdvancedAmcSetupModels)))
                RaisePropertyChanged(nameof(AmcSetupContentViewModel));

            if (Equals(e.PropertyName, nameof(IEncoderWithAmcModel.ThermistorSetupModels)))
                RaisePropertyChanged(nameof(ThermistorSetupContentViewModel));

            if (Equals(e.PropertyName, nameof(IEncoderWithAmcModel.AnalogueThermistorSetupModels)))
                RaisePropertyChanged(nameof(AnalogueThermistorSetupContentViewModel));

            if (Equals(e.PropertyName, nameof(IEncoderWithAmcModel.AdvancedSetupModels)))
                RaisePropertyChanged(nameof(AdvancedSetupContentViewModel));

            if (Equals(e.PropertyName, nameof(IEncoderWithAmcModel.SetupModels)))
                RaisePropertyChanged(nameof(EncoderSetupContentViewModel));

            if (Equals(e.PropertyName, nameof(IEncoderWithAmcModel.TypeModels)))
                RaisePropertyChanged(nameof(EncoderTypeContentViewModel));

            if (Equals(e.PropertyName, nameof(IEncoderWithAmcModel.LinearFeedbackModels)))
                RaisePropertyChanged(nameof(LinearFeedbackContentViewModel));

            if (Equals(e.PropertyName, nameof(IEncoderWithAmcModel.AutoConfigurationModels)))
            {
                // The cache is cleared before the notice, so the binding's re-read runs the
                // factory again with the new models.
                _autoConfigurationControlViewModel = null;
                RaisePropertyChanged(nameof(AutoConfigurationControlViewModel));
            }

            if (Equals(e.PropertyName, nameof(IEncoderModel.HomingFreezeConfigurationApplicable)))
                RaisePropertyChanged(nameof(HomingFreezeConfigurationApplicable));
        }

        #endregion Public methods and constructors

        #region Public properties

        public IContextHelpService ContextHelpService { get; }

        /// <summary>
        /// The pass-through properties below keep no state of their own; their notices come only
        /// from the handler above.
        /// </summary>
        public EncoderDrivePortOrder EncoderDrivePortOrder => _encoderModel.EncoderDrivePortOrder;

        public string FullName => _encoderModel.FullName;

        public bool LinearFeedbackConfigurationApplicable => _encoderModel.LinearFeedbackConfigurationApplicable;

        public bool AnalogueThermistorConfigurationApplicable => _encoderModel.AnalogueThermistorConfigurationApplicable;

        public bool IsVisible => _encoderModel.IsVisible;
        
        /// <summary>
        /// Each read builds a new mapped view model, so a notice followed by a re-read always
        /// reflects the model's current content.
        /// </summary>
        public IParameterContentViewModel AmcSetupContentViewModel
            => GetParameterContentViewModel(() => _encoderViewModelContentService.AmcSetupContent(_encoderModel));

        public IParameterContentViewModel ThermistorSetupContentViewModel
            => GetParameterContentViewModel(() => _encoderViewModelContentService.ThermistorContent(_encoderModel));

        public IParameterContentViewModel AnalogueThermistorSetupContentViewModel =>
            GetParameterContentViewModel(() => _encoderViewModelContentService.AnalogueThermistorContent(_encoderModel));

        public IParameterContentViewModel AdvancedSetupContentViewModel =>
            GetParameterContentViewModel(() => _encoderViewModelContentService.AdvancedSetupContent(_encoderModel));

        public IParameterContentViewModel EncoderSetupContentViewModel
            => GetParameterContentViewModel(() => _encoderViewModelContentService.SetupContent(_encoderModel));

        public IParameterContentViewModel EncoderTypeContentViewModel
            => GetParameterContentViewModel(() => _encoderViewModelContentService.EncoderTypeContent(_encoderModel));

        public IParameterContentViewModel LinearFeedbackContentViewModel
            => GetParameterContentViewModel(() => _encoderViewModelContentService.LinearFeedbackContent(_encoderModel));

        /// <summary>
        /// The first read calls the factory with the whole encoder model; later reads return the
        /// cached instance until the handler clears it.
        /// </summary>
        public IEncoderAutoConfigurationControlViewModel AutoConfigurationControlViewModel =>
            _autoConfigurationControlViewModel ??
            (_autoConfigurationControlViewModel = _autoConfigurationControlViewModelFactory.Build(_encoderModel));

        /// <summary>
        /// Set only in the constructor, so it stays null when the port is not P1.
        /// </summary>
        public IHomingFreezeConfigurationControlViewModel HomingFreezeConfigurationControlViewModel
        {
            get => _homingFreezeConfigurationControlViewModel;
            private set => SetProperty(ref _homingFreezeConfigurationControlViewModel, value,
                nameof(HomingFreezeConfigurationControlViewModel));
        }

        public bool HomingFreezeConfigurationApplicable => _encoderModel.HomingFreezeConfigurationApplicable;

        #endregion Public properties

        #region Private methods

        /// <summary>
        /// The delegate defers the content-service call until a property is read; the mapper then
        /// turns the content model into a view model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        #endregion Private methods
    }
}
