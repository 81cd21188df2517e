/*
 * Makes sure the option-module slots hold the modules the pump configuration needs, and labels
 * each chosen module with a reason text. A motor type with feedback needs an encoder: the
 * universal encoder for permanent magnet, the plain encoder for induction. Multi-leader pump
 * control needs an Ethernet module. Apply handles the encoder first and Ethernet second. A
 * matching selection that already exists is kept and only relabelled. Otherwise the
 * highest-numbered empty slot is used, or else the lowest-numbered slot that offers the module.
 * The motor-control feedback parameter is read once in the constructor, ties the encoder to a
 * slot, and is written whenever a different encoder slot is chosen.
 */
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models.Communications;
using RENLEZA.Aoi.Models.OptionModule;
using RENLEZA.Aoi.Parsers;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.SettingsInitializers.OptionModule.F600;
using RENLEZA.Aoi.StaticWrappers;
using FenveZa.Devices;
using FenveZa.Logging;
using FenveZa.Parameters;
using RENLEZA.Aoi.Services.OptionModuleService.F600;
using System;
using System.Linq;

namespace RENLEZA.Aoi.SettingsInitializers.OptionModule.F600
{
    /// <summary>
    /// Applies and repairs the selected option modules when wiz recloads.
    /// </summary>
    public sealed class DefaultOptionModuleSettingsInitializer : ISettingsInitializer
    {
        /// <summary>
        /// Classifier numbers that Products.IsOneOf compares against selected or available modules.
        /// </summary>
        private const int SiEncoder = 65641;
        private const int SiUniversalEncoder = 65642;
        private const int SiEthernet = 65969;
        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly IOptionModuleWithSelectionReasonService _optionModuleService;
        /// <summary>
        /// Looked up once at construction. When it is null, the slot lookup yields 0 and no
        /// feedback value is written.
        /// </summary>
        private readonly IParameter _motorControlFeedbackParam;

        public DefaultOptionModuleSettingsInitializer(IPumpConfiguration pumpConfiguration, IOptionModuleWithSelectionReasonService optionModuleService,
            ICachedParameterRepository cachedParameterRepository)
        {
            _pumpConfiguration = pumpConfiguration;
            _optionModuleService = optionModuleService;
            _motorControlFeedbackParam = cachedParameterRepository.Parameter(MotorControlFeedbackField.MotorControlFbck.ToString());
        }

        /// <summary>
        /// True when either need exists; Apply then checks each need separately and can handle both
        /// in one run.
        /// </summary>
        public bool IsApplicable => _pumpConfiguration.CurrentPumpControlType == PumpControlType.MultiLeader
                                    || _pumpConfiguration.CurrentMotorControlType == MotorControlType.InductionWithFeedback
                                    || _pumpConfiguration.CurrentMotorControlType == MotorControlType.PermanentMagnetWithFeedback;

        public ISettingsInitializerResponse Apply()
        {
            // The two motor types exclude each other here, so at most one encoder kind is
            // requested per run.
            if (_pumpConfiguration.CurrentMotorControlType == MotorControlType.PermanentMagnetWithFeedback)
            {
                MotorControlTypeModuleSelector(SiUniversalEncoder);
            }
            else if (_pumpConfiguration.CurrentMotorControlType == MotorControlType.InductionWithFeedback)
            {
                MotorControlTypeModuleSelector(SiEncoder);
            }

            if (_pumpConfiguration.CurrentPumpControlType == PumpControlType.MultiLeader)
            {
                PumpControlTypeModuleSelector();
            }

            return SettingsInitializerResponse.Succeeded();
        }

        private void MotorControlTypeModuleSelector(int encoderToAdd)
        {
            // Gives 0 when the parameter is missing or its value does not parse as a port order.
            TryGetEncoderSlotLocation(out var existingSlotNumber);

            // First choice: the slot named by the feedback parameter already holds either kind of
            // encoder. Only the reason is refreshed and the parameter stays as it is. A plain
            // encoder there also satisfies a request for the universal encoder.
            var existing = _optionModuleService.OptionModuleWithReasonSelectorModels
                .FirstOrDefault(x => x.SlotNumber == existingSlotNumber && IsValidEncoder(x));

            if (existing != null)
            {
                existing.SelectionReason = GetSelectionReason(existing.SelectedDevice);
                return;
            }

            // Second choice: any slot holding either encoder, highest slot number first. The
            // feedback parameter is then pointed at that slot.
            var validEncoderSelector = _optionModuleService.OptionModuleWithReasonSelectorModels
                .OrderByDescending(s => s.SlotNumber).FirstOrDefault(IsValidEncoder);

            if (validEncoderSelector != null)
            {                
                validEncoderSelector.SelectionReason = GetSelectionReason(validEncoderSelector.SelectedDevice);
                SetMotorControlFeedbackParam(validEncoderSelector);
            }
            else
            {
                // Third choice: the highest-numbered empty slot, or else the lowest-numbered slot
                // offering the requested encoder, even if it is occupied. For example, with slots
                // 1 to 3 and slot 3 empty, slot 3 is picked. With no empty slot and slots 2 and 3
                // offering the encoder, slot 2 is picked and its selection replaced.
                var selectorToAdd =
                    _optionModuleService.OptionModuleWithReasonSelectorModels
                        .OrderByDescending(s => s.SlotNumber)
                        .FirstOrDefault(s => s.IsEmpty) ?? _optionModuleService.OptionModuleWithReasonSelectorModels
                        .OrderBy(s => s.SlotNumber).FirstOrDefault(
                            s => s.AvailableOptionModules.Any(
                                m => Products.IsOneOf(m, encoderToAdd)));

                // If the picked empty slot does not offer the encoder, this is null. Nothing is
                // selected, and the fallback search is not tried.
                var encoder = selectorToAdd
                    ?.AvailableOptionModules.FirstOrDefault(m => Products.IsOneOf(m, encoderToAdd));

                if (encoder != null && selectorToAdd != null)
                {
                    selectorToAdd.SelectedDevice = encoder;
                    selectorToAdd.SelectionReason = GetSelectionReason(encoder);
                    SetMotorControlFeedbackParam(selectorToAdd);
                }
            }
        }

        private bool IsValidEncoder(IOptionModuleSelectorWithReasonModel s)
        {
            return Products.IsOneOf(s.SelectedDevice, SiEncoder) || Products.IsOneOf(s.SelectedDevice, SiUniversalEncoder);
        }

        private string GetSelectionReason(IClassifier encoderClassifier)
        {
            if (Products.IsOneOf(encoderClassifier, SiEncoder))
            {
                return Resources.DefaultOptionModuleSettingsInitializer_SIEncoderDefault_Text;
            }

            if (Products.IsOneOf(encoderClassifier, SiUniversalEncoder))
            {
                return Resources.DefaultOptionModuleSettingsInitializer_SIUniversalEncoderDefault_Text;
            }

            return string.Empty;
        }

        private void SetMotorControlFeedbackParam(IOptionModuleSelectorWithReasonModel slotWithAnyEncoder)
        {
            // Converts the slot number to a port order, with 1 as the second argument; the result
            // is stored as a decimal.
            var portOrder = EncoderDrivePortOrderHelper.GetEncoderDrivePortOrder(slotWithAnyEncoder.SlotNumber, 1);
            _motorControlFeedbackParam?.SetValue((decimal)portOrder);
        }

        private void TryGetEncoderSlotLocation(out int slotNumber)
        {
            slotNumber = 0;

            if (_motorControlFeedbackParam == null)
            {
                return;
            }

            // Enum.TryParse accepts either a member name or a numeric string, so a stored number
            // maps to the matching port order.
            string folderParameterValue = _motorControlFeedbackParam.Value.ToString();

            if (Enum.TryParse(folderParameterValue, out EncoderDrivePortOrder portOrderEnum))
            {
                slotNumber = EncoderDrivePortOrderHelper.GetSlotNumber(portOrderEnum);
            }
        }

        private void PumpControlTypeModuleSelector()
        {
            // An Ethernet module already in any slot, highest slot first, is kept and only
            // relabelled.
            var existingEthernet = _optionModuleService.OptionModuleWithReasonSelectorModels
                .OrderByDescending(s => s.SlotNumber)
                .FirstOrDefault(s => Products.IsOneOf(s.SelectedDevice, SiEthernet));

            if (existingEthernet != null)
            {
                existingEthernet.SelectionReason = Resources.DefaultOptionModuleSettingsInitializer_SIEthernetDefault_Text;
                return;
            }

            var selectedSlot = _optionModuleService.OptionModuleWithReasonSelectorModels.OrderByDescending(s => s.SlotNumber)
                .FirstOrDefault(s => s.IsEmpty);

            if (selectedSlot == null)
            {
                // Leaves out the encoder's slot so Ethernet does not replace it. The encoder step
                // runs earlier in Apply, so the feedback parameter already names any encoder
                // chosen in this run.
                TryGetEncoderSlotLocation(out var slotToIgnore);

                selectedSlot = _optionModuleService.OptionModuleWithReasonSelectorModels
                    .OrderBy(s => s.SlotNumber).FirstOrDefault(
                        s => s.SlotNumber != slotToIgnore &&
                             s.AvailableOptionModules.Any(
                                 m => Products.IsOneOf(m, SiEthernet)));
            }

            var selectedModule = selectedSlot?.AvailableOptionModules.FirstOrDefault(m => Products.IsOneOf(m, SiEthernet));

            // Reached when no slot qualifies, or when the empty slot picked does not offer
            // Ethernet; no selection changes.
            if (selectedModule == null)
            {
                return;
            }
            
            selectedSlot.SelectedDevice = selectedModule;
            selectedSlot.SelectionReason = Resources.DefaultOptionModuleSettingsInitializer_SIEthernetDefault_Text;
        }

    }
}
