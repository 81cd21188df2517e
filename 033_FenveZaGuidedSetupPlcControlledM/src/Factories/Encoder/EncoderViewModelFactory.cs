/*
 * Creates the encoder view model for an encoder model, injecting the mapper, context help service,
 * encoder content service and the two control factories held here. The encoder view model receives
 * the factories themselves rather than controls already built from them.
 */
using AutoMapper;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories.Controls;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories.Encoder
{
    public sealed class EncoderViewModelFactory : IEncoderViewModelFactory
    {
        private readonly IMapper _mapper;
        private readonly IContextHelpService _contextHelpService;
        private readonly IEncoderViewModelContentService _encoderViewModelContentService;
        private readonly IAutoConfigurationControlViewModelFactory _autoConfigurationControlViewModelFactory;
        private readonly IHomingFreezeConfigurationControlViewModelFactory _homingFreezeConfigurationControlViewModelFactory;

        public EncoderViewModelFactory(
            IMapper mapper,
            IContextHelpService contextHelpService,
            IEncoderViewModelContentService encoderViewModelContentService,
            IAutoConfigurationControlViewModelFactory autoConfigurationControlViewModelFactory,
            IHomingFreezeConfigurationControlViewModelFactory homingFreezeConfigurationControlViewModelFactory)
        {
            _mapper = mapper;
            _contextHelpService = contextHelpService;
            _encoderViewModelContentService = encoderViewModelContentService;
            _autoConfigurationControlViewModelFactory = autoConfigurationControlViewModelFactory;
            _homingFreezeConfigurationControlViewModelFactory = homingFreezeConfigurationControlViewModelFactory;
        }

        /// <summary>
        /// The AutoMapper type converter from IEncoderWithAmcModel to IEncoderViewModel calls this,
        /// so every mapping produces a new view model; unlike the control factories, no Initialize
        /// call follows construction here.
        /// </summary>
        public IEncoderViewModel Build(IEncoderWithAmcModel model)
            => new EncoderViewModel(model, _encoderViewModelContentService, _contextHelpService, _mapper,
                _autoConfigurationControlViewModelFactory, _homingFreezeConfigurationControlViewModelFactory);
    }
}
