/*
 * Creates encoder auto-configuration view models, one per encoder model. The device, command
 * manager, mapper, reset service and sleep service given at construction are shared by every view
 * model it builds. Each new view model is initialized before Build returns it.
 */
namespace RENLEZA.Aoi.Factories.Controls.AutoConfigurationControl.ViewModel
{
    using AutoMapper;
    using RENLEZA.Aoi.Models.EncoderSlot;
    using RENLEZA.Aoi.Services.DriveResetService;
    using RENLEZA.Aoi.Services.SleepService;
    using FenveZa.Connect.Extensions;
    using ViewModels.Encoder.PlcCm;

    /// <summary>
    /// Factory for the <see cref="EncoderAutoConfigurationControlViewModel"/> user control.
    /// </summary>
    public class AutoConfigurationControlViewModelFactory : IAutoConfigurationControlViewModelFactory
    {
        /// <summary>
        /// Dependencies held for the factory's lifetime and passed unchanged to each view model.
        /// </summary>
        private readonly IConnectDevice _connectDevice;
        private readonly IConnectCommandManager _connectCommandManager;
        private readonly IMapper _mapper;
        private readonly IDriveResetService _driveResetService;
        private readonly ISleepService _sleepService;

        public AutoConfigurationControlViewModelFactory(IConnectDevice connectDevice, IConnectCommandManager connectCommandManager, IMapper mapper, IDriveResetService driveResetService, ISleepService sleepService)
        {
            _connectDevice = connectDevice;
            _connectCommandManager = connectCommandManager;
            _mapper = mapper;
            _driveResetService = driveResetService;
            _sleepService = sleepService;
        }

        /// <inheritdoc />
        public IEncoderAutoConfigurationControlViewModel Build(IEncoderModel encoderModel)
        {
            // Build auto configuration view model.
            var viewModel = new EncoderAutoConfigurationControlViewModel(_connectDevice, _connectCommandManager, _mapper, _driveResetService, _sleepService);
            // Initialize runs before the return, so callers receive a view model that has already
            // been given encoderModel.
            viewModel.Initialize(encoderModel);
            return viewModel;
        }
    }
}
