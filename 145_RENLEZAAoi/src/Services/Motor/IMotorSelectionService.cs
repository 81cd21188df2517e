/*
 * Generic, change-notifying contract that pairs two observable lists of enum combo items, drive
 * modes and motor types, with a settable selection for each. Both type arguments must be enum
 * value types.
 */
namespace RENLEZA.Aoi.Services.Motor
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using RENLEZA.Aoi.DataModel;

	public interface IMotorSelectionService<TDriveMode, TMotorType> : INotifyPropertyChanged
		where TDriveMode : struct, Enum
		where TMotorType : struct, Enum
	{
		ObservableCollection<EnumComboItemDataModel<TDriveMode>> ItemsDriveModes { get; }
		ObservableCollection<EnumComboItemDataModel<TMotorType>> ItemsMotorTypes { get; }
		EnumComboItemDataModel<TDriveMode> SelectedDriveMode { get; set; }
		EnumComboItemDataModel<TMotorType> SelectedMotorType { get; set; }
	}
}
