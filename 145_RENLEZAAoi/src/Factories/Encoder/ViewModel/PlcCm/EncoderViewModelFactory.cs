/*
 * Wraps an encoder model that carries AMC data in a new PlcCm encoder view model. The five
 * services received at construction go into every view model built here, so all of them share the
 * same mapper, help, content and control factory instances. The two control factories are passed
 * on as factories rather than as built controls, so this class never creates an auto configuration
 * or homing freeze control view model itself.
 */
using AutoMapper;
using RENLEZA.Aoi.Factories.Controls.AutoConfigurationControl.ViewModel;
using RENLEZA.Aoi.Factories.Controls.HomingFreezeConfigurationControl.ViewModel;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.ViewModels.Encoder.PlcCm;

namespace RENLEZA.Aoi.Factories.Encoder.ViewModel.PlcCm
{

    /// <summary>
    /// The encoder specific factory for creating an <seealso cref="CT.Aoi.ViewModels.Encoder.PlcCm.IEncoderViewModel"/>
    /// </summary>
    public sealed class EncoderViewModelFactory : IEncoderViewModelFactory
    {

        private readonly IMapper _mapper;
        private readonly IContextHelpService _contextHelpService;
        private readonly IEncoderViewModelContentService _encoderViewModelContentService;
        private readonly IAutoConfigurationControlViewModelFactory _autoConfigurationControlViewModelFactory;
        private readonly IHomingFreezeConfigurationControlViewModelFactory _homingFreezeConfigurationControlViewModelFactory;

        /// <inheritdoc />
        public EncoderViewModelFactory(IMapper mapper, IContextHelpService contextHelpService,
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

        /// <inheritdoc />
        public IEncoderViewModel Build(IEncoderWithAmcModel encoderModel)
        {
            // The view model takes the content service before the help service and mapper, which
            // is not the order of this class's constructor parameters. Keep the view model's order
            // when adding arguments.
            return new EncoderViewModel(encoderModel, _encoderViewModelContentService, _contextHelpService,
                _mapper, _autoConfigurationControlViewModelFactory, _homingFreezeConfigurationControlViewModelFactory);
        }
    }
}
