/*
 * Writes 0 to the control word watchdog time when the hand-off-auto coordinator reports the
 * watchdog as not required; it applies to every configuration.
 */
using RENLEZA.Aoi.Coordinators.HandOffAuto.F600;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Fields.HandOffAuto.F600;
using FenveZa.Parameters.Values;

namespace RENLEZA.Aoi.Initializers.SettingsInitializers.HandOffAuto.F600
{
    public class HandOffAutoSettingsInitializer : ISettingsInitializer
    {
        private readonly IHandOffAutoSetupCoordinator _handOffAutoSetupCoordinator;

        public HandOffAutoSettingsInitializer(IHandOffAutoSetupCoordinator handOffAutoSetupCoordinator)
        {
            _handOffAutoSetupCoordinator = handOffAutoSetupCoordinator;
        }

        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            // Any nonzero value leaves the watchdog time untouched.
            if (_handOffAutoSetupCoordinator.IsControlWordWatchdogRequired == 0)
            {
                // The parameter is taken from the coordinator's remote control models; if it is
                // absent nothing is written and success is still returned.
                var cmqControlWDOff = _handOffAutoSetupCoordinator.RemoteControlModels.GetParameter(HandOffAutoRemoteControlField.CmdqControlWordWatchdogTime);
                cmqControlWDOff?.SetValue((PValue)0.0M);
            }

            return InitializerResponse.Succeeded();
        }
    }
}
