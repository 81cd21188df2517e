/*
 * Turns the volume and flow scaling unit enums into combo-box items labelled from resources, and
 * pairs each unit's numeric value with a resource symbol. The symbol lists are built from the unit
 * lists, so both keep the same order, and each property rebuilds its sequence lazily on every
 * enumeration.
 */
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System.Collections.Generic;
using System.Linq;
using FenveZa.GuidedSetup.Shared.Helpers;

namespace FenveZa.GuidedSetup.PumpAndFlow.Repositories
{
	public class DataRepository : IDataRepository
	{ 
		public IEnumerable<EnumComboItemDataModel<VolumeScalingUnitType>> VolumeScalingUnits => EnumHelper
			.GetEnumReferences<VolumeScalingUnitType>().Select(x => DataTypeHelper.CreateEnumComboItemDataModel(x, GetResourceString($"VolumeScalingUnit{x}")));

		public IEnumerable<EnumComboItemDataModel<FlowScalingUnitType>> FlowScalingUnits => EnumHelper
			.GetEnumReferences<FlowScalingUnitType>().Select(x => DataTypeHelper.CreateEnumComboItemDataModel(x, GetResourceString($"FlowScalingUnit{x}")));

		/// <summary>
		/// For a member M, the label key is VolumeScalingUnitM and the symbol key is
		/// VolumeScalingUnitSymbolM; the enum value is widened to long to become the pair's key.
		/// </summary>
		public IEnumerable<NullableKeyValuePair<long, string>> VolumeScalingUnitSymbols => VolumeScalingUnits
			.Select(x => new NullableKeyValuePair<long, string>((long)x.Item, GetResourceString($"VolumeScalingUnitSymbol{x.Item}")));

		public IEnumerable<NullableKeyValuePair<long, string>> FlowScalingUnitSymbols => FlowScalingUnits
			.Select(x => new NullableKeyValuePair<long, string>((long)x.Item, GetResourceString($"FlowScalingUnitSymbol{x.Item}")));

		private string GetResourceString(string key)
		{
			return Resources.ResourceManager.GetString(key);
		}
	}
}
