/*
 * Picks option modules for an F600 pump configuration: an encoder module when the motor control
 * type uses feedback, and an Ethernet module when the pump control type is MultiLeader. Each step
 * first keeps a module already chosen and only fills in its selection reason, then prefers the
 * highest-numbered empty slot offering the module, and finally falls back to the lowest-numbered
 * slot offering it. Encoder placement is written to the motor control feedback parameter as an
 * EncoderDrivePortOrder value, which the Ethernet step reads back to avoid the encoder slot.
 */
using System.Linq;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Services.OptionModuleService.WithReason;
using FenveZa.Devices.Implementation;
using Resources = RENLEZA.Aoi.Properties.Resources;
using RENLEZA.Aoi.Models.OptionModule;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Fields.PlcCm;
using FenveZa.Parameters;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Helpers;
using System;
using RENLEZA.Aoi.Fields;
using FenveZa.Parameters.Values;
using Enum = System.Enum;
using FenveZa.Devices;

namespace RENLEZA.Aoi.Initializers.SettingsInitializers.OptionModule.F600
{
    public sealed class OptionModuleSettingsInitializer : ISettingsInitializer
    {
        /// <summary>
        /// Classifier ids compared with IsOneOf against both selected and available modules.
        /// </summary>
        private const int SIEncoder = 65641;
        private const int SIUniversalEncoder = 65642;
        private const int SIEthernet = 65969;

        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly IOptionModuleWithSelectionReasonService _optionModuleService;
        private readonly IParameter _motorControlFeedbackParam;

        public OptionModuleSettingsInitializer(
            IPumpConfiguration pumpConfiguration,
            IOptionModuleWithSelectionReasonService optionModuleService,
            ICachedParameterRepository cachedParameterRepository)
        {
            _pumpConfiguration = pumpConfiguration;
            _optionModuleService = optionModuleService;
            // The feedback parameter is resolved once by the field's name; when it is null the
            // encoder slot reads as 0 and no slot is written back.
            _motorControlFeedbackParam = cachedParameterRepository.Parameter(MotorControlFeedbackField.MotorControlFbck.ToString());
        }

        /// <summary>
        /// True when any of the three conditions holds; Apply then acts on each condition
        /// separately.
        /// </summary>
        public bool IsApplicable => _pumpConfiguration.CurrentPumpControlType == PumpControlType.MultiLeader
                                    || _pumpConfiguration.CurrentMotorControlType == MotorControlType.InductionWithFeedback
                                    || _pumpConfiguration.CurrentMotorControlType == MotorControlType.PermanentMagnetWithFeedback;

        public IInitializerResponse Apply()
        {
            // Motor control types without feedback fall through, and no encoder is chosen.
            switch (_pumpConfiguration.CurrentMotorControlType)
            {
                case MotorControlType.PermanentMagnetWithFeedback:
                    MotorControlTypeModuleSelector(SIUniversalEncoder);
                    break;
                case MotorControlType.InductionWithFeedback:
                    MotorControlTypeModuleSelector(SIEncoder);
                    break;
            }

            // Runs after the encoder step so that TryGetEncoderSlotLocation sees any feedback slot
            // that step just wrote.
            if (_pumpConfiguration.CurrentPumpControlType == PumpControlType.MultiLeader)
            {
                PumpControlTypeModuleSelector();
            }

            return InitializerResponse.Succeeded();
        }

        private void MotorControlTypeModuleSelector(int encoderToAdd)
        {
            // With no readable parameter this leaves slot 0, so an encoder in slot 0 counts as the
            // recorded one.
            TryGetEncoderSlotLocation(out var existingSlotNumber);

            // Either encoder type counts, even if it differs from encoderToAdd; the existing
            // selection and the parameter are left as they are, and only the reason is refreshed.
            var draftWithSameEncoder = _optionModuleService.OptionModuleWithReasonSelectorModels.FirstOrDefault(x => x.SlotNumber == existingSlotNumber && IsValidEncoder(x));
            if (draftWithSameEncoder != null)
            {
                draftWithSameEncoder.SelectionReason = GetSelectionReason(draftWithSameEncoder.SelectedDevice);
                return;
            }

            // An encoder in another slot is kept, and the feedback parameter is redirected to the
            // highest-numbered such slot.
            var existingEncoderModuleDraft = _optionModuleService.OptionModuleWithReasonSelectorModels
                .OrderByDescending(s => s.SlotNumber)
                .FirstOrDefault(IsValidEncoder);
            if (existingEncoderModuleDraft != null)
            {
                existingEncoderModuleDraft.SelectionReason = GetSelectionReason(existingEncoderModuleDraft.SelectedDevice);
                SetMotorControlFeedbackParam(existingEncoderModuleDraft);
                return;
            }

            // Only slots with no selection that list the wanted encoder qualify here.
            var draft = _optionModuleService.OptionModuleWithReasonSelectorModels
                                            .OrderByDescending(s => s.SlotNumber)
                                            .FirstOrDefault(s => s.IsEmpty && s.AvailableOptionModules.Any(m => m.IsOneOf(encoderToAdd)));

            if (draft == null)
            {
                // This fallback may pick an occupied slot, replacing its current selection with
                // the encoder.
                draft = _optionModuleService.OptionModuleWithReasonSelectorModels
                            .OrderBy(s => s.SlotNumber)
                            .FirstOrDefault(s => s.AvailableOptionModules.Any(m => m.IsOneOf(encoderToAdd)));
            }

            var encoderClassifier = draft?.AvailableOptionModules.FirstOrDefault(m => m.IsOneOf(encoderToAdd));
            // Reached when no slot offers the wanted encoder; nothing is selected or written.
            if (encoderClassifier == null)
            {
                return;
            }

            draft.SelectedDevice = encoderClassifier;
            draft.SelectionReason = GetSelectionReason(encoderClassifier);

            SetMotorControlFeedbackParam(draft);
        }

        /// <summary>
        /// Accepts either encoder id regardless of which one the current motor control type asks
        /// for.
        /// </summary>
        private bool IsValidEncoder(IOptionModuleSelectorWithReasonModel s) =>
            s.SelectedDevice.IsOneOf(SIEncoder) || s.SelectedDevice.IsOneOf(SIUniversalEncoder);

        /// <summary>
        /// Returns the resource text for the matching encoder and an empty string for any other
        /// device.
        /// </summary>
        private string GetSelectionReason(IClassifier encoderClassifier)
        {
            if (encoderClassifier.IsOneOf(SIEncoder))
            {
                return Resources.DefaultOptionModuleSettingsInitializer_SIEncoderDefault_Text;
            }

            if (encoderClassifier.IsOneOf(SIUniversalEncoder))
            {
                return Resources.DefaultOptionModuleSettingsInitializer_SIUniversalEncoderDefault_Text;
            }

            return string.Empty;
        }

        private void SetMotorControlFeedbackParam(IOptionModuleSelectorWithReasonModel slotWithAnyEncoder)
        {
            // Always uses port 1, so slot 3 becomes 3*2 + 0 = 6, which is written as an integer.
            var encoderDrivePortOrder = EncoderDrivePortOrderHelper.GetEncoderDrivePortOrder(slotWithAnyEncoder.SlotNumber,1);
            _motorControlFeedbackParam?.SetValue((int)encoderDrivePortOrder);
        }

        /// <summary>
        /// Reads the feedback parameter value as text and parses it as EncoderDrivePortOrder, so
        /// for example 7 yields slot 3; slotNumber stays 0 if the parameter is missing or parsing
        /// fails.
        /// </summary>
        private void TryGetEncoderSlotLocation(out int slotNumber)
        {
            slotNumber = 0;

            if (_motorControlFeedbackParam == null)
            {
                return;
            }

            if (Enum.TryParse(_motorControlFeedbackParam.Value.ToString(), out EncoderDrivePortOrder result))
            {
                slotNumber = result.GetSlotNumber();
            }
        }

        private void PumpControlTypeModuleSelector()
        {
            // An Ethernet module already selected anywhere is kept, and only the highest-numbered
            // one gets its reason set.
            var ethernetModuleDraft = _optionModuleService.OptionModuleWithReasonSelectorModels.OrderByDescending(s => s.SlotNumber).FirstOrDefault(s => s.SelectedDevice.IsOneOf(SIEthernet));
            if (ethernetModuleDraft != null)
            {
                ethernetModuleDraft.SelectionReason = Resources.DefaultOptionModuleSettingsInitializer_SIEthernetDefault_Text;
                return;
            }

            var draft = _optionModuleService.OptionModuleWithReasonSelectorModels.OrderByDescending(s => s.SlotNumber).FirstOrDefault(s => s.IsEmpty && s.AvailableOptionModules.Any(m => m.IsOneOf(SIEthernet)));
            if (draft == null)
            {
                TryGetEncoderSlotLocation(out var slotToIgnore);
                // The fallback takes the lowest-numbered slot offering Ethernet, excluding the
                // encoder slot from the feedback parameter, and may overwrite a module already
                // selected there.
                draft = _optionModuleService.OptionModuleWithReasonSelectorModels.OrderBy(s => s.SlotNumber)
                    .FirstOrDefault(s => s.SlotNumber != slotToIgnore && s.AvailableOptionModules.Any(m => m.IsOneOf(SIEthernet)));
            }

            var ethernetClassifier = draft?.AvailableOptionModules.FirstOrDefault(m => m.IsOneOf(SIEthernet));
            if (ethernetClassifier == null)
            {
                return;
            }

            draft.SelectedDevice = ethernetClassifier;
            draft.SelectionReason = Resources.DefaultOptionModuleSettingsInitializer_SIEthernetDefault_Text;
        }
    }
}
