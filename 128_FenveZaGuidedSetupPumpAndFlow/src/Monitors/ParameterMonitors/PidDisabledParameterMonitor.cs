/*
 * Clears the PID feedback trip settings when PID 1 is turned off. The constructor subscribes to
 * changes of the cached Pid1Enable parameter. Whenever its Value becomes 0, the handler sets the
 * coordinator's TripTheDriveIfPidGoesTooHigh flag to 0, the high trip threshold to 0.00 and the
 * low-threshold mode to 0. Any other value, such as re-enabling with 1, leaves these settings
 * untouched. Without the parameter no handler is attached.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Monitors.ParameterMonitors;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.PidThresholds;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.PumpAndFlow.Monitors.ParameterMonitors
{
    public class PidDisabledParameterMonitor : IParameterMonitor
    {
        private readonly IPidThresholdsCoordinator _pidThresholdsCoordinator;

        private readonly IParameter _pidSetupParameter;

        public PidDisabledParameterMonitor(
            ICachedParameterRepository cachedParameterRepository,
            IPidThresholdsCoordinator pidThresholdsCoordinator)
        {
            _pidThresholdsCoordinator = pidThresholdsCoordinator;

            _pidSetupParameter = cachedParameterRepository.Parameter(PidEnableField.Pid1Enable);

            if (_pidSetupParameter != null)
            {
                _pidSetupParameter.PropertyChanged += PidSetupParameterOnPropertyChanged;
            }
        }

        private void PidSetupParameterOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the transition to exactly 0 acts; for example a change from 1 to 0 resets the
            // three settings, while a change from 0 to 1 does nothing.
            if (Equals(e.PropertyName, "Value") && _pidSetupParameter.Value == (PValue)0M)
            {
                _pidThresholdsCoordinator.TripTheDriveIfPidGoesTooHigh = 0;

                // The null-conditional calls skip a threshold whose parameter is not present in
                // the coordinator's models instead of throwing.
                _pidThresholdsCoordinator.HighTripThresholdModels.GetParameter(PidThresholdsHighTripField.CmdqPidFeedbackHighTripThresholdUu)
                    ?.SetValue((PValue)0.00M);

                _pidThresholdsCoordinator.LowThresholdModels.GetParameter(PidThresholdsLowSetupField.CmdqPidFeedbackLowMode)
                    ?.SetValue((PValue)0M);
            }
        }
    }
}
