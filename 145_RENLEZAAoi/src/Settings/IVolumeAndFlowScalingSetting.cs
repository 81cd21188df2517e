/*
 * Change-notifying volume and flow scaling settings. Volume and flow each have a list of enum
 * combo units, a settable selected unit and that unit's display symbol as read-only text.
 */
namespace RENLEZA.Aoi.Settings
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using RENLEZA.Aoi.DataModel;
	using RENLEZA.Aoi.Enums.F600;

	public interface IVolumeAndFlowScalingSetting : INotifyPropertyChanged
	{
		IEnumerable<EnumComboItemDataModel<VolumeScalingUnitType>> VolumeScalingUnits { get; }

		IEnumerable<EnumComboItemDataModel<FlowScalingUnitType>> FlowScalingUnits { get; }

		EnumComboItemDataModel<VolumeScalingUnitType> VolumeScalingUnitSelected { get; set; }

		EnumComboItemDataModel<FlowScalingUnitType> FlowScalingUnitSelected { get; set; }

		string VolumeScalingUnitSelectedSymbol { get; }

		string FlowScalingUnitSelectedSymbol { get; }
	}
}
