/*
 * Holds gearbox input and output ratio values plus a ratio type chosen from a list of enum combo
 * items.
 */
namespace RENLEZA.Aoi.Settings
{
	using System.Collections.Generic;
	using DataModel;
	using Enums;

	public interface IGearboxDataUnitSetting
	{
		double RatioInput { get; set; }
		double RatioOutput { get; set; }

		EnumComboItemDataModel<RatioType> RatioTypeSelected { get; set; }
		IEnumerable<EnumComboItemDataModel<RatioType>> RatioTypeList { get; }
	}
}
