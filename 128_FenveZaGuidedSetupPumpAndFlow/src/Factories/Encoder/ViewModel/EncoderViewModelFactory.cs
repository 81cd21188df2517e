/*
 * Wraps an encoder model in a new encoder view model on each call. The content service, context
 * help service and mapper held by this factory are passed to every view model it builds, so all of
 * them share those instances.
 */
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Encoder;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.PumpAndFlow.ViewModels.Encoder;

namespace FenveZa.GuidedSetup.PumpAndFlow.Factories.Encoder.ViewModel
{
    public class EncoderViewModelFactory : IEncoderViewModelFactory
    {
        private readonly IEncoderViewModelContentService _encoderViewModelContentService;
        private readonly IContextHelpService _contextHelpService;
        private readonly IMapper _mapper;

        public EncoderViewModelFactory(IEncoderViewModelContentService encoderViewModelContentService, IContextHelpService contextHelpService, IMapper mapper)
        {
            _encoderViewModelContentService = encoderViewModelContentService;
            _contextHelpService = contextHelpService;
            _mapper = mapper;
        }

        /// <inheritdoc />
        public IEncoderViewModel Build(IEncoderModel model)
        {
            // A new view model is created on each call, so two calls with the same model give two
            // separate view models over that one model.
            return new EncoderViewModel(model, _encoderViewModelContentService, _contextHelpService, _mapper);
        }
    }
}
