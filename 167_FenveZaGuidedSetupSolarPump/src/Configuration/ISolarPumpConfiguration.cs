/*
 * Declares the settings contract for the solar pump setup: four selectable enum values that raise
 * change notifications, plus a read-only open-loop check.
 */
using FenveZa.GuidedSetup.SolarPump.Enums;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Configuration
{
    public interface ISolarPumpConfiguration : INotifyPropertyChanged
    {
        MotorControlType CurrentMotorControlType { get; set; }

        SolarPumpControlType CurrentSolarPumpControlType { get; set; }

        PowerSupplyType CurrentPowerSupplyType { get; set; }

        DemoModeType CurrentDemoMode { get; set; }

        bool IsOpenLoopControlType { get; }
    }
}
