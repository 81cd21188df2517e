/*
 * Observable LED state of on, off or blinking; Blinking is 0, so default(LedState) is Blinking.
 */
namespace FenveZa.SDK.Extensions.Controls.Devices.LedStateCalculators
{
    using System.ComponentModel;

    public interface ILedStateCalculator : INotifyPropertyChanged
    {
        LedState State { get; }
    }

    public enum LedState
    {
        Blinking,
        Off,
        On
    }
}
