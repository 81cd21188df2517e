/*
 * Keeps the sleep-detect parameter at or above the minimum reference clamp. A change to either
 * parameter raises the sleep value up to the clamp when it has fallen below it.
 */
using System.ComponentModel;
using FenveZa.Parameters;
using RENLEZA.Aoi.Fields.F600.NoFlow;
using RENLEZA.Aoi.Fields.F600.StartStop;
using RENLEZA.Aoi.Repositories;

namespace RENLEZA.Aoi.Monitors.ParameterMonitors.StartStop.F600
{
    public sealed class StartStopParameterMonitor : IParameterMonitor
    {
        private readonly IParameter _minReferenceClamp;
        private readonly IParameter _sleepDetectDelayParameter;
        public StartStopParameterMonitor(ICachedParameterRepository cachedParameterRepository)
        {
            _minReferenceClamp = cachedParameterRepository.Parameter(NoFlowStopSystemCalculations.ReferenceOffset);
            _minReferenceClamp.PropertyChanged += MinReferenceClampOnPropertyChanged;
            _sleepDetectDelayParameter = cachedParameterRepository.Parameter(WakeAndSleepField.CmdqSleepDetectSpeedThreshold);
            _sleepDetectDelayParameter.PropertyChanged += SleepDetectDelayParameterOnPropertyChanged;
        }


        private void SleepDetectDelayParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Example: with the clamp at 20, entering 15 here sets the value back to 20. The
            // SetValue call re-enters this handler, which then finds no gap.
            if (Equals(e.PropertyName, "Value") && _sleepDetectDelayParameter.Value < _minReferenceClamp.Value)
            {
                _sleepDetectDelayParameter.SetValue(_minReferenceClamp.Value);
            }
        }



        private void MinReferenceClampOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raising the clamp from 20 to 25 lifts a sleep value of 20 to 25, while lowering the
            // clamp leaves the sleep value as it is.
            if (Equals(e.PropertyName, "Value") && _minReferenceClamp.Value > _sleepDetectDelayParameter.Value)
            {
                _sleepDetectDelayParameter.SetValue(_minReferenceClamp.Value);
            }

        }


    }
}
