/*
 * Change-notifying user unit choice: NullableKeyValuePair items keyed by long with string values,
 * the selected pair, and that selection's symbol text.
 */
namespace RENLEZA.Aoi.Settings.UserUnit
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using RENLEZA.Aoi.Helpers;

	public interface IUserUnitSetting : INotifyPropertyChanged
	{
		IEnumerable<NullableKeyValuePair<long, string>> UserUnits { get; }

		NullableKeyValuePair<long, string> UserUnitSelected { get; set; }

		string UserUnitSelectedSymbol { get; }
	}
}
