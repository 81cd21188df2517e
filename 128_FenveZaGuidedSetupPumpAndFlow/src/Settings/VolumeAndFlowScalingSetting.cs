/*
 * Holds the volume and flow scaling unit choices. Each choice is restored from a device setting at
 * construction and written back whenever it is set. The unit lists are copied once from the data
 * repository. The symbol properties find the shown symbol by the enum's numeric value, and each
 * setter raises its symbol's change so the displayed symbol follows the selection.
 */
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
namespace FenveZa.GuidedSetup.PumpAndFlow.Settings
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using FenveZa.Connect.Extensions;
	using FenveZa.GuidedSetup.Shared.DataModel;
	using FenveZa.GuidedSetup.PumpAndFlow.Enums;
	using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
	using FenveZa.GuidedSetup.PumpAndFlow.Repositories;
	using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

	/// <summary>
	/// The units chosen for volume and flow scaling, kept as device settings, and the symbols they show.
	/// </summary>
	public sealed class VolumeAndFlowScalingSetting : BindableBase, IVolumeAndFlowScalingSetting
	{
		/// <summary>
		/// These two keys are used both to read and to write the stored selections, so the read and
		/// the write always use the same key.
		/// </summary>
		private const string VolumeScalingUnitSetting = "RENLEZA.Aoi.VolumeAndFlow.VolumeScalingUnitSelected";
		private const string FlowScalingUnitSetting = "RENLEZA.Aoi.VolumeAndFlow.FlowScalingUnitSelected";

		private readonly ISettingsProvider _settingsProvider;
		private readonly IDataRepository _dataRepository;
		private EnumComboItemDataModel<VolumeScalingUnitType> _volumeScalingUnitSelected;
		private EnumComboItemDataModel<FlowScalingUnitType> _flowScalingUnitSelected;

		public VolumeAndFlowScalingSetting(ISettingsProvider settingsProvider, IDataRepository dataRepository)
		{
			_settingsProvider = settingsProvider;
			_dataRepository = dataRepository;
			// Copied with ToList so that Restore and the getters work on one fixed snapshot rather
			// than enumerating the repository again.
			VolumeScalingUnits = dataRepository.VolumeScalingUnits.ToList();
			FlowScalingUnits = dataRepository.FlowScalingUnits.ToList();
			// Assigned to the fields directly, bypassing the setters, so restoring neither writes
			// the setting back nor raises any change.
			_volumeScalingUnitSelected = Restore(VolumeScalingUnits, VolumeScalingUnitSetting);
			_flowScalingUnitSelected = Restore(FlowScalingUnits, FlowScalingUnitSetting);
		}

		public IEnumerable<EnumComboItemDataModel<VolumeScalingUnitType>> VolumeScalingUnits { get; }

		public IEnumerable<EnumComboItemDataModel<FlowScalingUnitType>> FlowScalingUnits { get; }

		public EnumComboItemDataModel<VolumeScalingUnitType> VolumeScalingUnitSelected
		{
			get => _volumeScalingUnitSelected;
			set => SetProperty(ref _volumeScalingUnitSelected, value, () =>
			{
				// Setting null clears the selection but keeps the stored setting, and the symbol
				// then reads as empty.
				if (value != null)
				{
					_settingsProvider.WriteDeviceSettingEnum(VolumeScalingUnitSetting, value.Item);
				}

				RaisePropertyChanged(nameof(VolumeScalingUnitSelectedSymbol));
			});
		}

		public EnumComboItemDataModel<FlowScalingUnitType> FlowScalingUnitSelected
		{
			get => _flowScalingUnitSelected;
			set => SetProperty(ref _flowScalingUnitSelected, value, () =>
			{
				if (value != null)
				{
					_settingsProvider.WriteDeviceSettingEnum(FlowScalingUnitSetting, value.Item);
				}

				RaisePropertyChanged(nameof(FlowScalingUnitSelectedSymbol));
			});
		}

		public string VolumeScalingUnitSelectedSymbol => Symbol(_dataRepository.VolumeScalingUnitSymbols, VolumeScalingUnitSelected?.Item);

		public string FlowScalingUnitSelectedSymbol => Symbol(_dataRepository.FlowScalingUnitSymbols, FlowScalingUnitSelected?.Item);

		private EnumComboItemDataModel<T> Restore<T>(IEnumerable<EnumComboItemDataModel<T>> items, string settingName) where T : struct, Enum
		{
			// An empty unit list gives null without reading the setting.
			var first = items.FirstOrDefault();
			if (first == null)
			{
				return null;
			}

			// The first item's value is the default when no setting is stored.
			var value = _settingsProvider.ReadDeviceSettingEnum(settingName, first.Item);
			// A stored value that matches no listed unit falls back to the first item.
			return items.FirstOrDefault(x => Equals(x.Item, value)) ?? first;
		}

		/// <summary>
		/// Convert.ToInt64 turns the enum into its underlying number. Example: a unit whose value
		/// is 3 matches the symbol with key 3. A null unit or a key with no match gives the empty
		/// string.
		/// </summary>
		private static string Symbol(IEnumerable<NullableKeyValuePair<long, string>> symbols, Enum unit)
			=> unit == null ? string.Empty : symbols.FirstOrDefault(x => x.Key == Convert.ToInt64(unit))?.Value ?? string.Empty;
	}
}
