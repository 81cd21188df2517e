/*
 * Exposes an encoder model to the guided-setup view without ever writing to it. The plain
 * properties read straight through to the model. The two content properties ask the content
 * service for a content model and map it with AutoMapper. The constructor's subscription to the
 * model's PropertyChanged event is what lets bindings refresh.
 */
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContextHelpService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System;
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Encoder;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;

namespace FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Encoder
{
    /// <summary>
    /// Encoder page for this drive family; only FullName and IsVisible follow model changes.
    /// </summary>
    public class EncoderViewModel : BindableBase, IEncoderViewModel
    {
        private readonly IEncoderModel _encoderModel;
        private readonly IEncoderViewModelContentService _contentService;
        private readonly IMapper _mapper;

        /// <summary>
        /// None of the arguments is checked for null; a null encoderModel throws at the event
        /// subscription below.
        /// </summary>
        public EncoderViewModel(IEncoderModel encoderModel, IEncoderViewModelContentService contentService, IContextHelpService contextHelpService, IMapper mapper)
        {
            _encoderModel = encoderModel;
            _contentService = contentService;
            _mapper = mapper;
            ContextHelpService = contextHelpService;

            encoderModel.PropertyChanged += EncoderModelOnPropertyChanged;
        }

        private void EncoderModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The match uses this view model's own property names, so it relies on the model
            // raising its changes under the same names, FullName and IsVisible.
            if (Equals(e.PropertyName, nameof(FullName)))
                RaisePropertyChanged(nameof(FullName));
            if (Equals(e.PropertyName, nameof(IsVisible)))
                RaisePropertyChanged(nameof(IsVisible));
        }

        public IContextHelpService ContextHelpService { get; }

        public EncoderDrivePortOrder EncoderDrivePortOrder => _encoderModel.EncoderDrivePortOrder;

        public string FullName => _encoderModel.FullName;

        public bool IsVisible => _encoderModel.IsVisible;

        /// <summary>
        /// Both content properties map new view models on every get and raise no change notice of
        /// their own.
        /// </summary>
        public IParameterContentViewModel EncoderTypeContentViewModel => GetParameterContentViewModel(() => _contentService.EncoderTypeContent(_encoderModel));

        public IParameterContentViewModel FeedbackLocationContentViewModel => GetParameterContentViewModel(() => _contentService.FeedbackLocationContent(_encoderModel));



        /// <summary>
        /// Runs the content query at read time so the mapped result reflects the model's current
        /// state.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var parameterContentModel = func();
            // The result is mapped to the interface type, so the mapper configuration must hold a
            // map from the content model's runtime type to IParameterContentViewModel.
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
