namespace RENLEZA.Aoi.ViewModels.Parameter
{
	using System.ComponentModel;
	using Aoi.ContextHelp;
	using FenveZa.Common.WPFUserControls.Parameters;
	using FenveZa.Parameters;
	using FenveZa.Properties;

	/// <summary>
	/// Parameter with display settings, unit symbol and logic error text for the wizard.
	/// </summary>
	public interface IParameterViewModel : IParameter, IPropertyAccessor, INotifyPropertyChanged, IContextHelpViewer
	{
		string Description { get; }

		bool Exists { get; }

		DisplayMode DisplayMode { get; }

		/// <summary>
		/// Gets a value indicating whether this parameter should display a NumericSpinner or not
		/// </summary>
		bool DisplayNumericSpinner { get; }

		DisplayType OverridingDisplayType { get; }

		/// <summary>
		/// Controls whether the caption of the parameter pointed at is shown.
		/// </summary>
		bool IsPointedAtParameterVisible { get; }

		string PointedParameterCaption { get; }

		string UnitSymbol { get; }

		string LogicErrorText { get; }
	}
}
