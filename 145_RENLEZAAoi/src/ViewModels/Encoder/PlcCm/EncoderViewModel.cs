/*
 * Presents an encoder model with AMC settings to the UI and forwards the model's property changes
 * as notices on the matching view-model properties. Each content property builds a new view-model
 * on every read, by calling the content service and mapping the result with AutoMapper, so raising
 * its name is enough for a binding to pick up new content. The auto-configuration control
 * view-model is built lazily by its factory and cached until the model's auto-configuration models
 * change. The homing-freeze control is built once, in the constructor.
 */
using System;
using System.ComponentModel;
using AutoMapper;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Factories.Controls.AutoConfigurationControl.ViewModel;
using RENLEZA.Aoi.Factories.Controls.HomingFreezeConfigurationControl.ViewModel;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.PlcCm;

namespace RENLEZA.Aoi.ViewModels.Encoder.PlcCm
{
    public sealed class EncoderViewModel : BindableBase, IEncoderViewModel
    {
        private readonly IEncoderWithAmcModel _encoderModel;
        private readonly IEncoderViewModelContentService _encoderViewModelContentService;
        private readonly IMapper _mapper;
        private readonly IAutoConfigurationControlViewModelFactory _autoConfigurationControlViewModelFactory;

        private IEncoderAutoConfigurationControlViewModel _autoConfigurationControlViewModel;

        private IHomingFreezeConfigurationControlViewModel _homingFreezeConfigurationControlViewModel;

        public EncoderViewModel(IEncoderWithAmcModel encoderModel, 
                                IEncoderViewModelContentService encoderViewModelContentService, 
                                IContextHelpService contextHelpService, 
                                IMapper mapper, 
                                IAutoConfigurationControlViewModelFactory autoConfigurationControlViewModelFactory,
                                IHomingFreezeConfigurationControlViewModelFactory homingFreezeConfigurationControlViewModelFactory)
        {
            _encoderModel = encoderModel;
            _encoderViewModelContentService = encoderViewModelContentService;
            ContextHelpService = contextHelpService;
            _mapper = mapper;
            _autoConfigurationControlViewModelFactory = autoConfigurationControlViewModelFactory;
            _encoderViewModelContentService = encoderViewModelContentService;

            encoderModel.PropertyChanged += EncoderModelOnPropertyChanged;

            // The homing-freeze control is built only when the encoder's port order is DriveP1,
            // and it receives the model's parameter lookup function. For any other order the
            // property stays null, and the change handler does not rebuild it.
            if (encoderModel.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1)
                    HomingFreezeConfigurationControlViewModel = homingFreezeConfigurationControlViewModelFactory.Build(encoderModel.FindParameterByNameFunc);
        }

        /// <summary>
        /// Maps model property names to view-model names. The pass-through properties share their
        /// names with the model, while each parameter collection raises the content property built
        /// from it, e.g. AdvancedAmcSetupModels raises AmcSetupContentViewModel.
        /// </summary>
        private void EncoderModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(EncoderDrivePortOrder)))
                RaisePropertyChanged(nameof(EncoderDrivePortOrder));
            if (Equals(e.PropertyName, nameof(FullName)))
                RaisePropertyChanged(nameof(FullName));
            if (Equals(e.PropertyName, nameof(LinearFeedbackConfigurationApplicable)))
                RaisePropertyChanged(nameof(LinearFeedbackConfigurationApplicable));
            if (Equals(e.PropertyName, nameof(IsVisible)))
                RaisePropertyChanged(nameof(IsVisible));
            // Applied to _encoderModel members, nameof yields only the bare member name, e.g.
            // "AdvancedAmcSetupModels", which is the form the model reports.
            if (Equals(e.PropertyName, nameof(_encoderModel.AdvancedAmcSetupModels)))
                RaisePropertyChanged(nameof(AmcSetupContentViewModel));
            if (Equals(e.PropertyName, nameof(_encoderModel.ThermistorSetupModels)))
                RaisePropertyChanged(nameof(ThermistorSetupContentViewModel));
            if (Equals(e.PropertyName, nameof(_encoderModel.AdvancedSetupModels)))
                RaisePropertyChanged(nameof(AdvancedSetupContentViewModel));
            if (Equals(e.PropertyName, nameof(_encoderModel.SetupModels)))
                RaisePropertyChanged(nameof(EncoderSetupContentViewModel));
            if (Equals(e.PropertyName, nameof(_encoderModel.TypeModels)))
                RaisePropertyChanged(nameof(EncoderTypeContentViewModel));
            if (Equals(e.PropertyName, nameof(_encoderModel.LinearFeedbackModels)))
                RaisePropertyChanged(nameof(LinearFeedbackContentViewModel));
            if (Equals(e.PropertyName, nameof(_encoderModel.AutoConfigurationModels)))
            {
                // Clearing the cache makes the next read of AutoConfigurationControlViewModel
                // build a new control view-model from the changed models, so the notice must come
                // after the clear.
                _autoConfigurationControlViewModel = null;
                RaisePropertyChanged(nameof(AutoConfigurationControlViewModel));
            }
            // Forwarded as a notice only; the homing-freeze control view-model itself is left as
            // it is.
            if (Equals(e.PropertyName, nameof(_encoderModel.HomingFreezeConfigurationApplicable)))
                RaisePropertyChanged(nameof(HomingFreezeConfigurationApplicable));
        }

        public IContextHelpService ContextHelpService { get; }

        public EncoderDrivePortOrder EncoderDrivePortOrder => _encoderModel.EncoderDrivePortOrder;

        public string FullName => _encoderModel.FullName;

        public bool LinearFeedbackConfigurationApplicable => _encoderModel.LinearFeedbackConfigurationApplicable;

        public bool IsVisible => _encoderModel.IsVisible;

        /// <summary>
        /// Each read calls the content service and maps a new view-model, which is why the change
        /// handler only has to raise the property name.
        /// </summary>
        public IParameterContentViewModel AmcSetupContentViewModel => GetParameterContentViewModel(() => _encoderViewModelContentService.AmcSetupContent(_encoderModel));

        public IParameterContentViewModel ThermistorSetupContentViewModel => GetParameterContentViewModel(() => _encoderViewModelContentService.ThermistorContent(_encoderModel));

        public IParameterContentViewModel AdvancedSetupContentViewModel => GetParameterContentViewModel(() => _encoderViewModelContentService.AdvancedSetupContent(_encoderModel));

        public IParameterContentViewModel EncoderSetupContentViewModel => GetParameterContentViewModel(() => _encoderViewModelContentService.SetupContent(_encoderModel));

        public IParameterContentViewModel EncoderTypeContentViewModel => GetParameterContentViewModel(() => _encoderViewModelContentService.EncoderTypeContent(_encoderModel));

        public IParameterContentViewModel LinearFeedbackContentViewModel => GetParameterContentViewModel(() => _encoderViewModelContentService.LinearFeedbackContent(_encoderModel));

        /// <summary>
        /// Builds through the factory on the first read and returns the cached instance afterwards,
        /// until the change handler clears it.
        /// </summary>
        public IEncoderAutoConfigurationControlViewModel AutoConfigurationControlViewModel => _autoConfigurationControlViewModel ?? (_autoConfigurationControlViewModel = _autoConfigurationControlViewModelFactory.Build(_encoderModel));

        public IHomingFreezeConfigurationControlViewModel HomingFreezeConfigurationControlViewModel
        {
            get { return _homingFreezeConfigurationControlViewModel; }
            private set
            {
                SetProperty(ref _homingFreezeConfigurationControlViewModel, value);
            }
        }

        public bool HomingFreezeConfigurationApplicable => _encoderModel.HomingFreezeConfigurationApplicable;

        /// <summary>
        /// Runs the supplied content-service call and maps its parameter content model to a
        /// view-model, caching nothing.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var parameterContentModel = func();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
