/*
 * Re-applies the parameter values tied to the coordinator's selected auto mode reference by
 * passing it to the hand-off-auto functions, and fails when that selection cannot be read as an
 * AutoModeReferenceType.
 */
using RENLEZA.Aoi.Coordinators.HandOffAuto.H300;
using RENLEZA.Aoi.Functions.HandOffAuto.H300;
using RENLEZA.Aoi.Enums.H300;
using System;

namespace RENLEZA.Aoi.Initializers.SettingsInitializers.HandOffAuto.H300
{
    public class HandOffAutoSettingsInitializer : ISettingsInitializer
    {
        private readonly IHandOffAutoSetupCoordinator _handOffAutoSetupCoordinator;
        private readonly IHandOffAutoFunctions _handOffAutoFunctions;

        public HandOffAutoSettingsInitializer(IHandOffAutoSetupCoordinator handOffAutoSetupCoordinator, IHandOffAutoFunctions handOffAutoFunctions)
        {
            _handOffAutoSetupCoordinator = handOffAutoSetupCoordinator;
            _handOffAutoFunctions = handOffAutoFunctions;
        }

        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            // The selection is converted through its string form, so it is matched by member name,
            // or by number if the text is numeric, rather than cast directly.
            if (Enum.TryParse(_handOffAutoSetupCoordinator.SelectedAutoReference.ToString(), out AutoModeReferenceType iHandOffAutoInitializerAutoReferenceType))
            {
                _handOffAutoFunctions.SetParameterValuesOnAutoModeReferenceSelectionChanged(iHandOffAutoInitializerAutoReferenceType);

                return InitializerResponse.Succeeded();
            }

            // The failure carries a message but no exception.
            return InitializerResponse.Failed("Unknown AutoModeReferenceType found", null);
        }
    }
}
