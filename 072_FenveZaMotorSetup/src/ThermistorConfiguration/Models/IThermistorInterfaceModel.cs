using System.ComponentModel;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.ThermistorConfiguration.Models
{
    /// <summary>
    /// None, P1 and Analog match ElevatorThermistorInput in value.
    /// </summary>
    public enum ThermistorInterfaceType
    {
        None = 0,
        P1 = 1,
        Analog = 2,
        Digital = 3
    }

    /// <summary>
    /// One physical input that can take a thermistor, with its fault, type and threshold
    /// parameters.
    /// </summary>
    public interface IThermistorInterfaceModel : INotifyPropertyChanged
    {
        string Name { get; }

        ThermistorInterfaceType Type { get; }

        bool IsEnabled { get; }
        /// <summary>
        /// Enable and Disable change IsEnabled, which callers can observe through PropertyChanged.
        /// </summary>
        void Enable();
        void Disable();

        /// <summary>
        /// Whether a thermistor on this interface should be considered.
        /// </summary>
        IParameter FaultDetection { get; }

        /// <summary>
        /// What type of thermistor should be expected on this interface, e.g. Kty, Pt1000, or Disabled.
        /// </summary>
        IParameter ThermistorType { get; }

        /// <summary>
        /// Resistance at which the motor or disk motor overload values gets updated.
        /// </summary>
        IParameter TripThreshold { get; }

        /// <summary>
        /// Resistance at which a thermistor fault triggered due to the trip threshold gets reset
        /// </summary>
        IParameter ResetThreshold { get; }
    }
}
