/*
 * Exposes three observable collections of selection models, one per enum: motor control type,
 * solar pump control type and power supply type. ObservableCollection reports items added or
 * removed by itself. INotifyPropertyChanged covers changes to the properties themselves.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface ISolarPumpModeCoordinator : ICoordinator, INotifyPropertyChanged
    {
        ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels { get; }
        ObservableCollection<SelectionDataModel<SolarPumpControlType>> SolarPumpControlTypeDataModels { get; }
        ObservableCollection<SelectionDataModel<PowerSupplyType>> PowerSupplyTypeDataModels { get; }
    };
}
