/*
 * Contract exposing the selectable entries for motor control type and pump control type, as
 * observable collections so bound lists follow additions and removals.
 */
using System.Collections.ObjectModel;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;

namespace FenveZa.GuidedSetup.HVAC.Coordinators
{
  public interface IPumpingModeCoordinator : ICoordinator
  {
    ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels { get; }
    ObservableCollection<SelectionDataModel<PumpControlType>> PumpControlTypeDataModels { get; }
  }
}
