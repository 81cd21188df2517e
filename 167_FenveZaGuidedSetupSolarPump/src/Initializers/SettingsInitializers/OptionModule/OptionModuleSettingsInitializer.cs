/*
 * Chooses an encoder option module for motor feedback when the configured motor control type is
 * induction or permanent magnet with feedback and parameter 11.69 is non-zero. The option module
 * service's selector models are searched in a fixed order. The order is: the slot named by the
 * cached motor-control-feedback parameter, then any slot already holding either encoder, then an
 * empty slot offering the wanted encoder, then the lowest slot offering it. The chosen model gets
 * a selection reason text, and when one of the later searches picks the slot, the feedback
 * parameter is written with that slot's drive port order. Apply always reports success, even when
 * nothing was selected.
 */
using System;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Initializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Fields;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.SolarPump.Initializers.SettingsInitializers.OptionModule
{
    /// <summary>
    /// Applies motor Power On mode based options modules
    /// </summary>
    public sealed class OptionModuleSettingsInitializer : ISettingsInitializer
    {
        /// <summary>
        /// Classifier values compared with IsOneOf. A selected device matching either value counts
        /// as a valid encoder, whichever motor type asked for it.
        /// </summary>
        private const int SiEncoder = 65641;
        private const int SiUniversalEncoder = 65642;

        private readonly IConnectDevice _device;
        private readonly ISolarPumpConfiguration _solarPumpConfiguration;
        /// <summary>
        /// Resolved once in the constructor and may be null. Both methods that use it handle that
        /// case: one skips the write, the other leaves the slot number at 0.
        /// </summary>
        private readonly IParameter _motorControlFeedbackParam;
        private readonly IOptionModuleWithSelectionReasonService _optionModuleService;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionModuleSettingsInitializer"/> class.
        /// </summary>
        /// <param name="pumpConfiguration">The ISolarPumpConfiguration.</param>
        /// <param name="optionModuleService"> option module service.</param>
        /// <param name="cachedParameterRepository">cached param repo used to lookup specific params.</param>
        /// <param name="device">The ConnectDevice interface.</param>
        public OptionModuleSettingsInitializer(
            ISolarPumpConfiguration pumpConfiguration,
            IOptionModuleWithSelectionReasonService optionModuleService,
            ICachedParameterRepository cachedParameterRepository,
            IConnectDevice device)
        {
            _solarPumpConfiguration = pumpConfiguration;
            _optionModuleService = optionModuleService;
            _device = device;
            _motorControlFeedbackParam = cachedParameterRepository.Parameter(MotorControlFeedbackField.MotorControlFbck.ToString());
        }

        /// <summary>
        /// Gets a value indicating whether this instance is applicable.
        /// <para>
        /// <value><pre>true</pre> if this instance is applicable if the
        /// CurrentMotorControlType property is equal to <see cref=" InductionWithFeedback"/> or
        /// <see cref="PermanentMagnetWithFeedback"/> feedback respectively; otherwise, <c>false</c>.</value>
        /// </para>
        /// </summary>
        public bool IsApplicable =>
            _solarPumpConfiguration.CurrentMotorControlType == MotorControlType.InductionWithFeedback ||
            _solarPumpConfiguration.CurrentMotorControlType == MotorControlType.PermanentMagnetWithFeedback;

        /// <inheritdoc />
        public IInitializerResponse Apply()
        {
            // When parameter 11.69 reads 0, no slot is touched. A motor control type other than
            // the two cases below also leaves everything unchanged, which can only happen if Apply
            // is called while IsApplicable is false.
            if (_device.UnderlyingDevice.Parameter(11, 69).Value.AsInt != 0)
            {
                switch (_solarPumpConfiguration.CurrentMotorControlType)
                {
                    case MotorControlType.PermanentMagnetWithFeedback:
                        // Permanent magnet motors ask for SiUniversalEncoder; induction motors ask
                        // for SiEncoder.
                        MotorControlTypeModuleSelector(SiUniversalEncoder);
                        break;

                    case MotorControlType.InductionWithFeedback:
                        MotorControlTypeModuleSelector(SiEncoder);
                        break;
                }
            }

            return InitializerResponse.Succeeded();
        }

        private void MotorControlTypeModuleSelector(int encoderToAdd)
        {
            // 1 - Find the Encoder (SiEncoder or SiUniversalEncoder),
            // 2 - Exclude empty slots
            TryGetEncoderSlotLocation(out int existingSlotNumber);

            // First search: the slot the feedback parameter already points at, if that slot holds
            // either encoder. Only its reason is updated, because the parameter already names this
            // slot. When the parameter is null or cannot be parsed, the slot number stays 0, so
            // this matches only a model whose slot number is 0.
            var motorOptionModuleWithAttachedEncoder =
                _optionModuleService.OptionModuleWithReasonSelectorModels.FirstOrDefault(x =>
                    x.SlotNumber == existingSlotNumber && IsValidEncoder(x));

            if (motorOptionModuleWithAttachedEncoder != null)
            {
                motorOptionModuleWithAttachedEncoder.SelectionReason = GetSelectionReason(motorOptionModuleWithAttachedEncoder.SelectedDevice);
                return;
            }

            // 3 - On existing slot - Find any encoder
            // Sorting the option module to find any encoder on highest slot number
            var motorOptionModuleWithAnyEncoder = _optionModuleService.OptionModuleWithReasonSelectorModels
                .OrderByDescending(s => s.SlotNumber).FirstOrDefault(IsValidEncoder);
            // Second search takes the highest-numbered slot holding either encoder, even if it is
            // not the one asked for. With encoders in slots 1 and 3, slot 3 is chosen and the
            // feedback parameter is pointed at it.
            if (motorOptionModuleWithAnyEncoder != null)
            {
                motorOptionModuleWithAnyEncoder.SelectionReason = GetSelectionReason(motorOptionModuleWithAnyEncoder.SelectedDevice);
                SetMotorControlFeedbackParam(motorOptionModuleWithAnyEncoder);
                return;
            }

            // 4 - Find empty equipped slot
            var motorOptionModuleWithEmptySlot =
                _optionModuleService.OptionModuleWithReasonSelectorModels.OrderByDescending(s => s.SlotNumber)
                    .FirstOrDefault(s => s.IsEmpty && s.AvailableOptionModules.Any(m => m.IsOneOf(encoderToAdd)));

            // 5 -  Find the lowest slot offering the lead encoder, and select the lead encoder on that slot
            if (motorOptionModuleWithEmptySlot == null)
            {
                // Reached only when no empty slot offers the wanted encoder.
                motorOptionModuleWithEmptySlot = _optionModuleService.OptionModuleWithReasonSelectorModels
                    .OrderBy(s => s.SlotNumber).FirstOrDefault(s =>
                        s.AvailableOptionModules.Any(m => m.IsOneOf(encoderToAdd)));
            }
            
            // The candidate is the highest-numbered empty slot offering the wanted encoder;
            // failing that, it is the lowest-numbered slot offering it, even if occupied. Example:
            // if empty slot 2 and occupied slots 1 and 3 all offer it, slot 2 is used. If no empty
            // slot offers it, slot 1 is used and its current device is replaced below. The
            // null-conditional yields null when no slot qualifies.
            var encoderFeedbackModule = motorOptionModuleWithEmptySlot?.AvailableOptionModules.FirstOrDefault(m => m.IsOneOf(encoderToAdd));

            // Update with missing encoder device
            if (encoderFeedbackModule == null)
            {
                // No slot offers the wanted encoder, so the models and the feedback parameter are
                // left unchanged.
                return;
            }

            // Overwrites whatever the slot had selected, which matters in the lowest-slot
            // fallback, where the slot may be occupied.
            motorOptionModuleWithEmptySlot.SelectedDevice = encoderFeedbackModule;
            motorOptionModuleWithEmptySlot.SelectionReason = this.GetSelectionReason(encoderFeedbackModule);
            SetMotorControlFeedbackParam(motorOptionModuleWithEmptySlot);
        }

        private bool IsValidEncoder(IOptionModuleSelectorWithReasonModel s)
        {
            // Checks the selected device against both encoder classifiers.
            return s.SelectedDevice.IsOneOf(SiEncoder) || s.SelectedDevice.IsOneOf(SiUniversalEncoder);
        }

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

            // Every call in this class passes a module that matched one of the two encoders, so
            // this empty result is not reached from here.
            return string.Empty;
        }

        private void SetMotorControlFeedbackParam(IOptionModuleSelectorWithReasonModel slotWithAnyEncoder)
        {
            // Converts the slot number to a drive port order through the helper, with its second
            // argument fixed at 1, and writes the value as an int.
            var encoderDrivePortOrder = EncoderDrivePortOrderHelper.GetEncoderDrivePortOrder(slotWithAnyEncoder.SlotNumber, 1);
            _motorControlFeedbackParam?.SetValue((int)encoderDrivePortOrder);
        }

        private void TryGetEncoderSlotLocation(out int slotNumber)
        {
            slotNumber = 0;
            if (_motorControlFeedbackParam == null)
            {
                return;
            }

            // Enum.TryParse accepts either a member name or a numeric string; text that fails to
            // parse leaves the slot number at 0.
            if (Enum.TryParse<EncoderDrivePortOrder>(_motorControlFeedbackParam.Value.ToString(), out var parsedEnum))
            {
                slotNumber = EncoderDrivePortOrderHelper.GetSlotNumber(parsedEnum);
            }
        }      
    }
}
