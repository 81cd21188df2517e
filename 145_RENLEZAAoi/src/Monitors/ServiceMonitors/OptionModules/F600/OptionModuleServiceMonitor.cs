/*
 * When an option module slot switches to either encoder device, writes the encoder's drive port
 * order for that slot into the motor control feedback parameter.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService;

namespace RENLEZA.Aoi.Monitors.ServiceMonitors.OptionModules.F600
{
    public class OptionModuleServiceMonitor : IServiceMonitor
    {
        private const int SiEncoder = 65641;
        private const int SiUniversalEncoder = 65642;

        private readonly IParameter _motorControlFeedbackParam;

        public OptionModuleServiceMonitor(IOptionModuleService optionModuleService, ICachedParameterRepository cachedParameterRepository)
        {
            // The parameter is looked up once, by the field's string name. If it is missing, later
            // writes are skipped by the null-conditional call.
            _motorControlFeedbackParam = cachedParameterRepository.Parameter(MotorControlFeedbackField.MotorControlFbck.ToString());

            optionModuleService.OptionModuleSelectedDeviceChanged += OptionModuleServiceOnOptionModuleSelectedDeviceChanged;
        }

        private void OptionModuleServiceOnOptionModuleSelectedDeviceChanged(object sender, OptionModuleSelectedDeviceChangedEventArgs e)
        {
            // Any other selected device leaves the feedback parameter unchanged.
            if (e.SelectorModel.SelectedDevice.IsOneOf(SiEncoder) || e.SelectorModel.SelectedDevice.IsOneOf(SiUniversalEncoder))
            {
                var encoderDrivePortOrderPair = EncoderDrivePortOrderHelper.GetEncoderDrivePortOrder(e.SelectorModel.SlotNumber, 1);
                // The port order pair is cast to int before it is written.
                _motorControlFeedbackParam?.SetValue((int)encoderDrivePortOrderPair);
            }
        }
    }
}
