/*
 * Zeroes the control-word watchdog time in the remote control models when the hand-off-auto
 * coordinator reports the watchdog as not required (value 0). For any other value nothing is
 * written. The initializer is always applicable and always reports success.
 */
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Fields.F600.HandOffAuto;


namespace RENLEZA.Aoi.SettingsInitializers.HandOffAuto.F600
{
    public class HandOffAutoSettingsInitializer : ISettingsInitializer
    {
        private readonly IHandOffAutoSetupCoordinator _handOffAutoSetupCoordinator;
        
        public HandOffAutoSettingsInitializer(IHandOffAutoSetupCoordinator handOffAutoSetupCoordinator)
        {
            _handOffAutoSetupCoordinator = handOffAutoSetupCoordinator;
        }

        public bool IsApplicable => true;

        public ISettingsInitializerResponse Apply()
        {
            if (_handOffAutoSetupCoordinator.IsControlWordWatchdogRequired == 0)
            {
                var parameter = _handOffAutoSetupCoordinator.RemoteControlModels
                    .GetParameter(HandOffAutoRemoteControlField.CmdqControlWordWatchdogTime);

                // Skipped when the models do not contain this field.
                parameter?.SetValue(0.0m);
            }

            return SettingsInitializerResponse.Succeeded();
        }
    }
}
