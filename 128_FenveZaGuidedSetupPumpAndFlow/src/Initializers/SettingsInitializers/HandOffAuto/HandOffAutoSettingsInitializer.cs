/*
 * Clears the control word watchdog time to 0 when the hand-off-auto coordinator reports that the
 * watchdog is not required. The initializer applies in every configuration and always reports
 * success. Nothing is written when the watchdog is required or when the time parameter is not
 * found among the remote control models.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;

namespace FenveZa.GuidedSetup.PumpAndFlow.Initializers.SettingsInitializers.HandOffAuto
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

            // Only exactly 0 counts as not required; any other value leaves the watchdog time as
            // it is.
            if (this._handOffAutoSetupCoordinator.IsControlWordWatchdogRequired == 0)
            {
                var watchdogTimeParameter = this
                    ._handOffAutoSetupCoordinator.RemoteControlModels.GetParameter(HandOffAutoRemoteControlField.CmdqControlWordWatchdogTime);

                watchdogTimeParameter?.SetValue(0.0M);
            }

            return InitializerResponse.Succeeded();
        }
    }
}
