/*
 * Provides the S100 welcome page's reset command. The command is enabled when the user has
 * modified view parameters or any visible device parameter differs from its default. Running it
 * restores the device defaults for its region and then changes the helium configuration.
 */
using System.Linq;
using System.Windows.Input;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Commands;
using RENLEZA.Aoi.Configuration.S100;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService;

namespace RENLEZA.Aoi.Coordinators.S100
{
    public class WelcomePageSetupCoordinator : CoordinatorBase, IWelcomePageSetupCoordinator
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IHeliumConfiguration _heliumConfiguration;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        public WelcomePageSetupCoordinator(IConnectDevice connectDevice, IHeliumConfiguration heliumConfiguration,
            ICachedParameterRepository cachedParameterRepository)
        {
            _connectDevice = connectDevice;
            _heliumConfiguration = heliumConfiguration;
            _cachedParameterRepository = cachedParameterRepository;
        }

        /// <summary>
        /// A new command object is built on each read of the property.
        /// </summary>
        public ICommand ResetCommand => new SimpleCommand(ResetCommandAction, o => ResetCommandCanExecute);

        /// <summary>
        /// Any() on a null parameter collection gives null, which the comparison with true turns
        /// into false.
        /// </summary>
        private bool ResetCommandCanExecute => _cachedParameterRepository.ViewParameters.ModifiedByUser || _connectDevice.Parameters?.Any(p => p.Visible && p.Value != p.Default) == true;

        private void ResetCommandAction(object obj)
        {
            // Defaults are restored first, so the configuration change runs against the defaulted
            // device.
            _connectDevice.UnderlyingDevice.Default(_connectDevice.UnderlyingDevice.Region);
            _heliumConfiguration.ChangeConfiguration();
        }
    }
}
