/*
 * Creates encoder auto-configuration control view models for given encoder models. The device,
 * command manager, mapper, drive reset and sleep services it was constructed with are passed to
 * every view model it builds, so all built controls share the same instances.
 */
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.SleepService;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories.Controls
{
    /// <summary>
    /// Builds the encoder auto-configuration control of an encoder, already set up for it.
    /// </summary>
    public sealed class AutoConfigurationControlViewModelFactory : IAutoConfigurationControlViewModelFactory
    {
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

        /// <summary>
        /// Each call makes a new view model and calls Initialize with encoderModel before returning
        /// it, so callers always get a control already bound to that encoder.
        /// </summary>
        public IEncoderAutoConfigurationControlViewModel Build(IEncoderModel encoderModel)
        {
            var viewModel = new EncoderAutoConfigurationControlViewModel(_connectDevice, _connectCommandManager, _mapper, _driveResetService, _sleepService);
            viewModel.Initialize(encoderModel);
            return viewModel;
        }
    }
}
