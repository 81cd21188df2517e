/*
 * Pushes the coordinator's selected auto reference into the hand-off-auto parameter functions
 * during setup initialization. Apply reads SelectedAutoReference, turns it into text and parses
 * that text as AutoModeReferenceType. When parsing succeeds, IHandOffAutoFunctions sets the
 * dependent parameter values and Apply reports success. When it fails, Apply reports failure and
 * leaves the parameters untouched.
 */
using System;
using FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Functions.HandOffAuto;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;

namespace FenveZa.GuidedSetup.HVAC.Initializers.SettingsInitializers.HandOffAuto
{
    public class HandOffAutoSettingsInitializer: ISettingsInitializer
    {
        private readonly IHandOffAutoSetupCoordinator _handOffAutoSetupCoordinator;
        private readonly IHandOffAutoFunctions _handOffAutoFunctions;
        
        public HandOffAutoSettingsInitializer(IHandOffAutoSetupCoordinator handOffAutoSetupCoordinator, IHandOffAutoFunctions handOffAutoFunctions)
        {
            _handOffAutoSetupCoordinator = handOffAutoSetupCoordinator;
            _handOffAutoFunctions = handOffAutoFunctions;
        }

        /// <summary>
        /// Reports itself applicable unconditionally, with no check on drive or coordinator state.
        /// </summary>
        public bool IsApplicable => true;

        public IInitializerResponse Apply()
        {
            // The value goes through ToString before parsing, so the text must either match an
            // AutoModeReferenceType member name exactly (case-sensitive) or be a numeric string.
            if (Enum.TryParse(_handOffAutoSetupCoordinator.SelectedAutoReference.ToString(), out AutoModeReferenceType selectedAutoModeReferenceType))
            {
                _handOffAutoFunctions.SetParameterValuesOnAutoModeReferenceSelectionChanged(selectedAutoModeReferenceType);
                return InitializerResponse.Succeeded();
            }

            return InitializerResponse.Failed("Unknown AutoModeReferenceType found");
        }
    }
}
