/*
 * When PID 1 is switched off, that is, when its enable parameter's value becomes zero, resets the
 * related settings in the thresholds coordinator. TripTheDriveIfPidGoesTooHigh is set to 0, the
 * high trip threshold to 0.00 and the low feedback mode to 0.
 */
using System.ComponentModel;
using FenveZa.Parameters;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Fields.F600.PidThresholds;
using RENLEZA.Aoi.Fields.PidSetup.F600;
using RENLEZA.Aoi.Repositories;

namespace RENLEZA.Aoi.Monitors.ParameterMonitors.PidSetup.F600
{
    public class PidDisabledParameterMonitor : IParameterMonitor
    {
        private readonly IPidThresholdsCoordinator _pidThresholdsCoordinator;
        private readonly IParameter _pidSetupParameter;

        public PidDisabledParameterMonitor(
            ICachedParameterRepository cachedParameterRepository,
            IPidThresholdsCoordinator pidThresholdsCoordinator
            )
        {
            _pidThresholdsCoordinator = pidThresholdsCoordinator;

            _pidSetupParameter = cachedParameterRepository.Parameter(PidEnableField.Pid1Enable);
            // If the repository has no enable parameter, nothing is subscribed and the monitor
            // never acts.
            if (_pidSetupParameter != null)
            {
                _pidSetupParameter.PropertyChanged += PidSetupParameterOnPropertyChanged;

            }
        }

        private void PidSetupParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other value, such as 1, leaves the thresholds untouched.
            if (Equals(e.PropertyName, "Value") && _pidSetupParameter.Value == 0m)
            {
                _pidThresholdsCoordinator.TripTheDriveIfPidGoesTooHigh = 0;
                // The null-conditional calls skip any threshold parameter that the coordinator's
                // models do not contain.
                _pidThresholdsCoordinator.HighTripThresholdModels.GetParameter<PidThresholdsHighTripField>(PidThresholdsHighTripField.CmdqPidFeedbackHighTripThresholdUu)
                    ?.SetValue(0.00m);
                _pidThresholdsCoordinator.LowThresholdModels.GetParameter<PidThresholdsLowSetupField>(PidThresholdsLowSetupField.CmdqPidFeedbackLowMode)?.SetValue(0m);

            }
        }
    }
}
