/*
 * Motor selection contract that is generic over two enum types, one for drive modes and one for
 * motor types. Each type has an observable item collection and a settable selected item, and both
 * type parameters are constrained to value-type enums.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.DataModel;

namespace FenveZa.GuidedSetup.Shared.Services.Motor
{
    /// <summary>
    /// Handles the motor combo box selection pages in the setup.
    /// </summary>
    public interface IMotorSelectionService<TDriveMode, TMotorType> : INotifyPropertyChanged where TDriveMode : struct, Enum where TMotorType : struct, Enum
    {
        ObservableCollection<EnumComboItemDataModel<TDriveMode>> ItemsDriveModes { get; }

        ObservableCollection<EnumComboItemDataModel<TMotorType>> ItemsMotorTypes { get; }

        EnumComboItemDataModel<TDriveMode> SelectedDriveMode { get; set; }

        EnumComboItemDataModel<TMotorType> SelectedMotorType { get; set; }
    }
}
