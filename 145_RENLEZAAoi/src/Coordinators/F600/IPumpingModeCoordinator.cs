/*
 * Coordinator for pumping mode that exposes observable selection lists of motor and pump control
 * types, so bound views follow additions and removals.
 */
using RENLEZA.Aoi.DataModel.SelectionDataModel;
using RENLEZA.Aoi.Enums.F600;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RENLEZA.Aoi.Coordinators.F600
{
    public interface IPumpingModeCoordinator : ICoordinator, INotifyPropertyChanged
    {
        ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels { get; }

        ObservableCollection<SelectionDataModel<PumpControlType>> PumpControlTypeDataModels { get; }
    }
}
