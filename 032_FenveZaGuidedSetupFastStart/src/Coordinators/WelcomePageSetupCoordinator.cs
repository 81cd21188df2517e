/*
 * Backs the welcome page's reset button. Whether the button is available depends on the cached
 * view parameters and the live device parameters. Running it restores the device defaults for the
 * device's current region, then has the shared configuration broadcast a change so bound views
 * refresh.
 */
using System.Linq;
using System.Windows.Input;
using Ninject;
using Ninject.Extensions.Factory;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.FastStart.Configuration;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.FastStart.Coordinators
{
    public class WelcomePageSetupCoordinator : CoordinatorBase, IWelcomePageSetupCoordinator
    {

        #region Private Fields

        private readonly IConnectDevice _connectDevice;
        private readonly IHeliumConfiguration _heliumConfiguration;
        private readonly ICachedParameterRepository _cachedParameterRepository;

        #endregion Private Fields

        #region Public Constructors

        public WelcomePageSetupCoordinator(
            IConnectDevice connectDevice,
            IHeliumConfiguration heliumConfiguration,
            ICachedParameterRepository cachedParameterRepository)
        {
            _connectDevice = connectDevice;
            _heliumConfiguration = heliumConfiguration;
            _cachedParameterRepository = cachedParameterRepository;
        }

        #endregion Public Constructors

        #region commands

        /// <summary>
        /// A new command object is created on every read of this property, and its can-execute
        /// check is evaluated each time it is queried.
        /// </summary>
        public ICommand ResetCommand => new SimpleCommand(ResetCommandAction, o => ResetCommandCanExecute);

        #endregion

        #region Command Action Properties

        /// <summary>
        /// If the user has modified view parameters, reset is allowed. Otherwise it is allowed only
        /// when some visible device parameter's value differs from its default. When the device has
        /// no parameter collection, the null-coalescing gives false.
        /// </summary>
        private bool ResetCommandCanExecute =>
            !_cachedParameterRepository.ViewParameters.ModifiedByUser
                ? _connectDevice.Parameters?.Any(p => p.Visible && p.Value != p.Default) ?? false
                : true;

        private void ResetCommandAction(object obj)
        {
            _connectDevice.UnderlyingDevice.Default(_connectDevice.UnderlyingDevice.Region);
            // Raises PropertyChanged with an empty name, which by convention means all properties
            // changed. It runs after the reset so listeners read the defaulted values.
            _heliumConfiguration.ChangeConfiguration();
        }

        #endregion Command Action Properties
    }
}
