/*
 * Points the motor control feedback source at an encoder option module when one is selected. The
 * constructor caches the MotorControlFbck parameter and subscribes to the option-module service's
 * selected-device change event. When the newly selected device is one of the two encoder ids, the
 * handler asks EncoderDrivePortOrderHelper for the port order of that slot. It stores the result,
 * converted to int, as the feedback parameter's value. Selecting any other device leaves the
 * parameter unchanged.
 */
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;
using FenveZa.GuidedSetup.Shared.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.PumpAndFlow.Fields;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.PumpAndFlow.Monitors.ServiceMonitors
{
    public class OptionModuleServiceMonitor : IServiceMonitor
    {
        private const int SiEncoder = 65641;

        private const int SiUniversalEncoder = 65642;

        private readonly IParameter _motorControlFeedbackParam;

        public OptionModuleServiceMonitor(
            IOptionModuleService optionModuleService,
            ICachedParameterRepository cachedParameterRepository)
        {
            _motorControlFeedbackParam = cachedParameterRepository.Parameter(
                MotorControlFeedbackField.MotorControlFbck.ToString());

            optionModuleService.OptionModuleSelectedDeviceChanged += OptionModuleServiceOnOptionModuleSelectedDeviceChanged;
        }

        private void OptionModuleServiceOnOptionModuleSelectedDeviceChanged(
            object sender,
            OptionModuleSelectedDeviceChangedEventArgs e)
        {
            if (e.SelectorModel.SelectedDevice.IsOneOf(SiEncoder) ||
                e.SelectorModel.SelectedDevice.IsOneOf(SiUniversalEncoder))
            {
                // The port order is derived from the slot number that raised the event together
                // with the fixed second argument 1. The enum-like result is cast to int before
                // being wrapped as a PValue.
                var encoderDrivePortOrder = EncoderDrivePortOrderHelper.GetEncoderDrivePortOrder(e.SelectorModel.SlotNumber, 1);

                // The null-conditional call skips the update when the repository returned no
                // MotorControlFbck parameter.
                _motorControlFeedbackParam?.SetValue(
                    (PValue)(int)encoderDrivePortOrder);
            }
        }
    }
}
