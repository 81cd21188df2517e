/*
 * Keeps the sleep-detect speed threshold from falling below the minimum reference. Both parameters
 * come from the cached repository, and a handler on each fires when its Value changes. If the
 * threshold is set below the minimum, or the minimum is raised above the threshold, the threshold
 * is set to the minimum. Values are compared after an explicit conversion to double.
 */
using FenveZa.GuidedSetup.Shared.Monitors.ParameterMonitors;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.NoFlow;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.Parameters;

namespace FenveZa.GuidedSetup.PumpAndFlow.Monitors.ParameterMonitors
{
    public sealed class StartStopParameterMonitor : IParameterMonitor
    {
        private readonly IParameter _minReferenceClamp;

        /// <summary>
        /// Holds the CmdqSleepDetectSpeedThreshold parameter despite the field's name.
        /// </summary>
        private readonly IParameter _sleepDetectDelayParameter;

        public StartStopParameterMonitor(
            ICachedParameterRepository cachedParameterRepository)
        {
            _minReferenceClamp = cachedParameterRepository.Parameter(
                NoFlowStopSystemCalculations.ReferenceOffset);

            _minReferenceClamp.PropertyChanged += MinReferenceClampOnPropertyChanged;

            _sleepDetectDelayParameter = cachedParameterRepository.Parameter(
                WakeAndSleepField.CmdqSleepDetectSpeedThreshold);

            _sleepDetectDelayParameter.PropertyChanged +=
                SleepDetectDelayParameterOnPropertyChanged;

        }

        private void SleepDetectDelayParameterOnPropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // With a minimum reference of 20, setting the threshold to 15 puts it back to 20,
            // while 25 is kept.
            if (Equals(e.PropertyName, "Value") &&
                (double)_sleepDetectDelayParameter.Value < (double)_minReferenceClamp.Value)
            {
                _sleepDetectDelayParameter.SetValue(
                    _minReferenceClamp.Value);
            }
        }

        private void MinReferenceClampOnPropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Raising the minimum reference from 20 to 30 while the threshold is 25 pushes the
            // threshold up to 30. Lowering the minimum never lowers the threshold.
            if (Equals(e.PropertyName, "Value") &&
                (double)_minReferenceClamp.Value > (double)_sleepDetectDelayParameter.Value)
            {
                _sleepDetectDelayParameter.SetValue(
                    _minReferenceClamp.Value);
            }
        }
    }
}
