/*
 * Picks default option modules for the drive's slots based on the pump configuration. Induction or
 * permanent magnet motors with feedback get a feedback encoder, and multi-leader pump control gets
 * an Ethernet module. Each selection prefers a slot that already holds a suitable module, then a
 * free slot, then a slot whose current device it replaces, and it records a selection reason text
 * on the chosen slot model. The motor control feedback parameter links the two steps: the encoder
 * step reads and writes the slot it points to, and the Ethernet step reads it to avoid taking the
 * encoder's slot.
 */
using System;
using System.Linq;
using FenveZa.Devices;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.PumpAndFlow.Fields;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.PumpAndFlow.Initializers.SettingsInitializers.OptionModule
{
    public sealed class OptionModuleSettingsInitializer : ISettingsInitializer
    {
        /// <summary>
        /// Classifier ids that are matched against slot devices and available modules through
        /// IsOneOf.
        /// </summary>
        private const int SiEncoder = 65641;
        private const int SiUniversalEncoder = 65642;
        private const int SiEthernet = 65969;
        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly IOptionModuleWithSelectionReasonService _optionModuleService;
        /// <summary>
        /// Holds the encoder's drive port as an EncoderDrivePortOrder value. It is null when the
        /// repository has no such parameter; reads then report slot 0 and writes are skipped.
        /// </summary>
        private readonly IParameter _motorControlFeedbackParam;

        public OptionModuleSettingsInitializer(
            IPumpConfiguration pumpConfiguration,
            IOptionModuleWithSelectionReasonService optionModuleService,
            ICachedParameterRepository cachedParameterRepository)
        {
            _pumpConfiguration = pumpConfiguration;
            _optionModuleService = optionModuleService;
            _motorControlFeedbackParam = cachedParameterRepository.Parameter(MotorControlFeedbackField.MotorControlFbck.ToString());
        }

        public bool IsApplicable => this._pumpConfiguration.CurrentPumpControlType == PumpControlType.MultiLeader || this._pumpConfiguration.CurrentMotorControlType == MotorControlType.InductionWithFeedback || this._pumpConfiguration.CurrentMotorControlType == MotorControlType.PermanentMagnetWithFeedback;
        public IInitializerResponse Apply()
        {
            var motorControlType = this._pumpConfiguration.CurrentMotorControlType;
            // Permanent magnet motors get the universal encoder and induction motors get the plain
            // encoder. Other motor types leave the encoder slots untouched.
            switch (motorControlType)
            {
                case MotorControlType.PermanentMagnetWithFeedback:
                    this.MotorControlTypeModuleSelector(SiUniversalEncoder);
                    break;
                case MotorControlType.InductionWithFeedback:
                    this.MotorControlTypeModuleSelector(SiEncoder);
                    break;
                default:
                    break;
            }

            // Runs after the encoder step so that the slot stored in the feedback parameter, which
            // that step may have just rewritten, is the one the Ethernet search skips.
            if (this._pumpConfiguration.CurrentPumpControlType == PumpControlType.MultiLeader)
            {
                this.PumpControlTypeModuleSelector();
            }

            return InitializerResponse.Succeeded();
        }

        /// <summary>
        /// Select and assign the appropriate module based on the Motor Control Type.
        /// </summary>
        /// <param name="encoderToAdd">
        /// The <see cref="IClassifier"/> type of the encoder to find.
        /// </param>
        private void MotorControlTypeModuleSelector(int encoderToAdd)
        {
            // The stored slot is 0 when the parameter is missing or its value does not parse as a
            // port order.
            this.TryGetEncoderSlotLocation(out var existingSlotNumber);

            // First choice is the slot the feedback parameter already points to, if it holds
            // either encoder type, even one other than encoderToAdd. Only its reason is set, and
            // the parameter stays as it is.
            var matchingSlotWithExistingEncoder = this._optionModuleService.OptionModuleWithReasonSelectorModels.FirstOrDefault(x => x.SlotNumber == existingSlotNumber && this.IsValidEncoder(x));

            if (matchingSlotWithExistingEncoder != null)
            {
                matchingSlotWithExistingEncoder.SelectionReason = GetSelectionReason(matchingSlotWithExistingEncoder.SelectedDevice);

                return;
            }

            // Second choice is the highest-numbered slot holding either encoder type. The feedback
            // parameter is then repointed to that slot.
            var slotWithAnyEncoder = this._optionModuleService.OptionModuleWithReasonSelectorModels
                    .OrderByDescending(s => s.SlotNumber)
                    .FirstOrDefault(this.IsValidEncoder);

            if (slotWithAnyEncoder != null)
            {
                slotWithAnyEncoder.SelectionReason = GetSelectionReason(slotWithAnyEncoder.SelectedDevice);

                this.SetMotorControlFeedbackParam(slotWithAnyEncoder);

                return;
            }

            // Third choice is the highest-numbered empty slot that offers the requested encoder;
            // failing that, the lowest-numbered slot that offers it, whose current device is
            // replaced. For example, with slots 1 to 3 where slots 2 and 3 are empty and offer it,
            // slot 3 is chosen. If no slot is empty and slots 1 and 3 offer it, slot 1 is chosen.
            var emptySlotOrMismatchedClassifier = this._optionModuleService.OptionModuleWithReasonSelectorModels.OrderByDescending(s => s.SlotNumber).FirstOrDefault(s => s.IsEmpty && s.AvailableOptionModules.Any(m => m.IsOneOf(encoderToAdd))) ??
                                                  this._optionModuleService.OptionModuleWithReasonSelectorModels.OrderBy(s => s.SlotNumber).FirstOrDefault(s => s.AvailableOptionModules.Any(m => m.IsOneOf(encoderToAdd)));

            var matchingEncoder = emptySlotOrMismatchedClassifier?.AvailableOptionModules.FirstOrDefault(m => m.IsOneOf(encoderToAdd));

            // No slot offers the requested encoder, so the selections and the feedback parameter
            // are left unchanged.
            if (matchingEncoder == null)
            {
                return;
            }

            emptySlotOrMismatchedClassifier.SelectedDevice = matchingEncoder;

            emptySlotOrMismatchedClassifier.SelectionReason = GetSelectionReason(matchingEncoder);

            this.SetMotorControlFeedbackParam(emptySlotOrMismatchedClassifier);
        }

        /// <summary>
        /// Accepts either encoder type, so an existing encoder of the other kind still counts as a
        /// match.
        /// </summary>
        private bool IsValidEncoder(IOptionModuleSelectorWithReasonModel s) => s.SelectedDevice.IsOneOf(SiEncoder) || s.SelectedDevice.IsOneOf(SiUniversalEncoder);

        /// <summary>
        /// Get the selection reason based on the encoder type found.
        /// </summary>
        /// <param name="encoderClassifier">
        /// The encoder <see cref="IClassifier"/> selected in the slot.
        /// </param>
        /// <returns>
        /// The string used to denote the selection reason.
        /// </returns>
        private string GetSelectionReason(IClassifier encoderClassifier)
        {

            if (encoderClassifier.IsOneOf(SiEncoder))
            {
                return Resources.DefaultOptionModuleSettingsInitializer_SIEncoderDefault_Text;

            }

            if (encoderClassifier.IsOneOf(SiUniversalEncoder))
            {
                return Resources.DefaultOptionModuleSettingsInitializer_SIUniversalEncoderDefault_Text;
            }

            // Any other classifier gets an empty reason.
            return string.Empty;
        }

        private void SetMotorControlFeedbackParam(IOptionModuleSelectorWithReasonModel slotWithAnyEncoder)
        {
            // Converts the slot number to a port order and stores it as an int.
            // TryGetEncoderSlotLocation later reads it back through the same helper.
            var encoderSlotParamValue = EncoderDrivePortOrderHelper.GetEncoderDrivePortOrder(slotWithAnyEncoder.SlotNumber, 1);
            this._motorControlFeedbackParam?.SetValue((int)encoderSlotParamValue);
        }

        /// <summary>
        /// Attempts to get the slot location of the encoder in the drive.
        /// </summary>
        /// <param name="slotNumber">
        /// The slot number of the encoder, if found.
        /// </param>
        private void TryGetEncoderSlotLocation(out int slotNumber)
        {
            slotNumber = 0;

            // Something has gone wrong if the param has not been found
            if (this._motorControlFeedbackParam == null)
            {
                return;
            }

            var encoderSlotValue = this._motorControlFeedbackParam.Value.ToString();

            // Enum.TryParse accepts the stored number as text as well as a member name. A value
            // that fails to parse keeps slotNumber at 0.
            if (Enum.TryParse(encoderSlotValue, out EncoderDrivePortOrder encoderDrivePortOrder))
            {
                slotNumber = EncoderDrivePortOrderHelper.GetSlotNumber(encoderDrivePortOrder);
            }
        }

        /// <summary>
        /// Select and assign the appropriate module based on the Pump Control Type.
        /// </summary>
        private void PumpControlTypeModuleSelector()
        {
            // An Ethernet module already in a slot is kept, checking the highest-numbered slot
            // first, and only its reason text is set.
            var matchingSlotWithExistingEthernet = this._optionModuleService.OptionModuleWithReasonSelectorModels.OrderByDescending(s => s.SlotNumber).FirstOrDefault(s => s.SelectedDevice.IsOneOf(SiEthernet));
            if (matchingSlotWithExistingEthernet != null)
            {
                matchingSlotWithExistingEthernet.SelectionReason = Resources.DefaultOptionModuleSettingsInitializer_SIEthernetDefault_Text;
                return;
            }

            // Otherwise the highest-numbered empty slot that offers Ethernet is preferred.
            var emptySlotOrMismatchedClassifier =
                this._optionModuleService.OptionModuleWithReasonSelectorModels.OrderByDescending(s => s.SlotNumber).FirstOrDefault(s => s.IsEmpty && s.AvailableOptionModules.Any(m => m.IsOneOf(SiEthernet)));

            if (emptySlotOrMismatchedClassifier == null)
            {
                // Avoid selecting the slot that already holds the encoder.
                this.TryGetEncoderSlotLocation(out var slotToIgnore);

                // The fallback is the lowest-numbered slot that offers Ethernet, other than the
                // encoder's slot, and its current device is replaced. For example, if the feedback
                // parameter points to slot 1, slots 1 and 2 offer Ethernet and neither is empty,
                // slot 2 is chosen.
                emptySlotOrMismatchedClassifier = this._optionModuleService.OptionModuleWithReasonSelectorModels.OrderBy(s => s.SlotNumber)
                    .FirstOrDefault(s => s.SlotNumber != slotToIgnore && s.AvailableOptionModules.Any(m => m.IsOneOf(SiEthernet)));
            }

            var matchingClassifier = emptySlotOrMismatchedClassifier?.AvailableOptionModules.FirstOrDefault(
                m => m.IsOneOf(SiEthernet));

            // No eligible slot offers Ethernet, so nothing is selected.
            if (matchingClassifier == null)
            {
                return;
            }

            emptySlotOrMismatchedClassifier.SelectedDevice = matchingClassifier;

            emptySlotOrMismatchedClassifier.SelectionReason = Resources.DefaultOptionModuleSettingsInitializer_SIEthernetDefault_Text;
        }
    }
}
