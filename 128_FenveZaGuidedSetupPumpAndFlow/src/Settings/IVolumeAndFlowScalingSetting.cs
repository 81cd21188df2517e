/*
 * Holds the volume and flow scaling unit choices. Each unit kind has a list of options, a settable
 * selected item and a read-only symbol for that selection, with change notification through
 * INotifyPropertyChanged.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Settings
{
    using FenveZa.GuidedSetup.PumpAndFlow.Enums;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using System.Collections.Generic;
    using System.ComponentModel;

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
