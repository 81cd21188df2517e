#region

using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.SolarPump.Fields;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

#endregion

namespace FenveZa.GuidedSetup.SolarPump.Monitors.ServiceMonitors
{
    /// <summary>
    /// Monitoring the option module in SolarPump.
    /// </summary>
    public class OptionModuleServiceMonitor : IServiceMonitor
    {
        #region Constants

        /// <summary>
        /// Si-Encoder Product Code.
        /// </summary>
        private const int SiEncoder = 65641;

        /// <summary>
        /// Universal Encoder Product Code.
        /// </summary>
        private const int SiUniversalEncoder = 65642;
        #endregion
        
        #region Parameter

        /// <summary>
        /// The motor control feedback device parameter.
        /// </summary>
        private readonly IParameter _motorControlFeedbackParam;
        #endregion
        
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionModuleServiceMonitor"/> class.
        /// </summary>
        /// <param name="optionModuleService">Option Module service.</param>
        /// <param name="cachedParameterRepository">Parameter Repository service.</param>
        public OptionModuleServiceMonitor(IOptionModuleService optionModuleService,
            ICachedParameterRepository cachedParameterRepository)
        {
            // Parameter
            _motorControlFeedbackParam = 
                cachedParameterRepository.Parameter(MotorControlFeedbackField.MotorControlFbck.ToString());

            // Subscribe to option module service 
            // changes to perform feedback device actions on drive
            optionModuleService.OptionModuleSelectedDeviceChanged += OptionModuleServiceOnOptionModuleSelectedDeviceChanged;
        }

        /// <summary>
        /// Option Module Selector Model changed event handler.
        /// </summary>
        /// <param name="sender">Option Module Service.</param>
        /// <param name="e">Device and Slot information.</param>
        private void OptionModuleServiceOnOptionModuleSelectedDeviceChanged(object sender, OptionModuleSelectedDeviceChangedEventArgs e)
        {
            // Check for product code Si-Encoder (65641)
            if (e.SelectorModel.SelectedDevice.IsOneOf(SiEncoder) ||
                e.SelectorModel.SelectedDevice.IsOneOf(SiUniversalEncoder))
            {
                // Write feedback device information to drive.
                EncoderDrivePortOrder profileFeedbackDevice = 
                    EncoderDrivePortOrderHelper.GetEncoderDrivePortOrder(e.SelectorModel.SlotNumber, 1);
                // Only the two encoder product codes trigger a write; any other device leaves the
                // feedback parameter unchanged. The port order comes from the selected slot, and
                // the enum is written as its numeric value. Nothing is written when the repository
                // returned no parameter.
                _motorControlFeedbackParam?.SetValue((PValue)(decimal)profileFeedbackDevice);
            }
        }
    }
}
