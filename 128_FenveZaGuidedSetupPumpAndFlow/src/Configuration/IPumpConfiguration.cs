/*
 * Exposes the selected pump and motor control types for reading and writing, whether the motor
 * type is open loop, and property change notifications.
 */
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using System.ComponentModel;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Configuration
{
    public interface IPumpConfiguration : INotifyPropertyChanged
    {
        PumpControlType CurrentPumpControlType { get; set; }

        MotorControlType CurrentMotorControlType { get; set; }

        bool IsOpenLoopControlType { get; }
    }
}
