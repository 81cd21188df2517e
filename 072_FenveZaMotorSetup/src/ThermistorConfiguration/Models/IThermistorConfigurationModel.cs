using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.DeviceSelectionControls.Models;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.ThermistorConfiguration.Models
{
    /// <summary>
    /// Numeric values match ThermistorInterfaceType for the same inputs.
    /// </summary>
    public enum ElevatorThermistorInput
    {
        None = 0,
        P1 = 1,
        Analog = 2
    }

    /// <summary>
    /// Thermistor setup for a device, with one selectable interface at a time.
    /// </summary>
    public interface IThermistorConfigurationModel : IParametersModel, INotifyPropertyChanged
    {
        /// <summary>
        /// All interfaces that can be configured with thermistors.
        /// </summary>
        IList<IThermistorInterfaceModel> Interfaces { get; }

        /// <summary>
        /// Interface to configure.
        /// </summary>
        IThermistorInterfaceModel SelectedInterface { get; set; }

        /// <summary>
        /// Any single bit is equal to 1. These bits are set to 1 by thermistor fault detection.
        /// </summary>
        long FaultDetectionValue { get; }

        /// <summary>
        /// Indicates whether the connected motor supports elevator configuration.
        /// </summary>
        bool IsElevatorDrive { get; }

        /// <summary>
        /// Depending on the physical setup of the elevator drive, either P1 or Analog input must be used to read the thermistors resistance and be configured as a thermal motor overload.
        /// </summary>
        IParameter ElevatorThermistorInputSelect { get; }
    }
}
