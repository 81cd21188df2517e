/*
 * Wraps an optional enable flag and a numerator and denominator parameter as one bindable ratio
 * entry. Any change on those parameters recomputes Active and raises PropertyChanged for Active
 * and then FullName, so a view shows text such as "Name 3 : 2" together with whether the ratio is
 * in use.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.UserUnits
{
	using System;
	using System.ComponentModel;
	using FenveZa.Parameters;

	public class RatioParameterGroup : INotifyPropertyChanged
	{
		private string Name { get; }
		private IParameter EnableParameter { get; }
		public IParameter NumeratorParameter { get; }
		public IParameter DenominatorParameter { get; }

		public string FullName => $"{Name} {NumeratorParameter?.Value} : {DenominatorParameter?.Value}";

		public bool Active { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public RatioParameterGroup(string name, IParameter enableParameter, IParameter numeratorParameter, IParameter denominatorParameter)
		{
			Name = name;

			EnableParameter = enableParameter;
			if (EnableParameter != null) EnableParameter.PropertyChanged += ParameterChanged;

			NumeratorParameter = numeratorParameter;
			if (NumeratorParameter != null) NumeratorParameter.PropertyChanged += ParameterChanged;

			DenominatorParameter = denominatorParameter;
			if (DenominatorParameter != null) DenominatorParameter.PropertyChanged += ParameterChanged;

			UpdateActiveState();
		}

		private void ParameterChanged(object sender, EventArgs e)
		{
			UpdateActiveState();
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FullName)));
		}

		private void UpdateActiveState()
		{
			// A missing enable parameter counts as enabled.
			var parameterIsEnabled = EnableParameter?.Value.AsBool ?? true;
			var numeratorIsDifferentToDefault = NumeratorParameter?.Value != NumeratorParameter?.Default;
			var denominatorIsDifferentToDefault = DenominatorParameter?.Value != DenominatorParameter?.Default;

			// Active needs enabled and at least one side off its default; e.g. numerator 3 with
			// default 1 makes it active even when the denominator is unchanged.
			Active = parameterIsEnabled && (numeratorIsDifferentToDefault || denominatorIsDifferentToDefault);

			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Active)));
		}
	}
}
