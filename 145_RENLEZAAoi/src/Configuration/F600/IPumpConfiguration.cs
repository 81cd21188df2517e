/*
 * Contract for the F600 pump settings: pump and motor control type selections with change
 * notification, plus an open-loop check.
 */
using System.ComponentModel;
using RENLEZA.Aoi.Enums.F600;

namespace RENLEZA.Aoi.Configuration.F600
{
    public interface IPumpConfiguration : INotifyPropertyChanged
    {
        PumpControlType CurrentPumpControlType { get; set; }

        MotorControlType CurrentMotorControlType { get; set; }

        bool IsOpenLoopControlType { get; }
    }
}
