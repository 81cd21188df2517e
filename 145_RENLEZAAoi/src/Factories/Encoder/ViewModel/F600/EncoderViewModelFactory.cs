/*
 * Wraps an encoder model in a new F600 encoder view model. The content service, context help
 * service and mapper are received once at construction and reused for every view model this
 * factory builds.
 */
using AutoMapper;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Services.ContentService.Encoder.F600;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.ViewModels.Encoder.F600;

namespace RENLEZA.Aoi.Factories.Encoder.ViewModel.F600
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
            // Each call makes a new view model, so two calls with the same model give two separate
            // view models.
            return new EncoderViewModel(model, _encoderViewModelContentService, _contextHelpService, _mapper);
        }
    }
}
