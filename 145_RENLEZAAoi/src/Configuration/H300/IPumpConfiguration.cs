/*
 * Contract for the H300 pump settings: pump and motor control type selections with change
 * notification and an open-loop motor check.
 */
using System.ComponentModel;
using RENLEZA.Aoi.Enums.H300;

namespace RENLEZA.Aoi.Configuration.H300
{
    public interface IPumpConfiguration : INotifyPropertyChanged
    {
        PumpControlType CurrentPumpControlType { get; set; }
        MotorControlType CurrentMotorControlType { get; set; }
        bool IsOpenLoopMotorType { get; }
    }
}
