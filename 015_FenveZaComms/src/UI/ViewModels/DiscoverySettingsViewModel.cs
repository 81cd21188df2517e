using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI.Strings;

namespace FenveZa.Comms.UI.ViewModels
{
    /// <summary>
    /// What the discovery settings control edits: the settings whose scan flags, RTU node range, Ethernet subnet and
    /// TwinCAT AMS Net Id its fields bind, and their validation with a message for the user.
    /// </summary>
    public class DiscoverySettingsViewModel : ViewModelBase
    {
        private DiscoverySettings _connectionSettings;

        public DiscoverySettingsViewModel(DiscoverySettings settings)
        {
            _connectionSettings = settings;
        }

        public DiscoverySettings ConnectionSettings
        {
            get => _connectionSettings;
            set
            {
                _connectionSettings = value;
                RaisePropertyChanged(nameof(ConnectionSettings));
            }
        }

        /// <summary>
        /// Validates the settings (which normalises them first); no settings count as nothing to scan. The message is
        /// empty when they are valid.
        /// </summary>
        public DiscoverySettings.ValidationResult Validate(out string errorMessage)
        {
            var result = ConnectionSettings?.Validate() ?? DiscoverySettings.ValidationResult.NothingToScan;
            switch (result)
            {
                case DiscoverySettings.ValidationResult.NothingToScan:
                    errorMessage = SR.DiscoverySettingsNothingToScan;
                    break;
                case DiscoverySettings.ValidationResult.InvalidNetworkRange:
                    errorMessage = SR.DiscoverySettingsInvalidNetworkRange;
                    break;
                case DiscoverySettings.ValidationResult.TooManyNodesToScan:
                    errorMessage = SR.DiscoverySettingsTooManyNodesToScan;
                    break;
                default:
                    errorMessage = string.Empty;
                    break;
            }

            return result;
        }
    }
}
