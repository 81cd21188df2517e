using System;
using System.ComponentModel;
using RENLEZA.Aoi.Enums.PlcCm;
using Newtonsoft.Json;

namespace RENLEZA.Aoi.Configuration.PlcCm
{
    /// <summary>
    /// The Is flags are derived from the current selections and have no setters. NoSelection makes
    /// every flag false in the shown implementation.
    /// </summary>
    public interface IAxisConfiguration: INotifyPropertyChanged
    {
        /// <summary>
        /// User selected Plc type
        /// </summary>
        PlcType CurrentPlcType { get; set; }

        /// <summary>
        /// User selected PLC Control Type
        /// </summary>
        ControlType CurrentControlType { get; set; }

        /// <summary>
        /// User selected Machine Type
        /// </summary>
        MachineType CurrentMachineType { get; set; }


        /// <summary>
        /// Does selected controltype need a position feedback device e.g. Encoder or resolver
        /// i.e position loop is activated
        /// </summary>
        bool IsPositionCapableControlType { get; }

        /// <summary>
        /// Does control type require setup of an Amplifier Card (PCnt)
        /// </summary>
        bool IsAmcRelatedControlType { get; }

        /// <summary>
        /// Is the control type EGB
        /// </summary>
        bool IsEgbControlType { get; }

        /// <summary>
        /// Is the selected control type a closed loop method?
        /// </summary>
        bool IsClosedLoopControlType { get; }

        /// <summary>
        /// Is the selected machine type a rotory machine type?
        /// </summary>
        bool IsRotaryMachineType { get; }

        /// <summary>
        /// Is the selected machine type a Linar machine type?
        /// </summary>
        bool IsLinearMachineType { get; }
    }
}
